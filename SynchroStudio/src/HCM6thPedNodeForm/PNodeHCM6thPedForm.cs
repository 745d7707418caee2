/*
 * Holds the pedestrian speed row index for the node form.
 */
namespace HCM6thPedNodeForm {
    public class HCM6thPedNodeFormUnit {
        public const int RowPedSpeedIndex = 6;
    }
}
