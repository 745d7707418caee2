/*
 * Holds the row index of the pedestrian speed row in the pedestrian node form.
 */
namespace HCM7thPedNodeForm
{
    public class HCM7thPedNodeFormUnit
    {
        public const int RowPedSpeedIndex = 6;
    }
}
