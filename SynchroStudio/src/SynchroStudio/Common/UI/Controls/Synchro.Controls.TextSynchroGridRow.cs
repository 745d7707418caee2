/*
 * Base text row that gives its cells the single-line text templates and an empty-string default
 * when the data is null.
 */
using System;
using System.Windows;

namespace SynchroStudio.Common.UI.Controls
{
    public class TextSynchroGridRow : SynchroGridRow
    {
        /// <summary>
        /// Loaded once per type and shared by every TextSynchroGridRow and subclass. A missing key,
        /// or a resource of another type, leaves the template null through the as cast.
        /// </summary>
        public static readonly ResourceDictionary GridResources = new ResourceDictionary() { Source = new Uri("/SynchroStudio;component/Common/UI/Controls/SynchroGridRows/TextSynchroGridRowResources.xaml", UriKind.Relative) };

        /// <summary>
        /// Registered without metadata, so MaxLength defaults to 0.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(TextSynchroGridRow));

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public TextSynchroGridRow()
        {
            this.CellTemplate = GridResources["DefaultTextCellTemplate"] as System.Windows.Controls.ControlTemplate;
            this.EditCellTemplate = GridResources["DefaultTextEditCellTemplate"] as System.Windows.Controls.ControlTemplate;
        }

        protected override void OnCellGetDefaultValueNull(object columnData, ref object defaultValue, ref bool handled)
        {
            defaultValue = string.Empty;
            handled = false;
            return;
        }
    }
}
