// Compile-only stand-in for DevExpress WPF 23.1 (WPF does not run here).
// DevExpress.Xpf.Ribbon: the ribbon, its pages and groups, and the backstage view of the main windows.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Linq;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>The ribbon: page categories, the quick-access toolbar, page header items and the application menu.</summary>
    public class RibbonControl : Control
    {
        public static readonly DependencyProperty SelectedPageProperty =
            DependencyProperty.Register(nameof(SelectedPage), typeof(RibbonPage), typeof(RibbonControl));

        public RibbonControl()
        {
            Categories = new ObservableCollection<RibbonPageCategoryBase>();
            ToolbarItems = new ObservableCollection<BarItem>();
            PageHeaderItems = new ObservableCollection<BarItem>();
        }

        public ObservableCollection<RibbonPageCategoryBase> Categories { get; }
        public ObservableCollection<BarItem> ToolbarItems { get; }
        public ObservableCollection<BarItem> PageHeaderItems { get; }

        public RibbonPage SelectedPage
        {
            get { return (RibbonPage)GetValue(SelectedPageProperty); }
            set { SetValue(SelectedPageProperty, value); }
        }

        /// <summary>The backstage view (or menu) opened by the application button.</summary>
        public object ApplicationMenu { get; set; }

        public event EventHandler BackstageOpened;
        public event EventHandler BackstageClosed;

        public void OpenBackstage()
        {
            var backstage = ApplicationMenu as BackstageViewControl;
            if (backstage != null)
                backstage.IsOpen = true;
            BackstageOpened?.Invoke(this, EventArgs.Empty);
        }

        public void CloseBackstage()
        {
            var backstage = ApplicationMenu as BackstageViewControl;
            if (backstage != null)
                backstage.IsOpen = false;
            BackstageClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes which page is selected and which items of the quick-access toolbar are shown.</summary>
        public void SaveLayout(string path)
        {
            var pages = Categories.SelectMany(c => c.Pages).ToList();
            var root = new XElement("RibbonLayout",
                new XAttribute("SelectedPage", pages.IndexOf(SelectedPage)),
                ToolbarItems.Select(i => new XElement("ToolbarItem", new XAttribute("Name", i.Name ?? string.Empty), new XAttribute("IsVisible", i.IsVisible))));
            root.Save(path);
        }

        /// <summary>Reads back a layout written by SaveLayout.</summary>
        public void RestoreLayout(string path)
        {
            var root = XElement.Load(path);
            var pages = Categories.SelectMany(c => c.Pages).ToList();
            int selected = (int?)root.Attribute("SelectedPage") ?? -1;
            if (selected >= 0 && selected < pages.Count)
                SelectedPage = pages[selected];
            foreach (var element in root.Elements("ToolbarItem"))
            {
                var item = ToolbarItems.FirstOrDefault(i => i.Name == (string)element.Attribute("Name"));
                if (item != null)
                    item.IsVisible = (bool?)element.Attribute("IsVisible") ?? true;
            }
        }
    }

    /// <summary>A set of ribbon pages.</summary>
    public abstract class RibbonPageCategoryBase : FrameworkContentElement
    {
        protected RibbonPageCategoryBase()
        {
            Pages = new ObservableCollection<RibbonPage>();
        }

        public ObservableCollection<RibbonPage> Pages { get; }
    }

    /// <summary>The category that holds the ribbon's ordinary pages.</summary>
    public class RibbonDefaultPageCategory : RibbonPageCategoryBase
    {
    }

    public class RibbonPage : FrameworkContentElement
    {
        public RibbonPage()
        {
            Groups = new ObservableCollection<RibbonPageGroup>();
        }

        public ObservableCollection<RibbonPageGroup> Groups { get; }

        // SimTraffic's window shows its Home page once a file is open
        public bool IsVisible { get; set; } = true;
    }

    public class RibbonPageGroup : FrameworkContentElement
    {
        public RibbonPageGroup()
        {
            Items = new ObservableCollection<BarItem>();
        }

        public ObservableCollection<BarItem> Items { get; }
    }

    /// <summary>The full-window menu of the application button: buttons and tabs.</summary>
    [ContentProperty(nameof(Items))]
    public class BackstageViewControl : Control
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(BackstageViewControl));

        public BackstageViewControl()
        {
            Items = new ObservableCollection<BackstageItemBase>();
        }

        public ObservableCollection<BackstageItemBase> Items { get; }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
    }

    public abstract class BackstageItemBase : ContentControl
    {
    }

    /// <summary>A backstage command: Click (and ItemClick) when chosen.</summary>
    public class BackstageButtonItem : BackstageItemBase
    {
        public event EventHandler Click;
        public event ItemClickEventHandler ItemClick;

        public void PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            ItemClick?.Invoke(this, new ItemClickEventArgs(null, null));
        }
    }

    /// <summary>A backstage tab that shows its Content when selected.</summary>
    public class BackstageTabItem : BackstageItemBase
    {
    }
}
