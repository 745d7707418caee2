// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// DevExpress.Xpf.Docking: the dock layout manager, layout groups and the panels that hold the child forms.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Docking
{
    /// <summary>An item of a dock layout: a caption and content.</summary>
    public abstract class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(BaseLayoutItem));
        public static readonly DependencyProperty ShowCaptionProperty =
            DependencyProperty.Register(nameof(ShowCaption), typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));

        public object Caption
        {
            get { return GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public bool ShowCaption
        {
            get { return (bool)GetValue(ShowCaptionProperty); }
            set { SetValue(ShowCaptionProperty, value); }
        }

        /// <summary>The group that holds this item.</summary>
        public LayoutGroup Parent { get; internal set; }
    }

    /// <summary>A layout item that shows a control.</summary>
    public class ContentItem : BaseLayoutItem
    {
    }

    /// <summary>A dock panel with a caption.</summary>
    public class LayoutPanel : ContentItem
    {
    }

    /// <summary>A layout item that holds one control.</summary>
    public class LayoutControlItem : ContentItem
    {
    }

    /// <summary>A layout item; the views only import it under an alias.</summary>
    public class LayoutItem : ContentItem
    {
    }

    /// <summary>The layer settings of a layout; the views only import it under an alias.</summary>
    public class LayerProperties
    {
    }

    /// <summary>A group that arranges its items side by side (Orientation).</summary>
    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(LayoutGroup), new PropertyMetadata(Orientation.Horizontal));

        public LayoutGroup()
        {
            Items = new ObservableCollection<BaseLayoutItem>();
            Items.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                    foreach (BaseLayoutItem item in e.NewItems)
                        item.Parent = this;
                if (e.OldItems != null)
                    foreach (BaseLayoutItem item in e.OldItems)
                        if (item.Parent == this)
                            item.Parent = null;
            };
        }

        public ObservableCollection<BaseLayoutItem> Items { get; }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public void Add(BaseLayoutItem item)
        {
            Items.Add(item);
        }

        public bool Remove(BaseLayoutItem item)
        {
            return Items.Remove(item);
        }
    }

    /// <summary>Hosts a dock layout whose root is LayoutRoot.</summary>
    [ContentProperty(nameof(LayoutRoot))]
    public class DockLayoutManager : Control
    {
        public static readonly DependencyProperty LayoutRootProperty =
            DependencyProperty.Register(nameof(LayoutRoot), typeof(LayoutGroup), typeof(DockLayoutManager));

        public LayoutGroup LayoutRoot
        {
            get { return (LayoutGroup)GetValue(LayoutRootProperty); }
            set { SetValue(LayoutRootProperty, value); }
        }
    }
}
