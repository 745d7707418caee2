using static SynchroStudioCore.Common.SupportClasses.SupportClass;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;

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
