using System.Collections.Generic;

namespace SynchroStudioCore.Models.V12.Core
{
    // The map layers of a network scenario and the map centre that Zoom All sets (used by the main window's
    // dxbZoomAllcClick, which centres the map on the first options layer).
    public partial class TNetworkScenario
    {
        private DynamicLayerList FDynamicLayerList;

        /// <summary>The map centre, in network coordinates (feet or metres).</summary>
        public double MapCenterX;
        public double MapCenterY;

        /// <summary>
        /// Built on first read. If FNet is not a CoreNetwork, the layer's centre stays at 0, 0.
        /// </summary>
        public DynamicLayerList DynamicLayerList => FDynamicLayerList ??= new DynamicLayerList(FNet as CoreNetwork);
    }

    /// <summary>The layers drawn over the map; the first options layer is the network itself.</summary>
    public class DynamicLayerList
    {
        public DynamicLayerList(CoreNetwork net)
        {
            OptionsLayers = new List<object> { new OptionsLayerList(net) };
        }

        public List<object> OptionsLayers { get; }
    }

    /// <summary>The network's options layer: its centre is the middle of the network's nodes (0, 0 without nodes).</summary>
    public class OptionsLayerList
    {
        private readonly CoreNetwork FNet;

        public OptionsLayerList(CoreNetwork net)
        {
            FNet = net;
        }

        public double X => Center(true);
        public double Y => Center(false);

        private double Center(bool horizontal)
        {
            bool any = false;
            int min = 0, max = 0;
            // Node ids run from 1 to mMaxNodeId, and unused ids give null.
            for (int i = 1; FNet != null && i <= FNet.mMaxNodeId; i++)
            {
                CoreNode node = FNet.NetNode(i);
                if (node == null)
                    continue;
                int c = horizontal ? node.mCNodePoint.x : node.mCNodePoint.y;
                // The first node found seeds both min and max.
                min = any ? System.Math.Min(min, c) : c;
                max = any ? System.Math.Max(max, c) : c;
                any = true;
            }
            // This is the middle of the bounding box, not the mean: x of 100, 300 and 1001 gives
            // 550.5, where integer division would give 550.
            return any ? (min + max) / 2.0 : 0;
        }
    }
}
