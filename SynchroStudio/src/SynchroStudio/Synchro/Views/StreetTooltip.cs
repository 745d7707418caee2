using System.Windows;

namespace SynchroStudio.Synchro.Views
{
    // A street name shown as the tooltip of the time-space diagram's name box while the mouse is over its row.
    public class StreetTooltip
    {
        public Rect LocationRect { get; set; }
        /// <summary>
        /// Starts as an empty string, so an unset tooltip is not null.
        /// </summary>
        public string Tooltip { get; set; } = string.Empty;
    }
}
