using System;

namespace SynchroStudio
{
    // An exception that nothing handled, written to the program log with its stack and inner exceptions before the
    // caller tells the user (the map window, RelayCommand, the TIA window).
    public partial class App
    {
        /// <summary>
        /// Logs the outer exception first, then each inner exception as its own Fatal entry until
        /// InnerException is null.
        /// </summary>
        public void Application_DumpException(Exception ex)
        {
            log.Fatal("Unhandled exception: " + ex.GetType().FullName, ex);
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                log.Fatal("Inner exception: " + inner.GetType().FullName, inner);
            }
        }
    }
}
