// Shows, for the value it holds (Value), the text of the matching item of ItemsSource: the item whose ValueMember
// property equals the value, shown by its DisplayMember property (the combo cells of the property grid when not
// being edited).
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Common.UI.Controls
{
    public class DisplayMemberContentControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(DisplayMemberContentControl),
                new PropertyMetadata(null, (d, e) => ((DisplayMemberContentControl)d).UpdateContent()));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(DisplayMemberContentControl),
                new PropertyMetadata(null, (d, e) => ((DisplayMemberContentControl)d).UpdateContent()));

        public static readonly DependencyProperty DisplayMemberProperty =
            DependencyProperty.Register(nameof(DisplayMember), typeof(string), typeof(DisplayMemberContentControl),
                new PropertyMetadata(null, (d, e) => ((DisplayMemberContentControl)d).UpdateContent()));

        public static readonly DependencyProperty ValueMemberProperty =
            DependencyProperty.Register(nameof(ValueMember), typeof(string), typeof(DisplayMemberContentControl),
                new PropertyMetadata(null, (d, e) => ((DisplayMemberContentControl)d).UpdateContent()));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string DisplayMember
        {
            get => (string)GetValue(DisplayMemberProperty);
            set => SetValue(DisplayMemberProperty, value);
        }

        public string ValueMember
        {
            get => (string)GetValue(ValueMemberProperty);
            set => SetValue(ValueMemberProperty, value);
        }

        private void UpdateContent()
        {
            object shown = Value;
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    object itemValue = string.IsNullOrEmpty(ValueMember) ? item : item?.GetType().GetProperty(ValueMember)?.GetValue(item);
                    if (Equals(itemValue, Value) || (itemValue != null && Value != null && itemValue.ToString() == Value.ToString()))
                    {
                        shown = string.IsNullOrEmpty(DisplayMember) ? item : item?.GetType().GetProperty(DisplayMember)?.GetValue(item);
                        break;
                    }
                }
            }

            Content = shown;
        }
    }
}
