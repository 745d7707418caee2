/*
 * Pairs a page's Visual with the open DrawingContext that draws into it.
 */
using System.Windows.Media;

namespace SynchroStudio.Synchro.Models.Reports.WPF
{
    public class WPFReportPage
    {
        public Visual PageVisual { get; set; }
        
        public DrawingContext PageContext { get; set; }
    }
}
