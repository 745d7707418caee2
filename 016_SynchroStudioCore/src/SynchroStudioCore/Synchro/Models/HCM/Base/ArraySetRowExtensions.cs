namespace SynchroStudioCore.Common.SupportClasses
{
    // Written for issue 11 (declared nowhere in the first commit): the counterpart of ArrayRowExtensions.GetRow that
    // the HCM node compliance base uses to move a lane group's phase block from one row to another.
    public static class ArraySetRowExtensions
    {
        public static void SetRow<T>(this T[,] array, int row, T[] values)
        {
            int length = System.Math.Min(array.GetLength(1), values.Length);
            for (int i = 0; i < length; i++)
            {
                array[row, i] = values[i];
            }
        }
    }
}
