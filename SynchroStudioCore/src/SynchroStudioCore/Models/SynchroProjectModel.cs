/*
 * Holds the state of one project session: the loaded project, service interfaces assigned through
 * public setters, report databases, per-edition HCM node data, and helpers that keep a reference
 * back to this session. The constructor only records the session id. InitSession must run before
 * the HCM data, approach model, TIA models, Random and ProjectParameters become non-null. Dispose
 * releases the project, the databases, the approach model, the TIA threads and the error log,
 * skipping any member that is still null.
 */
using System;

using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Content;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;


namespace SynchroStudioCore.Models
{
    public class SynchroProjectModel : IDisposable
    {
        private bool _disposedValue = false;

        /// <summary>
        /// Get-only, set once in the constructor, so it stays fixed for the life of the session.
        /// </summary>
        public Guid ProjectSessionId { get; }
        public TCProject CurrentProject { get; set; }
        public IBackObjectsManager BackObjectsManager { get; set; }
        public INetManager NetManager { get; set; }
        public ISimSettingsManager SimSettingsManager { get; set; }
        public IDefaultsProjectProvider DefaultsProjectProvider { get; set; }
        public INetworkManagerFactory NetManagerFactory { get; set; }
        public IUserSettings UserSettings { get; set; }

        public SynApproachsModel SynApproachsModel { get; set; }

        /// <summary>
        /// Shortcut to the active network. It returns null instead of throwing while no project is
        /// loaded.
        /// </summary>
        public TCNetwork CurrentNet
        {
            get
            {
                if (CurrentProject == null) return null;
                else return CurrentProject.ActiveNetwork;
            }
        }

        //Synchro 10 & Synchro 11 related  => includes reports scenarios*****************************
        public TdmMain DatabaseMain { get; set; }
        public TdmTIA DatabaseTIA { get; set; }

        public SynMOEModel DatabaseSynOpt { get; set; }
        public TdmTG DatabaseTG { get; set; }

        public bool IsSimTrafficLaunch { get; set; } = false;
        public int TransInCount { get; set; }


        //reports infrastructure******************
        public SynTIAIntegrityThreadModel TIAIntegrityThreadModel { get; set; }

        //read only class content for synchro
        public TIAITEDatabase TIAITEDatabase { get; set; }

        public DelphiRandom Random { get; set; }   //manage the random used for related texts to delphi.* Not a random but the old exe used this
        public ProjectParameters ProjectParameters { get; set; }

        public HCM7th_SignalNodeData HCM7thSignalNodeData { get; set; }
        public HCM6th_SignalNodeData HCM6thSignalNodeData { get; set; }
        public HCM2010_SignalNodeData HCM2010SignalNodeData { get; set; }

        public IAppValidationHandler ErrorLog { get; set; }
        public bool IsAnyReportValueOverridden { get; set; }



        public SynchroProjectModel(Guid projectSessionId)
        {
            ProjectSessionId = projectSessionId;
        }

        /// <summary>
        /// Creates the per-session helpers. SynApproachsModel and SynTIAIntegrityThreadModel are
        /// given this model, so they can reach the rest of the session state. Calling InitSession
        /// again replaces each of these objects with a new instance.
        /// </summary>
        public void InitSession()
        {
            HCM7thSignalNodeData = new HCM7th_SignalNodeData();
            HCM6thSignalNodeData = new HCM6th_SignalNodeData();
            HCM2010SignalNodeData = new HCM2010_SignalNodeData();

            SynApproachsModel = new SynApproachsModel(this);

            TIAIntegrityThreadModel = new SynTIAIntegrityThreadModel(this);
            TIAITEDatabase = new TIAITEDatabase();

            Random = new DelphiRandom();
            ProjectParameters = new ProjectParameters();
        }

        /// <summary>
        /// Dispose pattern: _disposedValue turns repeated calls into no-ops. With disposing false
        /// nothing is released and only the flag is set, because managed members must not be
        /// touched on that path. Members are released in a fixed order, starting with
        /// CurrentProject and ending with ErrorLog.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (CurrentProject != null) { CurrentProject.Dispose(); }

                    if(DatabaseSynOpt != null) { DatabaseSynOpt.Dispose(); }

                    if(DatabaseTIA != null) { DatabaseTIA.Dispose(); }

                    if(DatabaseTG != null) { DatabaseTG.Dispose(); }

                    if(DatabaseMain != null) { DatabaseMain.Dispose(); }

                    if(SynApproachsModel != null) { SynApproachsModel.Dispose(); }                    

                    // The TIA integrity model is not disposed. Only its threads are released,
                    // through FreeTIAThreads.
                    if (TIAIntegrityThreadModel != null) { TIAIntegrityThreadModel.FreeTIAThreads(); }                    

                    if (ErrorLog != null) { ErrorLog.Dispose(); }
                }

                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Tells the runtime that no finalization is needed once cleanup has run explicitly.
            GC.SuppressFinalize(this);
        }
    }
}
