// The TIA window's "Manage Developments" panel (ManageDevelopmentsControl): the TIA's developments (TIADev),
// the current one selected.
using System.Windows.Controls;
using Microsoft.Data.Sqlite;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// A user control whose whole content is one list box of developments. Each item is a pair of
    /// development id (Key) and name (Value), so the list shows the name and its SelectedValue is
    /// the id.
    /// </summary>
    public class SynTIADevelopmentFrm : UserControl
    {
        private readonly ListBox lstDevelopments = new ListBox { DisplayMemberPath = "Value", SelectedValuePath = "Key" };

        public SynTIADevelopmentFrm()
        {
            Content = lstDevelopments;
        }

        /// <summary>
        /// Rebuilds the list from the TIADev rows of the given TIA, in DevID order, and then
        /// selects devId. A development with a null name is listed with an empty string.
        /// </summary>
        public void InitializeTIAData(long tiaId, int devId)
        {
            // Cleared first, so that calling this again replaces the items instead of adding them
            // a second time.
            lstDevelopments.Items.Clear();
            using (var qryDevList = new SqliteCommand("SELECT DevID, Name FROM TIADev WHERE TIA_ID = @TIA_ID ORDER BY DevID",
                SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite))
            {
                qryDevList.Parameters.AddWithValue("@TIA_ID", tiaId);
                using (var reader = qryDevList.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lstDevelopments.Items.Add(new System.Collections.Generic.KeyValuePair<int, string>(
                            reader.GetInt32(0), reader.IsDBNull(1) ? string.Empty : reader.GetString(1)));
                    }
                }
            }
            // Set only after the items are in. The list box matches the value against the items'
            // Key, so devId selects something only if it is one of the ids just read.
            lstDevelopments.SelectedValue = devId;
        }
    }
}
