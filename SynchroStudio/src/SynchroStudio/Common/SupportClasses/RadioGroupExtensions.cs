using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// A group of radio buttons (a GroupBox or panel holding them, the Delphi TRadioGroup of the older forms) read and
    /// set by index: the buttons in the order they stand.
    /// </summary>
    public static class RadioGroupExtensions
    {
        /// <summary>
        /// Walks the logical tree depth-first, so buttons inside nested panels count in the order
        /// they stand. A RadioButton's own children are not searched. Children that are not
        /// DependencyObjects, such as plain strings, are skipped.
        /// </summary>
        private static List<RadioButton> Buttons(DependencyObject group)
        {
            var list = new List<RadioButton>();
            foreach (object child in LogicalTreeHelper.GetChildren(group))
            {
                if (child is RadioButton radio)
                    list.Add(radio);
                else if (child is DependencyObject inner)
                    list.AddRange(Buttons(inner));
            }
            return list;
        }

        /// <summary>The index of the checked button, -1 when none is.</summary>
        public static int GetRadioSelectedIndex(this FrameworkElement group)
        {
            // A null (indeterminate) IsChecked counts as unchecked. With no checked button
            // FindIndex gives -1.
            return Buttons(group).FindIndex(b => b.IsChecked == true);
        }

        /// <summary>Checks the button at index (the others of the group uncheck).</summary>
        public static void SetRadioSelectedIndex(this FrameworkElement group, int index)
        {
            List<RadioButton> buttons = Buttons(group);
            // An index outside 0..Count-1, such as -1, unchecks every button.
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].IsChecked = i == index;
        }
    }
}
