/*
 * A DevExpress grid column that carries a TGridRow settings object and a ShowBorder flag as
 * dependency properties. Each time ColumnSettings is assigned, its change callback rebinds the
 * column's Visible property to that object's fVisible value. From then on, showing or hiding the
 * column is driven by the settings object rather than by setting Visible directly.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using viewModelBaseGrid;
namespace VGrid
{
    public class VerticalColumn : GridColumn
    {
        #region Dependency Properties
        public static readonly DependencyProperty ColumnSettingsProperty =
            DependencyProperty.Register("ColumnSettings", typeof(TGridRow), typeof(VerticalColumn),
                                    new PropertyMetadata(null, new PropertyChangedCallback(OnColumnStyleSettingsChanged)));

        private static void OnColumnStyleSettingsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            VerticalColumn gridColumn = (VerticalColumn) sender;
            // Clearing first drops any earlier local value or binding on Visible before the new
            // binding is attached.
            gridColumn.ClearValue(GridColumn.VisibleProperty);
            var visibility = new Binding("ColumnSettings.fVisible");
            // The path starts at the column itself, so the binding keeps following whatever
            // ColumnSettings holds.
            visibility.Source = gridColumn;
            gridColumn.SetBinding(GridColumn.VisibleProperty, visibility);
        }

        public TGridRow ColumnSettings
        {
            get { return (TGridRow)GetValue(ColumnSettingsProperty); }
            set { SetValue(ColumnSettingsProperty, value); }
        }


        /// <summary>
        /// Defaults to true when not set.
        /// </summary>
        public static readonly DependencyProperty ShowBorderProperty =
            DependencyProperty.Register("ShowBorder", typeof(bool), typeof(VerticalColumn), new PropertyMetadata(true));

        public bool ShowBorder
        {
            get { return (bool)GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }
        #endregion
    }
}
