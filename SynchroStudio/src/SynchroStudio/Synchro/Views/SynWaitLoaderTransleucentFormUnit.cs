/*
 * Holds process-wide static values: a rectangle created at type load, plus integer left, top,
 * height, width and counter properties that start at 0 and any code can set.
 */
using SynchroStudioPresentation;
using System.Windows;
using System.Windows.Threading;

namespace SynchroStudio.Synchro.Views
{
    public class SynWaitLoaderTransleucentFormUnit
    {
        public static System.Windows.Shapes.Rectangle ParentRect { get; set; } = new System.Windows.Shapes.Rectangle();
        public static int aLeft { get; set; } = 0;
        public static int aTop { get; set; } = 0;
        public static int aHeight { get; set; } = 0;
        public static int aWidth { get; set; } = 0;
        
        public static int iCounter { get; set; } = 0;
        
    }
}
