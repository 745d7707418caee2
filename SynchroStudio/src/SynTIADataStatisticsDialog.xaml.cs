#region

using System.Windows;

#endregion

namespace SynchroStudio.Synchro.Views.TIA;

/// <summary>
///     Interaction logic for SynTIADataStatisticsDialog.xaml
/// </summary>
public partial class SynTIADataStatisticsDialog
{
    public SynTIADataStatisticsDialog()
    {
        // Builds the XAML-defined controls; access named elements only after this call.
        InitializeComponent();
    }
}
