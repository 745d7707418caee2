namespace SynchroStudioCore.Common.SupportClasses
{
    // The map windows convert the network's screen point (a PointInfo in the model, a 2D point in the Delphi) with
    // pt2to3/pt3To2 as with a PointInfo2D: the same copies of x and y.
    public partial class linecalc6Unit
    {
        /// <summary>
        /// z is always set to 0, so a height on pt2 does not carry over.
        /// </summary>
        public static void pt2to3(ref PointInfo pt3, PointInfo pt2)
        {
            pt3.x = pt2.x;
            pt3.y = pt2.y;
            pt3.z = 0;
        }

        /// <summary>
        /// The result's z is cleared as well.
        /// </summary>
        public static void pt3To2(ref PointInfo pt2, PointInfo pt3)
        {
            pt2.x = pt3.x;
            pt2.y = pt3.y;
            pt2.z = 0;
        }
    }
}
