/*
 * Text-editing row: the constructor assigns the display and edit cell templates from a resource
 * dictionary loaded once for the type. When no default-value handler is attached, it yields an
 * empty string.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Common.UI.Controls.SynchroGridRows
{
    public class TextSynchroGridRow : SynchroGridRow
    {
        public static readonly ResourceDictionary GridResources = new ResourceDictionary
        {
            Source = new Uri("/SynchroStudio;component/Common/UI/Controls/SynchroGridRows/TextSynchroGridRowResources.xaml", UriKind.Relative)
        };

        /// <summary>
        /// No default metadata is given, so MaxLength starts at 0.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register(nameof(MaxLength), typeof(int), typeof(TextSynchroGridRow));

        public TextSynchroGridRow()
        {
            CellTemplate = GridResources["DefaultTextCellTemplate"] as ControlTemplate;
            EditCellTemplate = GridResources["DefaultTextEditCellTemplate"] as ControlTemplate;
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Replaces the base behaviour of keeping the incoming value and setting handled to true:
        /// this version supplies an empty string and leaves handled false.
        /// </summary>
        protected override void OnCellGetDefaultValueNull(object columnData,
            ref object defaultValue,
            ref bool handled)
        {
            defaultValue = string.Empty;
            handled = false;
        }
    }
}
