#region

using System.Windows;

#endregion

namespace SynchroStudio.Synchro.Views.TIA;

/// <summary>
///     Interaction logic for SynTIAAddLandUseDialog.xaml
/// </summary>
public partial class SynTIAAddLandUseDialog
{
    public SynTIAAddLandUseDialog()
    {
        // Loads the XAML layout; named elements stay null until this call runs.
        InitializeComponent();
    }
}
