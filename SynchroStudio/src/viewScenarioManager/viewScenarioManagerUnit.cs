using System.Linq;
using System.Windows;

namespace viewScenarioManager
{
    //--------------------------------------------------------------------------
    // Unit viewScenarioManager
    //
    // Part of the scenario manager component of NorroVia.
    // The static instance of this class is the top window form
    // where scenario information is maintained and scenarios are switched.
    //--------------------------------------------------------------------------

    /// <summary>
    /// Singleton class to orchestrate us from other places in the app.
    /// </summary>
    public class viewScenarioManagerUnit
    {
        /// <summary>
        /// The constructor does nothing. The form lives in the static property, which is created
        /// once when the type initializes. Any caller can replace it through its public setter.
        /// </summary>
        public viewScenarioManagerUnit()
        {
        }

        /// <summary>
        /// Static accessor to viewScenarioManagerForm.
        /// </summary>
        public static TviewScenarioManagerForm viewScenarioManagerForm { get; set; } = new TviewScenarioManagerForm();
    }
}
