using static SynchroStudioCore.Common.SupportClasses.SupportClass;
using SynchroStudioCore.Models.Core;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IDSBase
    {
        void SetProp(DSProps eProp, int iPropValue);
        void GetProp(DSProps eProp,  bool iPropValue);
    }

}
