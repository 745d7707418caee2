/*
 * Window that only loads its XAML-defined layout in the constructor and defines no code-behind
 * logic or event handlers.
 */
using SynchroStudio.Synchro.ViewModels.TIA;
using SynchroStudioCore.Synchro;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIACustomizeRate.xaml
    /// </summary>
    public partial class SynTIACustomizeRate : System.Windows.Window
    {
        public SynTIACustomizeRate()
        {
            InitializeComponent();
        }
    }
}
