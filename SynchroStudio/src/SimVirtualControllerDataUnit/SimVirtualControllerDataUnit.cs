/*
 * Pairs an integer channel type with an integer channel source.
 */
namespace SimVirtualControllerDataUnit
{
    public struct SIM_VirtualControllerChannelRecord
    {
        public int mChannelType;
        public int mChannelSource;
    }
}
