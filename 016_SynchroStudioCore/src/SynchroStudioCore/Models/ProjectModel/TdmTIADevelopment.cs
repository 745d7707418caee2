using System;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    /// <summary>
    /// The developments (TIADev table) of the TIA data module (TdmTIA.DatabaseTIADev). Declared nowhere in the
    /// source: written from its callers (SynTIAXmlModel saves the developments it reads, TdmTIA disposes of it).
    /// </summary>
    public class TdmTIADevelopment : IDisposable
    {
        private readonly SynchroProjectModel _synchroProjectModel;
        public SqliteCommand qryInsertDev;

        public TdmTIADevelopment(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
            qryInsertDev = new SqliteCommand("INSERT INTO TIADev (TIA_ID, Name, [Desc], Owner, Designer, Engineer, Builder, Analyst, ODate, ADate, P1_X, P1_Y, P2_X, P2_Y, Include, RouteTime, TGFileName, TIAData_PassBy) " +
                "VALUES (@TIA_ID, @Name, @Desc, @Owner, @Designer, @Engineer, @Builder, @Analyst, @ODate, @ADate, @P1_X, @P1_Y, @P2_X, @P2_Y, @Include, @RouteTime, @TGFileName, @PassBy); SELECT last_insert_rowid();",
                synchroProjectModel.DatabaseMain.conSqlite);
        }

        /// <summary>Saves a development and returns its new DevID (0, with the reason in aResult, when it fails).</summary>
        public int SaveDev(TDevelopment aDev, ref string aResult)
        {
            try
            {
                qryInsertDev.Parameters.Clear();
                qryInsertDev.Parameters.AddWithValue("@TIA_ID", aDev.TIA_ID);
                qryInsertDev.Parameters.AddWithValue("@Name", (object)aDev.Name ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Desc", (object)aDev.Desc ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Owner", (object)aDev.Owner ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Designer", (object)aDev.Designer ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Engineer", (object)aDev.Engineer ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Builder", (object)aDev.Builder ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@Analyst", (object)aDev.Analyst ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@ODate", aDev.ODate);
                qryInsertDev.Parameters.AddWithValue("@ADate", aDev.ADate);
                qryInsertDev.Parameters.AddWithValue("@P1_X", aDev.P1.x);
                qryInsertDev.Parameters.AddWithValue("@P1_Y", aDev.P1.y);
                qryInsertDev.Parameters.AddWithValue("@P2_X", aDev.P2.x);
                qryInsertDev.Parameters.AddWithValue("@P2_Y", aDev.P2.y);
                qryInsertDev.Parameters.AddWithValue("@Include", aDev.Include);
                qryInsertDev.Parameters.AddWithValue("@RouteTime", aDev.RouteTime);
                qryInsertDev.Parameters.AddWithValue("@TGFileName", (object)aDev.TGFileName ?? DBNull.Value);
                qryInsertDev.Parameters.AddWithValue("@PassBy", aDev.PassBy);
                aResult = string.Empty;
                return Convert.ToInt32(qryInsertDev.ExecuteScalar());
            }
            catch (Exception ex)
            {
                aResult = ex.Message;
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIADevelopment) + ".SaveDev", TExceptionLevel.elCritical, "Main");
                return 0;
            }
        }

        public void Dispose()
        {
            qryInsertDev?.Dispose();
            qryInsertDev = null;
        }
    }
}
