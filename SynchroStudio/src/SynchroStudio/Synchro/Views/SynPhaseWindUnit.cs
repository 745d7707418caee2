using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using System.Collections.Generic;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Class SynPhaseWindFrmUnit.
    /// </summary>
    public class SynPhaseWindFrmUnit
    {
        /// <summary>
        /// Gets or sets the temporary list.
        /// </summary>
        /// <value>The temporary list.</value>
        public static List<object> TempList { get;  set; }

        /// <summary>
        /// Initializations this instance.
        /// </summary>
        public void initialization()
        {
            // Replaces the static list, so every instance shares the new empty list and any
            // earlier contents are dropped.
            TempList = new List<object>();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SynPhaseWindFrmUnit"/> class.
        /// </summary>
        ~ SynPhaseWindFrmUnit()
        {
            // TempList is static, so when any instance is collected, the list is cleared for all
            // instances, including live ones.
            TempList = null;
        }
    }
}
