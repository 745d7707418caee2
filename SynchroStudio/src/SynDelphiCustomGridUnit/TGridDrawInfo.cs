/*
 * Pairs horizontal and vertical axis layout data used to draw the grid.
 */
namespace SynDelphiCustomGridUnit
{
    public struct TGridDrawInfo
    {
        public TGridAxisDrawInfo Horz;
        public TGridAxisDrawInfo Vert;
    }
}
