// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// DevExpress.Xpf.Bars: the bar manager, bar items, popup menus and galleries that the main windows build in code.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    /// <summary>How an item is drawn in a ribbon page group.</summary>
    [Flags]
    public enum RibbonItemStyles
    {
        Default = 0,
        Large = 1,
        SmallWithText = 2,
        SmallWithoutText = 4,
        All = Large | SmallWithText | SmallWithoutText
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    /// <summary>A command item of a bar, ribbon or menu: caption (Content), glyphs and the ItemClick event.</summary>
    public abstract class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(nameof(Description), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.Register(nameof(Hint), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(BarItem));
        public static readonly DependencyProperty LargeGlyphProperty =
            DependencyProperty.Register(nameof(LargeGlyph), typeof(ImageSource), typeof(BarItem));
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(BarItem), new PropertyMetadata(true));
        public static readonly DependencyProperty RibbonStyleProperty =
            DependencyProperty.Register(nameof(RibbonStyle), typeof(RibbonItemStyles), typeof(BarItem), new PropertyMetadata(RibbonItemStyles.Default));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public object Description
        {
            get { return GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public object Hint
        {
            get { return GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        public ImageSource Glyph
        {
            get { return (ImageSource)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        public ImageSource LargeGlyph
        {
            get { return (ImageSource)GetValue(LargeGlyphProperty); }
            set { SetValue(LargeGlyphProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public RibbonItemStyles RibbonStyle
        {
            get { return (RibbonItemStyles)GetValue(RibbonStyleProperty); }
            set { SetValue(RibbonStyleProperty, value); }
        }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick as a click of the user would, when the item is enabled.</summary>
        public void PerformClick()
        {
            if (IsEnabled)
                OnItemClick(null);
        }

        protected virtual void OnItemClick(BarItemLink link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>A bar item with a checked state that flips on each click.</summary>
    public class BarCheckItem : BarButtonItem
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool?), typeof(BarCheckItem), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        protected override void OnItemClick(BarItemLink link)
        {
            IsChecked = !IsChecked.GetValueOrDefault();
            base.OnItemClick(link);
        }
    }

    /// <summary>A button with a drop-down part that opens PopupControl.</summary>
    public class BarSplitButtonItem : BarButtonItem
    {
        public object PopupControl { get; set; }
    }

    /// <summary>A split button with a checked state that flips on each click.</summary>
    public class BarSplitCheckItem : BarSplitButtonItem
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool?), typeof(BarSplitCheckItem), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        protected override void OnItemClick(BarItemLink link)
        {
            IsChecked = !IsChecked.GetValueOrDefault();
            base.OnItemClick(link);
        }
    }

    public class BarStaticItem : BarItem
    {
    }

    public class BarItemSeparator : BarItem
    {
    }

    /// <summary>A bar item that hosts an editor; EditSettings describes the editor.</summary>
    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(BarEditItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public BaseEditSettings EditSettings { get; set; }

        public event EditValueChangedEventHandler EditValueChanged;

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (BarEditItem)d;
            item.EditValueChanged?.Invoke(item, new EditValueChangedEventArgs(item, e.OldValue, e.NewValue));
        }
    }

    /// <summary>A drop-down menu item whose ItemLinks are shown when it opens.</summary>
    [ContentProperty(nameof(Items))]
    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            Items = new ObservableCollection<object>();
            ItemLinks = new BarItemLinkCollection();
        }

        public ObservableCollection<object> Items { get; }
        public BarItemLinkCollection ItemLinks { get; }
    }

    /// <summary>A group of items shown side by side in a ribbon page group.</summary>
    [ContentProperty(nameof(Items))]
    public class BarButtonGroup : BarItem
    {
        public BarButtonGroup()
        {
            Items = new ObservableCollection<object>();
        }

        public ObservableCollection<object> Items { get; }
    }

    /// <summary>One place where a bar item is shown.</summary>
    public class BarItemLink
    {
        public BarItemLink(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public class BarItemLinkCollection : ObservableCollection<BarItemLink>
    {
        public BarItemLink Add(BarItem item)
        {
            var link = new BarItemLink(item);
            Add(link);
            return link;
        }
    }

    /// <summary>A toolbar: a row of item links.</summary>
    public class Bar : FrameworkContentElement
    {
        public Bar()
        {
            ItemLinks = new BarItemLinkCollection();
        }

        public BarItemLinkCollection ItemLinks { get; }
    }

    /// <summary>Owns the bar items of a window and hosts the window's content (Child).</summary>
    [ContentProperty(nameof(Child))]
    public class BarManager : Decorator
    {
        public BarManager()
        {
            Items = new ObservableCollection<BarItem>();
        }

        /// <summary>
        /// Items are only held here, and nothing but Child is drawn. The DevExpress BarManager
        /// shows its bars and the links to its items.
        /// </summary>
        public ObservableCollection<BarItem> Items { get; }
    }

    /// <summary>A context menu made of bar items.</summary>
    [ContentProperty(nameof(Items))]
    public class PopupMenu : ContextMenu
    {
    }

    public delegate void GalleryItemEventHandler(object sender, GalleryItemEventArgs e);

    public class GalleryItemEventArgs : RoutedEventArgs
    {
        public GalleryItemEventArgs(Gallery gallery, GalleryItem item)
        {
            Gallery = gallery;
            Item = item;
        }

        public Gallery Gallery { get; }
        public GalleryItem Item { get; }
    }

    /// <summary>A set of item groups; ItemClick tells which item was clicked.</summary>
    public class Gallery : FrameworkContentElement
    {
        public Gallery()
        {
            Groups = new ObservableCollection<GalleryItemGroup>();
        }

        public ObservableCollection<GalleryItemGroup> Groups { get; }

        public event GalleryItemEventHandler ItemClick;

        public void PerformItemClick(GalleryItem item)
        {
            ItemClick?.Invoke(this, new GalleryItemEventArgs(this, item));
        }
    }

    public class GalleryItemGroup : FrameworkContentElement
    {
        public GalleryItemGroup()
        {
            Items = new ObservableCollection<GalleryItem>();
        }

        public ObservableCollection<GalleryItem> Items { get; }
    }

    public class GalleryItem : FrameworkContentElement
    {
        public object Caption { get; set; }
        public object Description { get; set; }
        public object Hint { get; set; }
        public ImageSource Glyph { get; set; }
        public bool IsChecked { get; set; }
    }

    /// <summary>Shows a Gallery.</summary>
    public class GalleryControl : Control
    {
        public Gallery Gallery { get; set; }
    }
}
