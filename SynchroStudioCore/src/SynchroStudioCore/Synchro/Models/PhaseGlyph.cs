/*
 * Holds a glyph id with a flag saying whether it is permitted.
 */
namespace SynchroStudioCore.Synchro.Models
{
    public class PhaseGlyph
    {
        public int GlyphId { get; set; }

        public bool Permitted { get; set; }
    }
}
