/*
 * Pairs an integer array Rt with a double array Wt; copies of the struct share both arrays.
 */
namespace SynchroStudioCore.Synchro.DataModels.TIA.Structs
{
    public struct RouteType
    {
        public int[] Rt;
        public double[] Wt;
    }
}
