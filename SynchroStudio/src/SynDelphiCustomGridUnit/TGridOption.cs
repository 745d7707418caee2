/*
 * Fifteen grid behaviour options: line drawing, range and row selection, row and column sizing and
 * moving, editing, tabs, an always-shown editor and thumb tracking. Unlike the nearby flag enums,
 * this one has no Flags attribute.
 */
namespace SynDelphiCustomGridUnit
{
    public enum TGridOption
    {
        goFixedVertLine,
        goFixedHorzLine,
        goVertLine,
        goHorzLine,
        goRangeSelect,
        goDrawFocusSelected,
        goRowSizing,
        goColSizing,
        goRowMoving,
        goColMoving,
        goEditing,
        goTabs,
        goRowSelect,
        goAlwaysShowEditor,
        goThumbTracking
    }
}
