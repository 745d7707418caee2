/*
 * Wait window that is shown by setting its Visibility; FormCreate and WindowPosChanging have empty
 * bodies.
 */
using System.Windows;
using Button = System.Windows.Controls.Button;
using Label = System.Windows.Controls.Label;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynWaitLoaderTransleucentForm.xaml
    /// </summary>
    public partial class SynWaitLoaderTransleucentForm
    {
        public SynWaitLoaderTransleucentForm()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, RoutedEventArgs e)
        {
        }

        Point GetScreenCoords()
        {
            Point pnt = new Point();

            pnt.X = this.Top;
            pnt.Y = this.Left;
            // Treats the point built from the window's Top and Left as window-relative and maps it
            // to screen coordinates, which throws if the window has no presentation source yet.
            pnt = this.PointToScreen(pnt);
            return pnt;
        }

        public void ShowWait()
        {
            this.Visibility = Visibility.Visible;
        }

        void WindowPosChanging()
        {
        }
    }
}
