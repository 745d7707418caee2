/*
 * Pairs a display name with an integer value for a combo-box entry.
 */
namespace SynchroStudioPresentation
{
    public class ComboBoxStringItem
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }
}
