using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    public static class ArrayRowExtensions
    {
        // One row of a two-dimensional array (a phase block of a lane group or a time plan) as a new array.
        public static T[] GetRow<T>(this T[,] array, int row)
        {
            // Dimension 1 is the row length. A row outside dimension 0 throws
            // IndexOutOfRangeException.
            int length = array.GetLength(1);
            var result = new T[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = array[row, i];
            }
            return result;
        }
    
        // Sets one row of a two-dimensional array from the values of a row.
        public static void SetRow<T>(this T[,] array, int row, T[] values)
        {
            // Only the shorter of the two lengths is copied. With a row of 5 and 3 values,
            // elements 3 and 4 keep their old contents, and extra values are ignored.
            int length = Math.Min(array.GetLength(1), values.Length);
            for (int i = 0; i < length; i++)
            {
                array[row, i] = values[i];
            }
        }
    }
}
