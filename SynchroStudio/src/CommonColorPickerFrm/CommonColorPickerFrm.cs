/*
 * Holds one shared color picker window, created when the class is first initialized.
 */
using MainViewInterface;

namespace CommonColorPickerFrm
{
    public class CommonColorPickerFrmUnit
    {
        public static TfrmColorPicker frmColorPicker { get; set; } = new TfrmColorPicker();
    }
}
