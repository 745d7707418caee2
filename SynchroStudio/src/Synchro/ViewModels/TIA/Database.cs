/*
 * Forwards every trip-generation call to the TIAITEDatabase owned by the current session's project
 * model, adding no logic of its own. It keeps no state; each member reaches the records through
 * Records. The signatures give the records a hierarchy: alternatives hold phases, and phases hold
 * land uses, so a parent must exist before a child is added under it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Synchro.TripGenerationData.Models;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Content;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;

namespace SynchroStudio.viewModels.TIA.Content
{
    /// <summary>
    /// The trip-generation view models' `Database` (TripGenerationViewModel, TripGenerationOverlayViewModel,
    /// AddLandUseViewModel): the session's ITE records, SynchroStudioCore's TIAITEDatabase of SynchroDesktopSession.ProjectModel,
    /// which the project file saves and loads (SynTIAXmlModel). The static copy of these records in
    /// SynchroStudio/viewModels/TIA/Content/Database.cs (on the old SynTIAXmlUnit) is the older version.
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// Re-evaluated on every access rather than cached, so once
        /// SynchroDesktopSession.ProjectModel is replaced, later calls act on the new project's
        /// records instead of the old ones.
        /// </summary>
        private static TIAITEDatabase Records => SynchroDesktopSession.ProjectModel.TIAITEDatabase;

        public static Dictionary<string, TimePeriod> LandUseTimePeriods => Records.LandUseTimePeriods;

        public static void AddTimePeriod(List<TimePeriod> timePeriods) => Records.AddTimePeriod(timePeriods);

        public static void SetCurrentDevelopmentId(long developmentId) => Records.SetCurrentDevelopmentId(developmentId);

        public static ObservableCollection<Method> GetMethods() => Records.GetMethods();

        public static ObservableCollection<Alternative> GetAlternatives() => Records.GetAlternatives();

        public static void AddPhase(Alternative alternative, Phase phase) => Records.AddPhase(alternative, phase);

        /// <summary>
        /// Phases are looked up per alternative, so the alternative passed here should be one
        /// obtained from GetAlternatives.
        /// </summary>
        public static ObservableCollection<Phase> GetPhases(Alternative alternative) => Records.GetPhases(alternative);

        public static void AddLandUse(Phase phase, DevelopmentModel landUse) => Records.AddLandUse(phase, landUse);

        public static ObservableCollection<DevelopmentModel> GetLandUses(Phase phase) => Records.GetLandUses(phase);

        /// <summary>
        /// Takes no phase, unlike GetLandUses, so callers can reach land uses without walking
        /// alternatives and phases themselves.
        /// </summary>
        public static IEnumerable<DevelopmentModel> GetAllLandUses() => Records.GetAllLandUses();

        public static void DeleteAlternative(Alternative alternative) => Records.DeleteAlternative(alternative);

        public static void DeletePhase(Phase phase) => Records.DeletePhase(phase);

        public static void DeleteLandUse(DevelopmentModel landUse) => Records.DeleteLandUse(landUse);

        public static RateModel ReadHtmlSourceFromLandUseChart(string source) => Records.ReadHtmlSourceFromLandUseChart(source);
    }
}
