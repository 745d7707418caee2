/*
 * Declares bend node members: duplication returning a CoreNode, display names, marking approaches
 * as new, and mapping an entering approach id to another approach id.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreBend
    {
        CoreNode Duplicate(IBaseClass own);

        int FindClassicThruApproachId(int enter_approach_id);

        string GetIntName(bool bDisp);
        string GetIntNameEx(bool bNodeNumber);

        void MarkApproachsAsNew();

        eObjType objectType();
    }
}
