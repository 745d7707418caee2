// The TIA window's scenario choices (rdoScen1..4), the radio-button counterpart of ExtendedButton; its callers read
// IsChecked.
using System.Windows.Controls;

namespace SynchroStudio.Common.UI.Controls
{
    public class ExtendedRadioButton : RadioButton
    {
    }
}
