using System.Runtime.CompilerServices;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // The network manager's scene (used as `gNetManager.NetworkScene`, `gNetManager.ClearScene`): SynchroStudioCore's
    // TNetworkManager cannot hold SynchroStudio's WPF/Direct2D Scene, so the scene is kept here per manager and reached as
    // extension members. Clearing drops it; the map makes it again when it paints (CreateScene, which draws the
    // graphical nodes into it, comes with those nodes).
    public static partial class NetManagerScene
    {
        /// <summary>
        /// The weak table drops a manager's scene when the manager is collected.
        /// </summary>
        private static readonly ConditionalWeakTable<TNetworkManager, Scene> sScenes = new ConditionalWeakTable<TNetworkManager, Scene>();

        extension(TNetworkManager manager)
        {
            public Scene NetworkScene
            {
                get => sScenes.TryGetValue(manager, out Scene scene) ? scene : null;
                set
                {
                    // Remove before Add, since Add throws on an existing key. Setting null leaves
                    // no scene.
                    sScenes.Remove(manager);
                    if (value != null)
                    {
                        sScenes.Add(manager, value);
                    }
                }
            }

            public void ClearScene()
            {
                // Cleared before it is dropped, so anything still holding the scene sees it empty.
                manager.NetworkScene?.Clear();
                manager.NetworkScene = null;
            }
        }
    }
}
