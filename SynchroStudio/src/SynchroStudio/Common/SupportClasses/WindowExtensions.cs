/*
 * Extension helpers for WPF windows. One clears the system-menu style bit on a window's native
 * handle. The other builds a window of a given type on a new STA thread with its own dispatcher
 * loop, centres it over an owner, and returns it once it has been created.
 */
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace SynchroStudio.Common.SupportClasses
{
    public static class WindowExtensions
    {
        // from winuser.h
        private const int GWL_STYLE = -16,
                          WS_SYSMENU = 0x80000;

        public static void HideWindowButtons(this Window window)
        {
            // The handle is zero until the native window exists, so this only has an effect after
            // the window has been created.
            var hwnd = new WindowInteropHelper(window).Handle;
            var value = DesktopExternal.GetWindowLong(hwnd, GWL_STYLE);
            DesktopExternal.SetWindowLong(hwnd, GWL_STYLE, (value & ~WS_SYSMENU));
        }

        public static T RunWindowInDifferentThread<T>(Window owner) where T : Window, new()
        {
            T window = null;

            // The owner's geometry is read here, on the caller's thread, because the new thread
            // has a different dispatcher and cannot read the owner's properties.
            double ownerTop = 0, ownerLeft = 0, ownerWidth = 0, ownerHeight = 0;

            if (owner != null)
            {
                ownerTop = owner.Top;
                ownerLeft = owner.Left;
                ownerWidth = owner.Width;
                ownerHeight = owner.Height;
            }

            var thread = new Thread(() =>
            {
                window = new T();
                window.Show();

                if (owner != null)
                {
                    // For example, an owner at Top 100 with Height 600 and a window of Height 200
                    // gives Top 100 + 300 - 100 = 300.
                    window.Top = ownerTop + (ownerHeight / 2) - (window.Height / 2);
                    window.Left = ownerLeft + (ownerWidth / 2) - (window.Width / 2);
                }

                // Shutting down the dispatcher when the window closes lets Dispatcher.Run return,
                // so the thread can end.
                window.Closed += (sender2, e2) => window.Dispatcher.InvokeShutdown();

                Dispatcher.Run();
            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Polls every 10 ms until the thread assigns the window; if the thread ends first,
            // null can be returned. The window belongs to the new thread, so callers must reach it
            // through its Dispatcher.
            while (window == null && thread.IsAlive)
                Thread.Sleep(10);

            return window;
        }
    }
}
