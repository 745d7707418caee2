namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    ///   Per-intersection data gathered while a UTDF file is read and applied once the whole file is in
    ///   (TSmartTextFile.TempDat): the nodes found by a layout pass, the phases of the lane groups read
    ///   from a lanes table, the offset kept while phasing is read.
    /// </summary>
    public class TTempDat
    {
        // layout: the node is in the file
        public bool bIncluded;

        // phasing: offset of the time plan before the phases were read, and whether the cycle must be set again
        public int offset;
        public bool bCalcCycle;

        // lanes: phases by approach (1..9), movement and position (Phase1..4, PermPhase1..4, DetectPhase1..4)
        public bool bDoPhases;
        /// <summary>
        /// The first index has ten slots so approach numbers 1..9 can be used as they are; slot 0
        /// is never filled by the lanes table. Second index is the movement (8), third the position
        /// (4).
        /// </summary>
        public int[,,] phases = new int[10, 8, 4];
        public int[,,] permphases = new int[10, 8, 4];
        /// <summary>
        /// Unlike phases and permphases, which start at 0, every [approach, movement, 0] slot here
        /// starts at -1, so "nothing read" can be told apart from a detector phase of 0.
        /// </summary>
        public int[,,] extendPhases = NewExtendPhases();
        public int[,] switchPhase = new int[10, 8];
        /// <summary>
        /// One slot per position, the same four positions as the third index of the arrays above.
        /// </summary>
        public int[] mPedPhases = new int[4];
        public int[] mHoldPhases = new int[4];

        // no detector phase read: -1 in the first place, the lane group keeps its defaults
        private static int[,,] NewExtendPhases()
        {
            var a = new int[10, 8, 4];
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // Only position 0 is marked; positions 1..3 stay 0, so the -1 test must look
                    // at index 0.
                    a[i, j, 0] = -1;
                }
            }
            return a;
        }
    }

    /// <summary>
    /// Rectangular C# arrays have no row view, so a row has to be copied out before it can be
    /// passed as a one-dimensional array.
    /// </summary>
    public static class ArrayExtensions
    {
        // the row [i, j, *] of a three-dimensional array as a new array
        public static T[] GetRow<T>(T[,,] array, int i, int j)
        {
            // Length of the last dimension; for the TTempDat arrays this is 4. GetRow(phases, 2,
            // 3) returns phases[2,3,0] to phases[2,3,3].
            int length = array.GetLength(2);
            // Always a fresh array; writing to it never changes the source. An i or j out of range
            // throws IndexOutOfRangeException at the first read.
            var result = new T[length];
            for (int k = 0; k < length; k++)
            {
                result[k] = array[i, j, k];
            }
            return result;
        }

        // the row [i, *] of a two-dimensional array as a new array (TFuelInfoManager.CheckSum: a vehicle category's
        // emission tables)
        public static T[] GetRow<T>(T[,] array, int i)
        {
            // Length of the second dimension, so the whole row [i, 0..n-1] is copied.
            int length = array.GetLength(1);
            var result = new T[length];
            for (int k = 0; k < length; k++)
            {
                result[k] = array[i, k];
            }
            return result;
        }
    }
}
