/*
 * Declares a named detector template's members: clearing, duplication under an owner, a name that
 * can be made unique, defaults per direction, and get and set of the detector count.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreDetectTemplate
    {
        void clear();
        
        CoreDetectTemplate Duplicate(IBaseClass own);

        string EndMarker();

        int GetDetectLast();

        int GetDetectMax();

        string GetName();

        void MakeNameUnique();

        eObjType objectType();

        void SetDefault(DirectionEnum f);

        void SetnumDetects(int n);
    }
}
