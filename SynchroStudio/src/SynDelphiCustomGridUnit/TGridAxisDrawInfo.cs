/*
 * Layout figures for one grid axis: line width, fixed, grid and fully visible boundaries, cell
 * counts, and a GetExtent callback for per-cell size. TGridDrawInfo holds one for each axis.
 */
namespace SynDelphiCustomGridUnit
{
    public struct TGridAxisDrawInfo
    {
        public int EffectiveLineWidth;
        public int FixedBoundary;
        public int GridBoundary;
        public int GridExtent;
        public int LastFullVisibleCell;
        public int FullVisBoundary;

        public int FixedCellCount;
        public int FirstGridCell;
        public int GridCellCount;

        public TGetExtentsFunc GetExtent;
    }
}
