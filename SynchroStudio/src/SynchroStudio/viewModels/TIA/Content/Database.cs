using SynchroStudio.Common;
using SynchroStudio.viewModels.TIA.DataModels;
using Synchro.TripGenerationData.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;
using System.Text.RegularExpressions;
using SynTIAXmlUnit;

namespace SynchroStudio.viewModels.TIA.Content
{
    public static class Database
    {
        /// <summary>
        /// This is a list of object that store Development IDs and their matching alternatives
        /// 
        /// According to SynTIAunit.cs, each development has a unique id value that will never change, which is what we will be using here.
        /// </summary>
        private static List<ITERecord> ITERecords { get; set; } = new List<ITERecord>();

        /// <summary>
        /// This is a list of objects that store each trip generation environment and its time periods
        /// </summary>
        public static Dictionary<string, TimePeriod> LandUseTimePeriods = new Dictionary<string, TimePeriod>();

        /// <summary>
        /// Holds every Method enum value. GetMethods hands out this same shared instance.
        /// </summary>
        public static ObservableCollection<Method> Methods = new ObservableCollection<Method>(
            ((Method[])Enum.GetValues(typeof(Method))).ToList()
        );

        /// <summary>
        /// This property stores the current development ID at all times.
        /// 
        /// According to SynTIAunit.cs, each development has a unique id value that will never change, which is what we will be using here.
        /// </summary>
        private static long? CurrentDevelopmentId = null;

        /// <summary>
        /// This property stores the alternatives of the current development (based on the CurrentDevelopmentID) at all times.
        /// </summary>
        private static ObservableCollection<Alternative> CurrentAlternatives { get; set; }

        /// <summary>
        /// Add the given time period to the global list of developed time periods if it is not already present.
        /// </summary>
        public static void AddTimePeriod(TimePeriod timePeriod)
        {
            // Periods are keyed by PeriodId. A duplicate id is ignored, so the first one added is
            // kept.
            if (!LandUseTimePeriods.Keys.Contains(timePeriod.PeriodId))
            {
                LandUseTimePeriods.Add(timePeriod.PeriodId, timePeriod);
            }
        }

        public static void AddTimePeriod(List<TimePeriod> timePeriods)
        {
            foreach (TimePeriod timePeriod in timePeriods)
            {
                AddTimePeriod(timePeriod);
            }
        }

        /// <summary>
        /// This method sets the current development ID.  If the ITE Record where `DevelopmentId = developmentId`
        /// doesn't exist, it will be added to the end of the list.
        /// </summary>
        /// <param name="developmentId">The new ID value to insert</param>
        public static void SetCurrentDevelopmentId(long developmentId)
        {
            CurrentDevelopmentId = developmentId;
            ITERecord iteRecord = ITERecords.FirstOrDefault(x => x.DevelopmentId == developmentId);
            if (iteRecord == null)
            {
                iteRecord = new ITERecord
                {
                    DevelopmentId = developmentId
                };
                ITERecords.Add(iteRecord);
            }
            // CurrentAlternatives is the record's own collection, not a copy. Every Add or Delete
            // below therefore changes the record that SaveDataAsXML writes.
            CurrentAlternatives = iteRecord.Alternatives;
        }

        public static void RemoveDataForDevelopment(long developmentId)
        {
            ITERecords.RemoveAll(x => x.DevelopmentId == developmentId);
        }

        public static ObservableCollection<Method> GetMethods()
        {
            return Methods;
        }

        /// <summary>
        /// This method will add an alternative to the ObservableCollection that is at `*ITERECORDS*.Where( ID == CurrentDevelopmentID ).Alternatives`
        /// 
        /// If no alternatives exist, this method will add an alternative and a phase to it. 
        /// </summary>
        /// <param name="alternative">An Alternative object that will be added to the list</param>
        public static void AddAlternative(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            CurrentAlternatives.Add(alternative);
            if (alternative.Phases.Count == 0)
            {
                AddPhase(alternative, new Phase("Phase1"));
            }
        }

        public static ObservableCollection<Alternative> GetAlternatives()
        {
            ThrowIfNoDevelopmentSet();
            // Reading has a side effect. An empty development gets "Alternative1" with "Phase1",
            // so this never returns an empty collection.
            if (CurrentAlternatives.Count == 0)
            {
                AddAlternative(new Alternative("Alternative1"));
            }
            return CurrentAlternatives;
        }

        public static void AddPhase(Alternative alternative, Phase phase)
        {
            ThrowIfNoDevelopmentSet();
            // The match is by AlternativeId, not by reference. If no alternative has that id, the
            // phase is dropped silently.
            Alternative remote = CurrentAlternatives.FirstOrDefault(r => r.AlternativeId == alternative.AlternativeId);
            remote?.Phases.Add(phase);
        }

        public static ObservableCollection<Phase> GetPhases(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            return CurrentAlternatives.FirstOrDefault(r => r.AlternativeId == alternative.AlternativeId)?.Phases;
        }

        public static void AddLandUse(Phase phase, DevelopmentModel landUse)
        {
            ThrowIfNoDevelopmentSet();
            // This takes the first alternative that owns a phase with this PhaseId, then that
            // phase. The result is null if no phase matches, and the land use is then not added.
            Phase remote = CurrentAlternatives.FirstOrDefault(r => r.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId) != null)
                                              ?.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId);
            remote?.LandUses.Add(landUse);
        }

        public static ObservableCollection<DevelopmentModel> GetLandUses(Phase phase)
        {
            ThrowIfNoDevelopmentSet();
            return CurrentAlternatives.FirstOrDefault(r => r.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId) != null)
                                      ?.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId)?.LandUses;
        }

        public static IEnumerable<DevelopmentModel> GetLandUsesForAllPhases(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            var remote = CurrentAlternatives.FirstOrDefault(r => r.AlternativeId == alternative.AlternativeId);
            // This returns null when no current alternative has the given id.
            return remote?.Phases.SelectMany(x => x.LandUses);
        }

        public static IEnumerable<DevelopmentModel> GetAllLandUses()
        {
            ThrowIfNoDevelopmentSet();
            return CurrentAlternatives.SelectMany(x => GetLandUsesForAllPhases(x));
        }

        public static ObservableCollection<LandUsePassBy> GetPassBy(DevelopmentModel landUse)
        {
            return landUse.PassByRates;
        }

        public static void AddPassBy(DevelopmentModel landUse, LandUsePassBy passBy)
        {
            // A new pass-by rate is inserted at index 0, so the newest entry is listed first.
            landUse.PassByRates.Insert(0, passBy);
        }

        /// <summary>
        /// This method removes the specified alternative from the CurrentAlternatives.
        /// </summary>
        /// <param name="alternative">The alternative to remove</param>
        public static void DeleteAlternative(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            CurrentAlternatives.Remove(alternative);
        }

        public static void DeletePhase(Phase phase)
        {
            ThrowIfNoDevelopmentSet();
            foreach (var alternative in CurrentAlternatives)
            {
                // Only the first alternative that held the phase loses it.
                if (alternative.Phases.Remove(phase))
                {
                    break;
                }
            }
        }

        public static void DeleteLandUse(DevelopmentModel landUse)
        {
            ThrowIfNoDevelopmentSet();
            foreach (var alternative in CurrentAlternatives)
            {
                foreach (var phase in alternative.Phases)
                {
                    // Only the first occurrence is removed; the search stops there.
                    if (phase.LandUses.Remove(landUse))
                    {
                        return;
                    }
                }
            }
        }

        public static void DeleteLandUse(List<DevelopmentModel> landUses)
        {
            foreach (var landUse in landUses)
            {
                DeleteLandUse(landUse);
            }
        }

        public static void DeletePassBy(LandUsePassBy passBy)
        {
            // This relies on passBy.Parent being the land use whose list holds it. No development
            // check is done.
            passBy.Parent.PassByRates.Remove(passBy);
        }

        public static void SaveDataAsXML(XmlNode xmlNode)
        {
            //There's no need to save the CurrentDevelopmentId here, it's saved by SynTIAUnit automatically.
            XMLHelper.SaveDataToXMLNode(ITERecords, xmlNode);


        }

        public static void LoadDataFromXML(XmlNode xmlNode)
        {
            //This will load your data structure as the type from the given XmlNode
            if (XMLHelper.LoadDataFromXMLNode(out List<ITERecord> ITERecords, xmlNode))
            {
                Database.ITERecords = ITERecords;
                #region For PlanSetID error after SaveAs
                foreach (var ITERecord in Database.ITERecords)
                {
                    // Each loaded record's DevelopmentId is replaced by the result of FindNewID
                    // against DevList, so the stored ids match the developments currently in
                    // SynTIAXmlUnitUnit. This must run after the records are assigned, or the
                    // remapping would be lost.
                    ITERecord.DevelopmentId = SynTIAXmlUnitUnit.FindNewID(ITERecord.DevelopmentId, SynTIAXmlUnitUnit.DevList);
                }
                #endregion

            }
            else
            {
                ClearITERecords();
                // CurrentAlternatives is null until a development has been set, hence the null
                // check. It is a separate reference from the record list, so clearing ITERecords
                // does not empty it.
                CurrentAlternatives?.Clear();
            }
        }

        public static void ClearITERecords()
        {
            ITERecords.Clear();
        }
        /// <summary>
        /// This method throws an exception if the current development is not set.  This should
        /// be called at the beginning of every public-facing method in this class to verify
        /// that the current development is set.
        /// </summary>
        private static void ThrowIfNoDevelopmentSet()
        {
            // CurrentDevelopmentId is set only by SetCurrentDevelopmentId and is never reset to
            // null here.
            if (CurrentDevelopmentId == null)
            {
                throw new System.InvalidOperationException("A Development ID must be set before performing the operation");
            }
        }

        /// <summary>
        /// For "T = 2.5(X) + 10", group 1 holds the whole text after the colon, group 2 is "2.5"
        /// and group 3 is "+ 10".
        /// </summary>
        private static Regex _equationRegex = new Regex(@".*:\W*([^\d+-]*([^A-Z(]*)[^\d+-]*(.*))");

        /// <summary>
        /// Reads the HTML source from a given source and extracts the information needed and saves it to a given RateModel
        /// </summary>
        public static RateModel ReadHtmlSourceFromLandUseChart(string source)
        {
            var rModel = new RateModel();
            var htmlDoc = new HtmlDocument();

            try
            {
                if (source != null)
                {
                    htmlDoc.LoadHtml(source);

                    rModel.AverageRate = htmlDoc.GetElementbyId("txtAvgRateValue").InnerText;

                    rModel.RangeOfRates = htmlDoc.GetElementbyId("txtRangeOfRateValue").InnerText;
                    // For "0.5 - 3.2" this gives minimum "0.5" and maximum "3.2". Without a '-',
                    // index 1 throws, and the catch leaves the later fields unset.
                    var arrRange = rModel.RangeOfRates.Split('-');
                    rModel.MinimumRate = arrRange[0].Trim();
                    rModel.MaximumRate = arrRange[1].Trim();

                    rModel.StandardDeviation = htmlDoc.GetElementbyId("txtStdDeviationValue").InnerText;

                    rModel.AverageNumber = htmlDoc.GetElementbyId("txtAvgNumberValue").InnerText;

                    rModel.AverageNumberLabel = htmlDoc.GetElementbyId("txtAvgNumberKey").InnerText;

                    rModel.NumberOfStudies = htmlDoc.GetElementbyId("txtNumberOfStudiesValue").InnerText;

                    // GetElementbyId and SelectSingleNode give null when the element is missing.
                    // The resulting exception is caught below, so rModel keeps only the fields set
                    // before it.
                    var sampleNodes = htmlDoc.DocumentNode.SelectSingleNode("//svg[@class='legends']/svg/g").ChildNodes;

                    // The equation is read from the second-to-last legend node and R² from the
                    // last, so at least two nodes are needed.
                    if(sampleNodes != null && sampleNodes.Any() && sampleNodes.Count > 1)
                    {
                        // Get the equation from the second last node
                        var equation = sampleNodes[sampleNodes.Count - 2].InnerText;

                        var match = _equationRegex.Match(equation);
                        if(match.Success && match.Groups.Count > 3)
                        {
                            equation = match.Groups[1].Value;
                            rModel.Coefficient = match.Groups[2].Value.Replace(" ", "");
                            rModel.YIntercept = match.Groups[3].Value.Replace(" ", "");
                        }

                        rModel.Equation = equation;


                        // Get the r2 value from the last node
                        var r2 = sampleNodes[sampleNodes.Count - 1].InnerText;

                        // IndexOf returns -1 when there is no '='. That makes index 0, and the
                        // text is then kept whole. "R2 = 0.85" becomes "0.85".
                        var index = r2.IndexOf('=') + 1;
                        if(index > 0)
                        {
                            r2 = r2.Remove(0, index).Trim();
                        }

                        rModel.R2 = r2;
                    }
                }
            }
            catch (Exception)
            {

            }

            return rModel;
        }
    }
}
