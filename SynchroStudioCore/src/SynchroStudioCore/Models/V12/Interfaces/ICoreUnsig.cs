/*
 * Declares what an unsignalised node exposes: a settable UNS_IntType of type eUnsigType, stage
 * recalculation and node data, plus copy and duplicate members shaped like those in ICoreNode.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreUnsig
    {
        eUnsigType UNS_IntType { get; set; }

        bool AllowQuick(CoreNode @int);
        void Assign(IBaseClass own, IBaseClass src);
        void clear();
        void Convert(IBaseClass own, IBaseClass src);
        CoreNode Duplicate(IBaseClass own);
        eObjType objectType();
        void RecalcStage1(int stage);
        void SetNodeData(int dat, SIM_DataTypeEnum itm);
    }
}
