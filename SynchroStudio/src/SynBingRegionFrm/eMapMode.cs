/*
 * Three map interaction modes for dragging, drawing a box or dropping a pin.
 */
namespace SynBingRegionFrm
{
    public enum eMapMode
    {
        mmDrag,
        mmDrawBox,
        mmDropPin
    }
}
