/*
 * Declares a single constant, 6, named as the row index of the pedestrian speed entry.
 */
namespace HCM2010PedNodeForm
{
    public class HCM2010PedNodeFormUnit {
        public const int RowPedSpeedIndex = 6;
    }
}
