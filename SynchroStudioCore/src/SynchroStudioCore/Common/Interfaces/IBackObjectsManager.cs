/*
 * Contract tying each TBackObj to its IBackgroundObject graphics object, with create, remove and
 * image-destroy calls. FindExts takes RectInfo by ref, so its result lands in the caller's
 * variable.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IBackObjectsManager
    {
        IBackgroundObject GetGraphicsObject(TBackObj backObject);
        void CreateGraphicsBackObject(TBackObj backObject);
        void RemoveGraphicsBackObject(TBackObj backObject);
        void DestroyImage(TBackObj backObject);
        void FindExts(SimBackObjList list, ref RectInfo ri);
    }

}
