/*
 * Window for customizing a rate, which only builds the controls declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIACustomizeRate.xaml
    /// </summary>
    public partial class SynTIACustomizeRate : Window
    {
        public SynTIACustomizeRate()
        {
            InitializeComponent();
        }
    }
}
