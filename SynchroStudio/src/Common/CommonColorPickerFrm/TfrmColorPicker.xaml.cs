/*
 * A modal color-picking dialog. PickColor creates a new window, stores it in the static
 * CommonColorPickerFrmUnit.frmColorPicker field, places it at the given point, seeds cpCustom with
 * the starting color and blocks in ShowDialog. The OK and cancel handlers set DialogResult, which
 * ends that modal wait; PickColor then returns the edited or original color and clears the static
 * field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonColorPickerFrm
{
    /// <summary>
    /// Interaction logic for TfrmColorPicker.xaml
    /// </summary>
    public partial class TfrmColorPicker : Window
    {
        public TfrmColorPicker()
        {
            InitializeComponent();
        }

        public void btnOKClick(Object Sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Hide();
        }

        public void cxButton1Click(Object Sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Hide();
        }


        private void SetColor( Color aColor )
        {
            this.cpCustom.Color = aColor;
        }

        private Color GetColor()
        {
            // Only R, G and B are copied, so the returned color is always fully opaque; a picked
            // color with alpha 128 comes back with alpha 255.
            return Color.FromRgb( this.cpCustom.Color.R, this.cpCustom.Color.G, this.cpCustom.Color.B );
        }

        public static Color PickColor( Color aOriginalColor, Point aWindowOrigin )
        {
            Color lResult = Colors.Black;
            CommonColorPickerFrmUnit.frmColorPicker = new TfrmColorPicker();
            CommonColorPickerFrmUnit.frmColorPicker.Top = aWindowOrigin.Y;
            CommonColorPickerFrmUnit.frmColorPicker.Left = aWindowOrigin.X;
            CommonColorPickerFrmUnit.frmColorPicker.SetColor( aOriginalColor );
            CommonColorPickerFrmUnit.frmColorPicker.ShowDialog();

            // DialogResult is a nullable bool, so closing the window by other means leaves it null
            // and returns the original color.
            if( CommonColorPickerFrmUnit.frmColorPicker.DialogResult == true )
            {
                lResult = CommonColorPickerFrmUnit.frmColorPicker.GetColor();
            }
            else
            {
                lResult = aOriginalColor;
            }
            CommonColorPickerFrmUnit.frmColorPicker = null;
            return lResult;
        }
    }
}
