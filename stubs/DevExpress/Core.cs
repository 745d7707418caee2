// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// DevExpress.Xpf.Core: the themed window, buttons, tab control, images and themes that the views use.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DevExpress.Xpf.Core
{
    /// <summary>The DevExpress window: a plain WPF window here.</summary>
    public class ThemedWindow : Window
    {
    }

    /// <summary>How a SimpleButton behaves when clicked.</summary>
    public enum ButtonKind
    {
        Simple,
        Toggle,
        Repeat
    }

    /// <summary>A push button that toggles its IsChecked state only when ButtonKind is Toggle.</summary>
    public class SimpleButton : ToggleButton
    {
        public static readonly DependencyProperty ButtonKindProperty =
            DependencyProperty.Register(nameof(ButtonKind), typeof(ButtonKind), typeof(SimpleButton), new PropertyMetadata(ButtonKind.Simple));

        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(SimpleButton));

        public ButtonKind ButtonKind
        {
            get { return (ButtonKind)GetValue(ButtonKindProperty); }
            set { SetValue(ButtonKindProperty, value); }
        }

        public ImageSource Glyph
        {
            get { return (ImageSource)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        protected override void OnToggle()
        {
            if (ButtonKind == ButtonKind.Toggle)
                base.OnToggle();
        }
    }

    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);

    public class TabControlSelectionChangedEventArgs : RoutedEventArgs
    {
        public TabControlSelectionChangedEventArgs(int oldSelectedIndex, int newSelectedIndex, object oldSelectedItem, object newSelectedItem)
        {
            OldSelectedIndex = oldSelectedIndex;
            NewSelectedIndex = newSelectedIndex;
            OldSelectedItem = oldSelectedItem;
            NewSelectedItem = newSelectedItem;
        }

        public int OldSelectedIndex { get; }
        public int NewSelectedIndex { get; }
        public object OldSelectedItem { get; }
        public object NewSelectedItem { get; }
    }

    /// <summary>A tab control whose selection is kept as an index into Items.</summary>
    public class DXTabControl : ItemsControl
    {
        /// <summary>
        /// When items are added, the index stays at -1, so no tab is selected until one is set. The
        /// DevExpress DXTabControl selects its first tab.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(DXTabControl),
                new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedIndexChanged));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        public event TabControlSelectionChangedEventHandler SelectionChanged;

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DXTabControl)d;
            int oldIndex = (int)e.OldValue;
            int newIndex = (int)e.NewValue;
            object oldItem = oldIndex >= 0 && oldIndex < control.Items.Count ? control.Items[oldIndex] : null;
            control.SelectionChanged?.Invoke(control, new TabControlSelectionChangedEventArgs(oldIndex, newIndex, oldItem, control.SelectedItem));
        }
    }

    public class DXTabItem : HeaderedContentControl
    {
    }

    /// <summary>An image element.</summary>
    public class DXImage : Image
    {
    }

    /// <summary>{dx:DXImage Image=Name_16x16.png}: an image of the DevExpress image gallery, by file name.</summary>
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class DXImageExtension : MarkupExtension
    {
        public DXImageExtension()
        {
        }

        public DXImageExtension(string image)
        {
            Image = image;
        }

        public string Image { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Image))
                return null;
            return new BitmapImage(new Uri("pack://application:,,,/DevExpress.Images;component/Images/" + Image, UriKind.Absolute));
        }
    }

    /// <summary>A registered theme: a name and the assembly that holds its resources.</summary>
    public class Theme
    {
        private static readonly Dictionary<string, Theme> registered = new Dictionary<string, Theme>();

        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string AssemblyName { get; set; }

        public static void RegisterTheme(Theme theme)
        {
            registered[theme.Name] = theme;
        }
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetThemeName(DependencyObject target)
        {
            return (string)target.GetValue(ThemeNameProperty);
        }

        public static void SetThemeName(DependencyObject target, string value)
        {
            target.SetValue(ThemeNameProperty, value);
        }

        /// <summary>
        /// Only the theme's name is stored, as an inherited attached property, and no theme
        /// resources are loaded. The DevExpress ThemeManager restyles the element and its children
        /// with the named theme.
        /// </summary>
        public static void SetTheme(DependencyObject target, Theme theme)
        {
            SetThemeName(target, theme?.Name);
        }
    }

    /// <summary>The DevExpress message box; the views only import it under an alias.</summary>
    public static class DXMessageBox
    {
    }
}
