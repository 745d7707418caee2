// Stand-in for CefSharp.Wpf's ChromiumWebBrowser (a Chromium engine, which cannot be had here): a plain control that
// keeps the address it is asked to load and shows it, with a link that opens it in the system's browser.
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CefSharp
{
    /// <summary>A browser that loads an address.</summary>
    public interface IWebBrowser
    {
        string Address { get; }
        void Load(string url);
    }
}

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, CefSharp.IWebBrowser
    {
        public string Address { get; private set; }

        public void Load(string url)
        {
            Address = url;
            var link = new Hyperlink(new Run(url)) { NavigateUri = new System.Uri(url) };
            link.RequestNavigate += (s, e) => Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            Content = new TextBlock(link);
        }
    }
}
