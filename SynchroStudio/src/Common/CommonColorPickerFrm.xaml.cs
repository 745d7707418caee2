/*
 * A modal color dialog. PickColor builds a fresh TfrmColorPicker and keeps it in the static
 * CommonColorPickerFrmUnit.frmColorPicker. It places the dialog at the given screen point,
 * preloads cpCustom with the starting color and shows the dialog. The OK and cancel handlers set
 * DialogResult, and PickColor reads it to choose between the picked color and the original one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SynchroStudioCore.Graphics;
using DevExpress.Xpf.Editors;


namespace SynchroStudio.Common
{
    public partial class TfrmColorPicker : Window
    {
        public TfrmColorPicker()
        {
            InitializeComponent();
        }

        public void btnOKClick(object Sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Hide();
        }

        /// <summary>
        /// Sets DialogResult to false, so PickColor returns the original color unchanged.
        /// </summary>
        public void cxButton1Click(object Sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Hide();
        }

        private void SetColor(System.Windows.Media.Color aColor)
        {
            cpCustom.Color = aColor;
        }

        private System.Windows.Media.Color GetColor()
        {
            // Rebuilds the color from red, green and blue only, so the result is always fully
            // opaque whatever alpha the editor holds.
            return System.Windows.Media.Color.FromRgb(cpCustom.Color.R, cpCustom.Color.G, cpCustom.Color.B);
        }

        public static System.Windows.Media.Color PickColor(System.Windows.Media.Color aOriginalColor, Point aWindowOrigin)
        {
            System.Windows.Media.Color result = System.Windows.Media.Colors.Black;
            CommonColorPickerFrmUnit.frmColorPicker = new TfrmColorPicker();
            CommonColorPickerFrmUnit.frmColorPicker.Top = aWindowOrigin.Y;
            CommonColorPickerFrmUnit.frmColorPicker.Left = aWindowOrigin.X;
            CommonColorPickerFrmUnit.frmColorPicker.SetColor(aOriginalColor);
            CommonColorPickerFrmUnit.frmColorPicker.ShowDialog();
            if (CommonColorPickerFrmUnit.frmColorPicker.DialogResult == true)
            {
                result = CommonColorPickerFrmUnit.frmColorPicker.GetColor();
            }
            else
            {
                result = aOriginalColor;
            }
            // Cleared after every call, so the static holds no dialog between pickings.
            CommonColorPickerFrmUnit.frmColorPicker = null;
            return result;

        }

    }

    public class CommonColorPickerFrmUnit
    {
        public CommonColorPickerFrmUnit()
        {
        }

        public static TfrmColorPicker frmColorPicker
        {
            get; set;
        } = new TfrmColorPicker();
    }
}
