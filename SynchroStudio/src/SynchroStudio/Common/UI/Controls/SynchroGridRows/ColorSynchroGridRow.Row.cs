// A SynchroGrid row of colours (SynchroColor fields), edited with a drop-down colour editor.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using SynchroStudioCore.Common;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows
{
    public class ColorSynchroGridRow : SynchroGridRow
    {
        /// <summary>
        /// Being static, the dictionary is loaded once and shared by every colour row. A template
        /// key that is missing, or that holds something other than a ControlTemplate, yields null
        /// through the as casts below.
        /// </summary>
        public static readonly ResourceDictionary GridResources = new ResourceDictionary
        {
            Source = new Uri("/SynchroStudio;component/Common/UI/Controls/SynchroGridRows/ColorSynchroGridRowResources.xaml", UriKind.Relative)
        };

        public ColorSynchroGridRow()
        {
            CellTemplate = GridResources["DefaultColorCellTemplate"] as ControlTemplate;
            EditCellTemplate = GridResources["DefaultColorEditCellTemplate"] as ControlTemplate;
            ValueConverter = new SynchroColorValueConverter();
            IsCommitImmediately = true;
        }

        /// <summary>SynchroColor (the model's colour) to and from the WPF Color the editor shows.</summary>
        private class SynchroColorValueConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Channels are copied one to one, so SynchroColor(255, 255, 0, 0) becomes opaque
                // red. Any value that is not a SynchroColor, null included, is shown as
                // Transparent.
                return value is SynchroColor c ? Color.FromArgb(c.A, c.R, c.G, c.B) : Colors.Transparent;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Returning UnsetValue for anything that is not a Color makes the binding leave
                // the source untouched, so a bad value never reaches the field.
                return value is Color c ? new SynchroColor(c.A, c.R, c.G, c.B) : DependencyProperty.UnsetValue;
            }
        }
    }
}
