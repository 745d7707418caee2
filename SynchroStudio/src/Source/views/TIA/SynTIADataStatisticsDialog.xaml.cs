/*
 * Window for showing data statistics, which only builds the controls declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIADataStatisticsDialog.xaml
    /// </summary>
    public partial class SynTIADataStatisticsDialog : Window
    {
        public SynTIADataStatisticsDialog()
        {
            InitializeComponent();
        }
    }
}
