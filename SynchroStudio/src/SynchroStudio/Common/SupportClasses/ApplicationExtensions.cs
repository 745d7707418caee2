/*
 * WPF helpers that show a modal wait window while a task runs and close it when the task ends,
 * locate windows, pump pending dispatcher work, prompt for a string, and keep window placement
 * under HKEY_CURRENT_USER. The wait-window pair relies on one private builder that creates the
 * window on the UI thread, queues its modal display, and hands back a closing callback that the
 * task continuation runs on the UI thread. SaveWindowPosition and RestoreWindow share one registry
 * subkey per window, named by the caller. FindWindowEx walks the desktop's child windows and skips
 * those owned by this process.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using log4net;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// Builds and queues the wait window first, then attaches a continuation that closes it on
        /// the UI thread and passes the task's value on. ContinueWith without options runs whether
        /// the task succeeds, faults or is cancelled, so the window is closed in each case.
        /// </summary>
        public static Task<TResult> WaitForAsyncOperation<TWaitWindow, TResult>(this Application application, Task<TResult> asyncOperation, string title)
            where TWaitWindow : Window, new()
        {
            Action<object, CancelEventArgs> ownerClosing = PrepareWaitWindowAndGetClosingCallbackn<TWaitWindow>(title);
			
            return asyncOperation.ContinueWith((task) =>
            {
				
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ownerClosing(null, null);
                });

                // Reading Result of a faulted or cancelled task rethrows its exception wrapped in
                // an AggregateException, which faults the returned task.
                return task.Result;
            });
        }

        /// <summary>
        /// The continuation returns the finished task itself, and Unwrap turns the resulting
        /// Task&lt;Task&gt; into a proxy that completes with that task's own outcome, so callers
        /// see the original exception rather than a success.
        /// </summary>
        public static Task WaitForAsyncOperation<TWaitWindow>(this Application application, Task asyncOperation, string title)
            where TWaitWindow : Window, new()
        {
            Action<object, CancelEventArgs> ownerClosing = PrepareWaitWindowAndGetClosingCallbackn<TWaitWindow>(title);

            return asyncOperation.ContinueWith((task) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ownerClosing(null, null);
                });

                return task;
            }).Unwrap();
        }

        /// <summary>
        /// Construction uses a synchronous Invoke, so the window and its owner exist before this
        /// method returns. ShowDialog is queued with InvokeAsync because a modal loop would
        /// otherwise block here until the window closed.
        /// </summary>
        private static Action<object, CancelEventArgs> PrepareWaitWindowAndGetClosingCallbackn<TWaitWindow>(string title) where TWaitWindow : Window, new()
        {
            TWaitWindow waitWindow = default(TWaitWindow);
            // Declared as null first so the lambda can name itself when it removes itself from the
            // owner's Closing event.
            CancelEventHandler ownerClosing = null;
            ownerClosing = (sender, e) =>
            {
                // The same handler serves two paths: the owner closing, and the task finishing, in
                // which case it is called with null arguments. With no owner it only closes the
                // wait window.
                if (waitWindow.Owner != null)
                {
                    waitWindow.Owner.Activate();
                    waitWindow.Owner.Closing -= ownerClosing;
                }

                waitWindow.Close();
            };

            Application.Current.Dispatcher.Invoke(() =>
            {
                waitWindow = new TWaitWindow();
                waitWindow.DataContext = title;
                // The window that was active when the wait began becomes the owner. Its Closing
                // event is tied to the handler so that closing the owner also closes the wait
                // window.
                waitWindow.Owner = Application.Current.GetActiveWindow();
                if (waitWindow.Owner != null)
                {
                    waitWindow.Owner.Closing += ownerClosing;
                }
            });

            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    waitWindow.ShowDialog();
                }
                catch (InvalidOperationException)
                {
                    //Just stop WaitWindow filling document on app closing (Application.Current.Windows is null)
                }
            }, DispatcherPriority.Normal); //Important! cannot be lower

            return new Action<object, CancelEventArgs>(ownerClosing);
        }

        /// <summary>
        /// SingleOrDefault returns null when no window is active and throws
        /// InvalidOperationException when more than one reports IsActive.
        /// </summary>
        public static Window GetActiveWindow(this Application application)
        {
            return application.Windows
                .OfType<Window>()
                .SingleOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// Compares titles exactly with ==, so case and spacing must match. Returns the first match
        /// in Application.Current.Windows, or null.
        /// </summary>
        public static Window DoFindWindowByTitle(string WindowTitle)
        {
            return Application.Current.Windows.Cast<Window>().FirstOrDefault(x => x.Title == WindowTitle);
        }

        /// <summary>
        /// Both message helpers pump the dispatcher through DoEvents.
        /// </summary>
        public static void ProcessAllPaintMessages(this IntPtr Handle)
        {
            DoEvents(Application.Current);
        }

        public static void ProcessAllTimerMessages(IntPtr Handle)
        {
            DoEvents(Application.Current);
        }

        /// <summary>
        /// Pushes a nested frame and queues ExitFrame at Background priority. Queued work of higher
        /// priority, such as input, rendering and Normal operations, runs first, and then the frame
        /// ends. It pumps the dispatcher of the calling thread, not that of the application
        /// argument.
        /// </summary>
        public static void DoEvents(this Application application)
        {
            //see https://social.msdn.microsoft.com/Forums/vstudio/en-US/dcf49c07-90fc-4829-9b47-c80c4c5d38ee/dispatcher-push-frame-exit-frame?forum=wpf
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Setting Continue to false makes the pending Dispatcher.PushFrame return.
        /// </summary>
        private static object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }

        /// <summary>
        /// The dialog is modal. The ref value is replaced only when ShowDialog returns true; on
        /// false or null it keeps the caller's text and the method returns false.
        /// </summary>
        public static bool InputQuery(this Window owner, string caption, string prompt, ref string value, bool usePasswordMask = false)
        {
            var inputQueryWindow = new InputQueryWindow();
            inputQueryWindow.Owner = owner;
            inputQueryWindow.Title = caption;
            inputQueryWindow.Prompt = prompt;
            inputQueryWindow.Value = value;
            inputQueryWindow.UsePasswordMask = usePasswordMask;

            var result = inputQueryWindow.ShowDialog();
            if (result == true)
            {
                value = inputQueryWindow.Value;
            }

            return result == true;
        }

        /// <summary>
        /// Save window position and state to registry
        /// </summary>
        /// <param name="frm">Window object</param>
        /// <param name="strn">subkey string building the key path</param>
        /// <remarks>
        /// <para>The SimSynchroFolder will be under HKEY_CURRENT_USER</para>
        /// <para>This API works better with WPF than the GrapHelpUnit.SaveWindowPosition API</para>
        /// </remarks>
        public static void SaveWindowPosition(this Window frm, string strn)
        {
            // CreateSubKey opens the key or creates it. If either call yields null, RegKey is
            // null, the ?. writes are skipped and using ignores the null.
            using (var RegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(strn))
            {
                // The state is stored as its enum integer, turned into a string by dStr. Bounds
                // are written only in the Normal state, so the last normal bounds survive a
                // session that ends maximized or minimized.
                RegKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, GrapHelpUnitUnit.dStr(Convert.ToInt32(frm.WindowState)));
                if (frm.WindowState == WindowState.Normal)
                {
                    RegKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, GrapHelpUnitUnit.dStr((int)frm.Left));
                    RegKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, GrapHelpUnitUnit.dStr((int)frm.Top));
                    RegKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, GrapHelpUnitUnit.dStr((int)frm.Width));
                    RegKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, GrapHelpUnitUnit.dStr((int)frm.Height));
                }
            }
        }

        /// <summary>
        /// Restore Window position and state from Registry
        /// </summary>
        /// <param name="frm">Window object</param>
        /// <param name="strn">subkey string building the key path</param>
        /// <remarks>
        /// <para>The SimSynchroFolder will be under HKEY_CURRENT_USER</para>
        /// <para>This API works better with WPF than the GrapHelpUnit.RestoreWindow API</para>
        /// </remarks>
        public static void RestoreWindow(this Window frm, string strn)
        {
            using (var RegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(strn))
            {
                // With no stored State, the key named by REGKEY_POSITION60 opens maximized and
                // every other key opens in the Normal state.
                if (strn == GrapHelpUnitUnit.REGKEY_POSITION60)
                {
                    frm.WindowState = (WindowState)Convert.ToInt32(RegKey?.GetValue("State", WindowState.Maximized));
                }
                else
                {
                    frm.WindowState = (WindowState)Convert.ToInt32(RegKey?.GetValue("State", WindowState.Normal));
                }

                // Bounds are applied only in the Normal state, and only when an X value is stored
                // or all four current bounds are numbers. Their sum is NaN if any one of them is
                // NaN.
                if (frm.WindowState == WindowState.Normal && (RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) != null || !double.IsNaN(frm.Left + frm.Top + frm.Width + frm.Height)))
                {
                    // Each missing value falls back to the window's current bound. Convert.ToInt32
                    // parses a stored string, and it rounds a double fallback to the nearest
                    // integer.
                    var x = Convert.ToInt32(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, frm.Left));
                    var y = Convert.ToInt32(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, frm.Top));
                    var w = Convert.ToInt32(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, frm.Width));
                    var h = Convert.ToInt32(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, frm.Height));

                    int screenWidth = (int)SystemParameters.PrimaryScreenWidth;
                    int screenHeight = (int)SystemParameters.PrimaryScreenHeight;

                    // Clamps only against the right edge of the primary screen. For example, with
                    // a width of 1920, x=1500 and w=800 give 2300 > 1920, so x becomes 1120. With
                    // w=2500, x would be -580, so x=0 and w=1920.
                    if (x + w > screenWidth)
                    {
                        x = screenWidth - w;
                        if (x < 0)
                        {
                            x = 0;
                            w = screenWidth;
                        }
                    }

                    // Same clamp against the bottom edge, using the primary screen height.
                    if (y + h > screenHeight)
                    {
                        y = screenHeight - h;
                        if (y < 0)
                        {
                            y = 0;
                            h = screenHeight;
                        }
                    }

                    frm.Left = x;
                    frm.Top = y;
                    frm.Width = w;
                    frm.Height = h;
                }

            }
        }

        /// <summary>
        /// Get the IntPtr to the given Window Name (does not include the main title bar)
        /// </summary>
        /// <param name="rootName">Window Form Name</param>
        /// <returns>IntPtr to the window</returns>
        /// <remarks>
        /// <para>Search Windows starting with the given title that do not belong to the current process</para>
        /// <para>and so this function won't detect the Synchro main UI title bar</para>
        /// </remarks>
        public static IntPtr FindWindowEx(string rootName)
        {
            // Returns IntPtr.Zero when no window matches.
            var findWindowEx_result = IntPtr.Zero;
            _ = IntPtr.Zero;
            var strn = new StringBuilder(256);
            var synchroProcessId = Process.GetCurrentProcess().Id;
            DesktopExternal.EnumChildWindows(DesktopExternal.GetDesktopWindow(), delegate (IntPtr hwnd, IntPtr lParam)
            {
                DesktopExternal.GetWindowThreadProcessId(hwnd, out int OutputID);
                if (OutputID != synchroProcessId)
                {
                    DesktopExternal.GetWindowText(hwnd, strn, strn.Capacity - 1);
                    // IndexOf returning 0 means the window text starts with rootName. An empty
                    // rootName matches the first window of any other process.
                    if (strn.ToString().IndexOf(rootName) + 1 == 1)
                    {
                        findWindowEx_result = hwnd;
                        // Returning false stops the enumeration at the first match. Returning true
                        // continues to the next window.
                        return false;
                    }
                }

                return true;
            }, IntPtr.Zero);
            return findWindowEx_result;

        }
    }
}
