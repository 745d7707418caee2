// DSProps is declared in SynchroStudioCore.Common.SupportClasses itself (no SupportClass holder)
// (no SynchroStudioCore.Models.Core namespace: nothing of it is used here)
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IDSBase
    {
        void SetProp(DSProps eProp, int iPropValue);
        void GetProp(DSProps eProp, out int iPropValue);
    }

}
