namespace SynchroStudio.Graphics
{
    using SynchroStudioCore.Common.Interfaces;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Graphics;
    using SynchroStudioCore.Models.V12.Core;
    using System;
    using System.Collections.Generic;

    // The project's background objects as WPF pictures and scenes (the map, bitmap and background windows reach a
    // TBackObj's WPFBackgroundObject through it, the model's TBackObj makes and drops its own as it is made and
    // disposed).
    public class WPFBackObjectsManager : IBackObjectsManager
    {
        /// <summary>
        /// One graphics object per model background object, keyed by the TBackObj itself.
        /// </summary>
        private readonly Dictionary<TBackObj, WPFBackgroundObject> mObjects = new Dictionary<TBackObj, WPFBackgroundObject>();

        public IBackgroundObject GetGraphicsObject(TBackObj backObject)
        {
            if (backObject == null)
            {
                return null;
            }
            // Made on first request, so CreateGraphicsBackObject and every later lookup share the
            // same instance.
            if (!mObjects.TryGetValue(backObject, out WPFBackgroundObject graphics))
            {
                graphics = new WPFBackgroundObject(backObject);
                mObjects.Add(backObject, graphics);
            }
            return graphics;
        }

        public void CreateGraphicsBackObject(TBackObj backObject)
        {
            GetGraphicsObject(backObject);
        }

        public void RemoveGraphicsBackObject(TBackObj backObject)
        {
            // The entry is dropped and its picture and scene are cleared; a later lookup builds a
            // fresh, empty object.
            if (backObject != null && mObjects.Remove(backObject, out WPFBackgroundObject graphics))
            {
                graphics.DestroyBackgroundImage();
            }
        }

        public void DestroyImage(TBackObj backObject)
        {
            // Unlike RemoveGraphicsBackObject, the entry stays; only its picture and scene are
            // cleared.
            if (backObject != null && mObjects.TryGetValue(backObject, out WPFBackgroundObject graphics))
            {
                graphics.DestroyBackgroundImage();
            }
        }

        // The rectangle ri grown to hold the shown background objects (t the top, the larger y).
        public void FindExts(SimBackObjList list, ref RectInfo ri)
        {
            for (int i = 0; i < (list?.Count ?? 0); i++)
            {
                TBackObj backObj = list.GetBackObj(i);
                if (backObj.mBackObjHide)
                {
                    continue;
                }
                // A child rectangle may have L > r or b > t, so both corners go through Min and
                // Max.
                RectInfo r = default;
                ((WPFBackgroundObject)GetGraphicsObject(backObj)).FindExts(ref r);
                // ri is only widened and never reset, so its incoming values are part of the
                // result.
                ri.L = Math.Min(ri.L, Math.Min(r.L, r.r));
                ri.r = Math.Max(ri.r, Math.Max(r.L, r.r));
                ri.t = Math.Max(ri.t, Math.Max(r.t, r.b));
                ri.b = Math.Min(ri.b, Math.Min(r.t, r.b));
            }
        }
    }
}
