using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Graphics
{
    // The network manager's scene made from its graphical nodes (used by the map, viewport, bitmap, anchor and
    // time-cluster windows `gNetManager.CreateScene(false)`, the map's print `MakeNetworkScene(scene, true)` /
    // `SetFarLayers`, its repaint `MakeTerrainFromNetwork(false)` / `MakePartialNetwork`, its selection
    // `PointOnSignal` / `PointOnDetector`, SimTraffic's static MOE graphics `DrawStatics` and its map canvas
    // `SetupLayers` / `MakeNetworkSceneAtElevation` / `MakeSchedulerScene`). A scene gets one layer per terrain item
    // (its screen or print colour, hidden when the item is not shown); the nodes draw into them
    // (TNode.AddNodeToScene) elevation by elevation, lowest first: first the road surfaces (bBack), then the lines,
    // signs and names over them.
    public static partial class NetManagerScene
    {
        // The layer names of the terrain items (the SimTraffic map settings' rows).
        private static readonly string[] sLayerNames =
        {
            "Background", "Street Names", "Node Numbers", "Lane Lines", "Stop Bars", "Curbs", "Crosswalks", "Medians",
            "Detectors", "Signals", "Signs", "Buildings", "Link Arrows", "Bus Stops", "Other"
        };

        // Terrain items hidden when the map is zoomed far out (small details that would only clutter it).
        private static readonly int[] sNearOnlyItems = { 3, 4, 6, 8, 9, 10, 12, 13 };

        extension(TNetworkManager manager)
        {
            // Makes the layers of the terrain items and the text styles in the scene; the nodes draw into them.
            public void SetupLayers(Scene scene, bool bPrint)
            {
                // Picks the colour row: 0 for screen, 1 for print.
                int prn = bPrint ? 1 : 0;
                for (int i = 0; i < TNetworkManager.SIM_NUM_TERRAIN_ITEMS; i++)
                {
                    // Layer i is terrain item i. SetFarLayers relies on this by counting layers in
                    // order, and sLayerNames needs an entry for every item.
                    manager.mLayers[i] = scene.CreateAddLayer(sLayerNames[i], manager.mNetTerrainItemsColors[prn, i]);
                    if (manager.mLayers[i] is DLayer layer)
                    {
                        // Only a DLayer can be hidden.
                        layer.mLayerIsHidden = !manager.mNetTerrainItemsVisible[i];
                    }
                }
                // The names style size is terrain item 1's size, truncated to int.
                manager.mStreetNameTextStyle = scene.CreateAddStyle("Names", (int)manager.mNetTerrainItemsSizes[1], "Arial", false, false);
                manager.mDiagramTextStyle = scene.CreateAddStyle("Diagram", 0, "Arial Narrow", false, false);
            }

            // Zoomed far out the small details are hidden; near, each layer shows as its terrain item is set.
            public void SetFarLayers(Scene scene, bool bFar)
            {
                ListNode p = scene.FirstLayer();
                // The scene's first layers are taken to be the terrain layers in SetupLayers
                // order. Layers beyond SIM_NUM_TERRAIN_ITEMS are left as they are.
                for (int i = 0; p != null; i++, p = p.GetNext())
                {
                    if (p is DLayer layer && i < TNetworkManager.SIM_NUM_TERRAIN_ITEMS)
                    {
                        // Zoomed far out, a near-only item is hidden even when it is set visible.
                        layer.mLayerIsHidden = !manager.mNetTerrainItemsVisible[i] || (bFar && System.Array.IndexOf(sNearOnlyItems, i) >= 0);
                    }
                }
            }

            // The network's scene (the map and the windows that show the network) made again from the nodes.
            public void CreateScene(bool bPrint = false)
            {
                Scene scene = new Scene();
                manager.MakeNetworkScene(scene, bPrint);
                manager.NetworkScene = scene;
            }

            // Draws the whole network into the scene: every elevation, lowest first.
            public void MakeNetworkScene(Scene scene, bool bPrint)
            {
                // The order matters: nodes must exist before layers are set up, elevations come
                // from the nodes, and only then is anything drawn.
                manager.EnsureNodes();
                manager.SetupLayers(scene, bPrint);
                manager.MakeElevations();
                foreach (int z in manager.mElevationsList)
                {
                    manager.MakeNetworkSceneAtElevation(bPrint, z, scene);
                }
            }

            // Draws the parts of the nodes that stand at elevation z: their road surfaces, then what lies on them.
            public void MakeNetworkSceneAtElevation(bool bPrint, int z, Scene scene)
            {
                SIM_PaintingPrinting prn = bPrint ? SIM_PaintingPrinting.SIM_PRINTING : SIM_PaintingPrinting.SIM_PAINTING;
                TNode[] nodes = manager.mNodes;
                // Pass 0 draws every node's road surface before any node's lines. A later node's
                // surface therefore never covers an earlier node's lines.
                for (int pass = 0; pass <= 1; pass++)
                {
                    for (int i = 1; i < nodes.Length; i++)
                    {
                        nodes[i]?.AddNodeToScene(scene, pass == 0, prn, z);
                    }
                }
            }

            // The elevations the network is drawn at, ascending (each node adds its own, a signal its arms' too).
            public void MakeElevations()
            {
                // Cleared first so that elevations of a previous network do not remain. With no
                // elevation added, 0 is used, so at least one elevation is always drawn.
                manager.mElevationsList.Clear();
                foreach (TNode node in manager.mNodes)
                {
                    node?.AddElevation();
                }
                if (manager.mElevationsList.Count == 0)
                {
                    manager.mElevationsList.Add(0);
                }
                // Ascending order, so lower elevations are drawn first.
                manager.mElevationsList.Sort();
            }

            // The graphical nodes are made from the network when none is made yet.
            public void EnsureNodes()
            {
                CoreNetwork net = manager.GetNet();
                if (net == null)
                {
                    return;
                }
                // Any existing node counts as made. Only an all-empty array, including one of
                // length 1, triggers MakeNodes.
                TNode[] nodes = manager.mNodes;
                for (int i = 1; i < nodes.Length; i++)
                {
                    if (nodes[i] != null)
                    {
                        return;
                    }
                }
                manager.MakeNodes();
            }

            // The network's data changed so that every node may differ: all the graphical nodes are made again;
            // the scene is dropped (made again when next painted) unless bKeepScene.
            public void MakeTerrainFromNetwork(bool bKeepScene)
            {
                manager.MakeNodes();
                if (!bKeepScene)
                {
                    manager.ClearScene();
                }
            }

            // Lighter changes: the nodes whose data changed and their neighbours (whose links meet theirs) take the
            // network's data again; a node added, removed or made a signal (or no longer one) makes all of them again.
            public void MakePartialNetwork()
            {
                CoreNetwork net = manager.GetNet();
                if (net == null)
                {
                    return;
                }
                TNode[] nodes = manager.mNodes;
                // A different length means mMaxNodeId changed, which forces a full rebuild.
                if (nodes.Length != net.mMaxNodeId + 1)
                {
                    manager.MakeTerrainFromNetwork(false);
                    return;
                }
                bool[] update = new bool[nodes.Length];
                for (int i = 1; i < nodes.Length; i++)
                {
                    CoreNode node = net.NetNode(i);
                    // A node added, removed, or changed to or from a signal forces a full rebuild
                    // and stops the partial pass.
                    if ((node == null) != (nodes[i] == null) || (node is CoreSignal) != (nodes[i] is TSignalized))
                    {
                        manager.MakeTerrainFromNetwork(false);
                        return;
                    }
                    // A node with no change flags is not marked by itself, though a changed
                    // neighbour may still mark it.
                    if (node?.nodeScenario == null || node.nodeScenario.mNodeChangedFlags == new SetOf<ChangeEnumsSetEnum>())
                    {
                        continue;
                    }
                    update[i] = true;
                    // Neighbours are marked through every approach. Ids outside the array are
                    // ignored.
                    for (int a = 1; a <= TNode.MAX_LINK_ID; a++)
                    {
                        int adj = node.GetAdjacentNodeId(a);
                        if (adj > 0 && adj < nodes.Length)
                        {
                            update[adj] = true;
                        }
                    }
                }
                // Updates run only after all marking is done, so a node marked several times is
                // updated once.
                for (int i = 1; i < nodes.Length; i++)
                {
                    if (update[i])
                    {
                        nodes[i]?.UpdateNode();
                    }
                }
                // The scene is dropped and made again on the next paint.
                manager.ClearScene();
            }

            // SimTraffic's static MOE graphics (delays, stops, speeds, queues... of interval iv) over the map.
            public void DrawStatics(Scene scene, eMapDisplay md, int iv, bool bPrint)
            {
                // The normal display has no statics to draw.
                if (md == eMapDisplay.mdNormal)
                {
                    return;
                }
                SIM_PaintingPrinting prn = bPrint ? SIM_PaintingPrinting.SIM_PRINTING : SIM_PaintingPrinting.SIM_PAINTING;
                // Replaces manager.mLayers with this scene's layers before the links draw into
                // them.
                manager.SetupLayers(scene, bPrint);
                foreach (TNode node in manager.mNodes)
                {
                    if (node == null)
                    {
                        continue;
                    }
                    for (int a = 1; a <= TNode.MAX_LINK_ID; a++)
                    {
                        node.mNodeLinks[a]?.DrawLinkStatics(scene, md, iv, prn);
                    }
                }
            }

            // The signal (arm) of a signalized node's approach under the point (network units).
            public bool PointOnSignal(PointInfo pt, ref int nodeId, ref int approachId)
            {
                TNode[] nodes = manager.mNodes;
                for (int i = 1; i < nodes.Length; i++)
                {
                    if (nodes[i] is TSignalized signal)
                    {
                        for (int a = 1; a <= TNode.MAX_LINK_ID; a++)
                        {
                            // The first match, by node id and then by approach, wins. nodeId and
                            // approachId are only written on a match.
                            if (signal.mNodeLinks[a] != null && signal.PointOnSignal(a, pt))
                            {
                                nodeId = i;
                                approachId = a;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }

            // The detector under the point: its node, approach, lane, row (the detector's number) and lane group.
            public bool PointOnDetector(PointInfo pt, ref int nodeId, ref int approachId, ref int lane, ref int row, ref DirectionEnum dir)
            {
                TNode[] nodes = manager.mNodes;
                for (int i = 1; i < nodes.Length; i++)
                {
                    if (nodes[i] == null)
                    {
                        continue;
                    }
                    for (int a = 1; a <= TNode.MAX_LINK_ID; a++)
                    {
                        TLink link = nodes[i].mNodeLinks[a];
                        // The first match, by node id and then by approach, wins. nodeId and
                        // approachId are only written on a match.
                        if (link != null && link.PointOnDetector(pt, ref dir, ref lane, ref row))
                        {
                            nodeId = i;
                            approachId = a;
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}

namespace SynchroStudio.SimTraffic.Models
{
    // The scheduler's scene (in the namespace of SimTraffic's windows, which call it).
    public static class SchedulerScene
    {
        extension(TScheduler scheduler)
        {
            // SimTraffic's static background: the network at its lowest elevation (the higher ones are drawn over the
            // vehicles below them, by the map canvas).
            public Scene MakeSchedulerScene()
            {
                Scene scene = new Scene();
                scheduler.EnsureNodes();
                scheduler.SetupLayers(scene, false);
                scheduler.MakeElevations();
                // Item 0 is the lowest elevation because MakeElevations sorts the list and always
                // leaves at least one entry.
                scheduler.MakeNetworkSceneAtElevation(false, scheduler.mElevationsList.GetListIntegerValue(0), scene);
                return scene;
            }
        }
    }
}
