using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
    // A tree item with the two numbers the report setup tree keeps on its nodes, as Delphi's TTreeNode did
    // (used by SynReportSetupFrm): StateIndex, the check state (1 checked, 0 not), shown as the item's bold
    // text, and SelectedIndex, the report's index in the tree.
    public class DelphiTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Only a StateIndex of exactly 1 makes the text bold. Every other value gives normal
        /// weight.
        /// </summary>
        public static readonly DependencyProperty StateIndexProperty = DependencyProperty.Register(
            nameof(StateIndex), typeof(int), typeof(DelphiTreeViewItem),
            new PropertyMetadata(0, (d, e) => ((DelphiTreeViewItem)d).FontWeight = (int)e.NewValue == 1 ? FontWeights.Bold : FontWeights.Normal));

        public int StateIndex
        {
            get => (int)GetValue(StateIndexProperty);
            set => SetValue(StateIndexProperty, value);
        }

        /// <summary>
        /// This is a plain property, not a dependency property, so changing it raises no change
        /// notification.
        /// </summary>
        public int SelectedIndex { get; set; }

        // the node's text (Delphi's TTreeNode.Text), as the tree shows it
        public string HeaderText => Header?.ToString() ?? string.Empty;
    }
}
