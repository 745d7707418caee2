using HtmlAgilityPack;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using SynchroStudioCore.Synchro.Models;
using Synchro.TripGenerationData.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace SynchroStudioCore.Synchro.Content
{
    /// <summary>
    /// Holds one ITERecord per development (alternatives, then phases, then land uses, then pass-by
    /// rates) and the land-use time periods shared by all. Most members act on the development
    /// chosen by SetCurrentDevelopmentId and throw InvalidOperationException before one is set.
    /// </summary>
    public class TIAITEDatabase
    {

        private List<ITERecord> ITERecords { get; set; } = new List<ITERecord>();
        /// <summary>
        /// Keyed by PeriodId; the first period added for an id is kept.
        /// </summary>
        public Dictionary<string, TimePeriod> LandUseTimePeriods = new Dictionary<string, TimePeriod>();
        private long? CurrentDevelopmentId { get; set; }
        private ObservableCollection<Alternative> CurrentAlternatives { get; set; }

        #region Static Members

        /// <summary>
        /// The greedy .* anchors on the last colon. Group 1 is the equation after it, group 2 the
        /// coefficient and group 3 the y-intercept part, as ReadHtmlSourceFromLandUseChart stores
        /// them.
        /// </summary>
        private static Regex _equationRegex = new Regex(@".*:\W*([^\d+-]*([^A-Z(]*)[^\d+-]*(.*))");
        /// <summary>
        /// One collection is shared by every instance, holding the Method values in declaration
        /// order.
        /// </summary>
        public static ObservableCollection<SynchroStudioCore.Common.SupportClasses.Method> Methods = new ObservableCollection<
                Common.SupportClasses.Method>(Enum.GetValues(typeof(Common.SupportClasses.Method)).Cast<Common.SupportClasses.Method>().ToList());

        #endregion

        #region LandUse Time Period Methods
        /// <summary>
        /// Adds a LandUse <see cref="TimePeriod"/> to the <see cref="TIAITEDatabase"/>
        /// </summary>
        /// <param name="timePeriod"></param>
        public void AddTimePeriod(TimePeriod timePeriod)
        {
           // A duplicate PeriodId is ignored and the stored period is left as it was.
           if(!LandUseTimePeriods.Keys.Contains(timePeriod.PeriodId))
            {
                LandUseTimePeriods.Add(timePeriod.PeriodId, timePeriod);
            }
        }
        /// <summary>
        /// Adds LandUse <see cref="TimePeriod"/>s to the <see cref="TIAITEDatabase"/> from a list
        /// </summary>
        /// <param name="timePeriods"></param>
        public void AddTimePeriod(List<TimePeriod> timePeriods)
        {
            foreach (var timePeriod in timePeriods)
            {
                AddTimePeriod(timePeriod);
            }
        }
        #endregion

        #region Data Methods
        /// <summary>
        /// Sets the "Current" properties. Call this when materializing a new tab. Then all the following calls know which development they reference.
        /// </summary>
        public void SetCurrentDevelopmentId(long developmentId)
        {
            CurrentDevelopmentId = developmentId;
            // A record is created on first use. If loaded data holds two records with one id, the
            // first is used.
            var ITERecord = ITERecords.FirstOrDefault(x => x.DevelopmentId == developmentId);
            if (ITERecord == null)
            {
                ITERecord = new ITERecord() { DevelopmentId = developmentId };
                ITERecords.Add(ITERecord);
            }

            // Taken once; another development needs another call.
            CurrentAlternatives = ITERecord.Alternatives;
            
        }

        /// <summary>
        /// Updates selections
        /// </summary>
        /// <param name="selectedAlternative"></param>
        /// <param name="selectedPhase"></param>
        /// <param name="selectedTimePeriod"></param>

        public void SaveSelectionsForCurrentDevelopment(Alternative selectedAlternative, Phase selectedPhase, TimePeriod selectedTimePeriod)
        {
            // With no development set no record matches, and nothing is saved.
            var iteRecord = ITERecords.FirstOrDefault(x => x.DevelopmentId == CurrentDevelopmentId);
            if (iteRecord != null)
            {

                // Replaces the earlier selections as a whole; a null selection stores a null id.
                iteRecord.ITESelections = new SelectedConfigurationModel()
                {
                    SelectedAlternativeId = selectedAlternative?.AlternativeId,
                    SelectedPhaseId = selectedPhase?.PhaseId,
                    SelectedTimePeriodId = selectedTimePeriod?.PeriodId
                };


            }
        }
        /// <summary>
        /// Returns the selections for the current development, as setting using <see cref="SetCurrentDevelopmentId(long)"/>
        /// </summary>
        /// <returns></returns>
        public SelectedConfigurationModel GetSelectionsForCurrentDevelopment()
        {
            var iteRecord = ITERecords.FirstOrDefault(x => x.DevelopmentId == CurrentDevelopmentId);
            if (iteRecord != null)
            {
                return iteRecord.ITESelections;
            }

            // With no record for the current development (or none set), this is the type's
            // default.
            return default;
        }

        /// <summary>
        /// Deletes a record from the database
        /// </summary>
        public void RemoveDataForDevelopment(long developmentId)
        {
            // FindIndex gives -1 for an unknown id, which does nothing; only the first match is
            // removed.
            int index = ITERecords.FindIndex(x => x.DevelopmentId == developmentId);

            //if development data exists
            if (index != -1)
            {
                ITERecords.RemoveAt(index);
            }
        }
        /// <summary>
        /// Returns a collection of possible calculation Methods, Discount(NCHRP) or Fitted Curve
        /// </summary>
        public ObservableCollection<Common.SupportClasses.Method> GetMethods()
        {
            // This is the shared static collection, so a change to it shows in every instance.
            return Methods;
        }
        /// <summary>
        /// Adds an Alternative and adds a default phase if the Alternative has no phases.
        /// Assumes a development ID is set.
        /// </summary>
        public void AddAlternative(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            // The alternative must be added before AddPhase, which only finds it by id in
            // CurrentAlternatives.
            CurrentAlternatives.Add(alternative);

            if (alternative.Phases.Count == 0)
                AddPhase(alternative, new Phase($"Phase1"));
        }
        /// <summary>
        /// Returns all <see cref="Alternative"/>s for a development.
        /// Assumes a development ID is set.
        /// </summary>
        public ObservableCollection<Alternative> GetAlternatives()
        {
            ThrowIfNoDevelopmentSet();
            // An empty development gets "Alternative1" (with "Phase1") on first read, so callers
            // never get an empty list.
            if (CurrentAlternatives.Count == 0)
                AddAlternative(new Alternative($"Alternative1"));

            return CurrentAlternatives;
        }
        /// <summary>
        /// Adds a <see cref="Phase"/> to a specific <see cref="Alternative"/>
        /// </summary>
        public void AddPhase(Alternative alternative, Phase phase)
        {
            ThrowIfNoDevelopmentSet();
            // Matched by AlternativeId, not by reference; an alternative outside the current
            // development is ignored.
            Alternative existingAlternative = CurrentAlternatives.FirstOrDefault(r=>r.AlternativeId == alternative.AlternativeId);
            if (existingAlternative != null)
                existingAlternative.Phases.Add(phase);
        }
        /// <summary>
        /// Returns the phases for a specific <see cref="Alternative"/>
        /// </summary>
        public ObservableCollection<Phase> GetPhases(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            // Null when the alternative is not in the current development.
            return CurrentAlternatives.FirstOrDefault(r => r.AlternativeId == alternative.AlternativeId)?.Phases;
        }
        /// <summary>
        /// Adds a Land Use to a <see cref="Phase"/>
        /// </summary>
        public void AddLandUse(Phase phase, DevelopmentModel landUse)
        {
            ThrowIfNoDevelopmentSet();
            // The phase id is searched across all alternatives of the current development, and the
            // first match wins; null when absent.
            Phase existingPhase = CurrentAlternatives.FirstOrDefault(r => r.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId) != null)?.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId);

            if (existingPhase != null)
                existingPhase.LandUses.Add(landUse);
        }
        /// <summary>
        /// Returns the Land Uses for a specific <see cref="Phase"/>
        /// </summary>
        public ObservableCollection<DevelopmentModel> GetLandUses(Phase phase)
        {
            ThrowIfNoDevelopmentSet();
            var existing_phase = CurrentAlternatives.FirstOrDefault(r => r.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId) != null)?.Phases.FirstOrDefault(s => s.PhaseId == phase.PhaseId);

            return existing_phase?.LandUses;
        }
        /// <summary>
        /// Returns all the <see cref="LandUse"/>s for an <see cref="Alternative"/>
        /// </summary>
        public IEnumerable<DevelopmentModel> GetLandUsesForAllPhases(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            Alternative existingAlternative = CurrentAlternatives.FirstOrDefault(r => r.AlternativeId == alternative.AlternativeId);
            if (existingAlternative == null) return null;

            // Lazy: the phases' land-use collections are read when the result is enumerated, not
            // when it is returned.
            return existingAlternative.Phases.Select(x => x.LandUses.AsEnumerable()).Aggregate(Enumerable.Empty<DevelopmentModel>(), (x, y) => x.Concat(y));
        }
        /// <summary>
        /// Returns all the <see cref="LandUse"/> s for the current development
        /// </summary>
        public IEnumerable<DevelopmentModel> GetAllLandUses()
        {
            ThrowIfNoDevelopmentSet();
            // Each alternative is looked up by its own id, so it is always found and the null
            // return does not arise here.
            return CurrentAlternatives.Select(x => GetLandUsesForAllPhases(x)).Aggregate(Enumerable.Empty<DevelopmentModel>(), (x, y) => x.Concat(y));
        }
        /// <summary>
        /// Retrieves Pass By Collection
        /// </summary>
        public ObservableCollection<LandUsePassBy> GetPassBy(DevelopmentModel landUse)
        {
            // No development check is made: this works on any land use passed in.
            return landUse.PassByRates;
        }
        /// <summary>
        /// Adds a PassBy to a specific land use
        /// </summary>
        public void AddPassBy(DevelopmentModel landUse, LandUsePassBy passBy)
        {
            // Inserted at index 0, so the newest pass-by comes first.
            landUse.PassByRates.Insert(0, passBy);
        }
        /// <summary>
        /// Deletes a specific <see cref="Alternative"/>. Assumes <see cref="SetCurrentDevelopmentId(long)"/> has been called.
        /// </summary>
        public void DeleteAlternative(Alternative alternative)
        {
            ThrowIfNoDevelopmentSet();
            // Does nothing if the alternative is not in the current development.
            CurrentAlternatives.Remove(alternative);
        }
        /// <summary>
        /// Deletes a specific <see cref="Phase"/>. Assumes <see cref="SetCurrentDevelopmentId(long)"/> has been called.
        /// </summary>
        public void DeletePhase(Phase phase)
        {
            ThrowIfNoDevelopmentSet();
            foreach (var cDev in CurrentAlternatives)
            {
                // Stops at the first alternative that held the phase.
                if (cDev.Phases.Remove(phase))
                    break;
            }
        }
        /// <summary>
        /// Removes the passed <see cref="LandUse"/> from it`s <see cref="Phase"/> list. Assumes <see cref="SetCurrentDevelopmentId(long)"/> has been called.
        /// </summary>
        public void DeleteLandUse(DevelopmentModel landUse)
        {
            ThrowIfNoDevelopmentSet();
            foreach (var cDev in CurrentAlternatives)
            {
                foreach (var phase in cDev.Phases)
                {
                    // Only the first occurrence found is removed.
                    if (phase.LandUses.Remove(landUse))
                        return;
                }

            }        
        }
        /// <summary>
        /// Each item goes through the single overload, so the development check runs per item; an
        /// empty list does nothing.
        /// </summary>
        public void DeleteLandUse(List<DevelopmentModel> landUses)
        {
            foreach (var landUse in landUses)
            {
                DeleteLandUse(landUse);
            }
        }
        /// <summary>
        /// Removes the passed <see cref="LandUsePassBy"/> from it`s <see cref="Phase"/> list. Assumes <see cref="SetCurrentDevelopmentId(long)"/> has been called.
        /// </summary>
        public void DeletePassBy(LandUsePassBy passBy)
        {
            // Relies on Parent being the land use that holds this pass-by.
            passBy.Parent.PassByRates.Remove(passBy);
        }
        #endregion

        #region Data Serialization Methods

        /// <summary>
        /// Write the json string of the database into the XML file under the legacy <see cref="TIAXmlModel"/> element
        /// </summary>
        public void SaveDataAsXML(XmlNode xmlNode)
        {
            // Only the records are written; LandUseTimePeriods are rebuilt on load from the land
            // uses' own periods.
            XMLHelper.SaveDataToXMLNode(ITERecords, xmlNode);
        }

        /// <summary>
        /// Loads a legacy <see cref="TIAXmlModel"/> into a <see cref="TIAITEDatabase"/>
        /// </summary>
        public void LoadDataFromXML(XmlNode xmlNode, Dictionary<string,long> devList)
        {
            if (XMLHelper.LoadDataFromXMLNode<List<ITERecord>>(out List<ITERecord> records, xmlNode))
            {
                // The current development is not selected again here, so SetCurrentDevelopmentId
                // must follow a load.
                ITERecords = records;
                foreach (ITERecord record in ITERecords)
                {
                    foreach (var alt in record.Alternatives)
                    {
                        foreach (var phase in alt.Phases)
                        {
                            foreach (var lu in phase.LandUses)
                            {
                                // The periods already held stay, and duplicates from other land
                                // uses are skipped.
                                AddTimePeriod(lu.TimePeriods);
                            }
                        }
                    }
                    //assign the new ids for the development records
                    record.DevelopmentId = SynTIAXmlModel.FindNewID(record.DevelopmentId.ToString(), devList);
                }
            }
            else
            {
                // On a failed load the records empty and the current alternatives clear;
                // CurrentAlternatives is null before any development was set. The time periods are
                // kept.
                ClearITERecords();
                CurrentAlternatives?.Clear();
            }

        }

        public void ClearITERecords()
        {
            ITERecords.Clear();
        }

        #endregion

        #region Error Handling Methods
        /// <summary>
        /// Throws an error if <see cref="CurrentDevelopmentId"/> is not set
        /// </summary>
        private void ThrowIfNoDevelopmentSet()
        {
            if (!CurrentDevelopmentId.HasValue)
                throw new InvalidOperationException("A Development ID must be set before performing the operation");
        }
        #endregion

        #region Data Loading Methods
        /// <summary>
        /// Parses the html source of the ITE chart, loading the regression values used in fitted curve calculations
        /// </summary>
        /// <param name="source">the fitted curve`s associated html source</param>
        public RateModel ReadHtmlSourceFromLandUseChart(string source)
        {
            RateModel rateModel = new RateModel();
            var fitted_curve_source = new HtmlAgilityPack.HtmlDocument();

            // A null source returns an empty RateModel.
            if (source != null)
            {
                fitted_curve_source.LoadHtml(source);
                // The page must contain each of these element ids.
                rateModel.AverageRate = fitted_curve_source.GetElementbyId("txtAvgRateValue").InnerText;
                rateModel.RangeOfRates = fitted_curve_source.GetElementbyId("txtRangeOfRateValue").InnerText;
                // Expects "min - max". For example, "0.50 - 2.10" gives MinimumRate "0.50" and
                // MaximumRate "2.10".
                string[] rangeParts = rateModel.RangeOfRates.Split('-');
                rateModel.MinimumRate = rangeParts[0].Trim();
                rateModel.MaximumRate = rangeParts[1].Trim();
                rateModel.StandardDeviation = fitted_curve_source.GetElementbyId("txtStdDeviationValue").InnerText;
                rateModel.AverageNumber = fitted_curve_source.GetElementbyId("txtAvgNumberValue").InnerText;
                rateModel.AverageNumberLabel = fitted_curve_source.GetElementbyId("txtAvgNumberKey").InnerText;
                rateModel.NumberOfStudies = fitted_curve_source.GetElementbyId("txtNumberOfStudiesValue").InnerText;

                // In the legend group the last child is the R² line and the one before it is the
                // equation.
                HtmlNodeCollection legendText = fitted_curve_source.DocumentNode.SelectSingleNode("//svg[@class='legends']/svg/g")?.ChildNodes;

                if (legendText != null)
                {
                    if (legendText.Any() && legendText.Count > 1)
                    {
                        // If the regex does not match, the whole text is kept as the equation and
                        // the coefficient and intercept stay unset.
                        string xEquation = legendText[legendText.Count - 2].InnerText;
                        Match match = _equationRegex.Match(xEquation);
                        if (match.Success && match.Groups.Count > 3)
                        {
                            xEquation = match.Groups[1].Value;
                            rateModel.Coefficient = match.Groups[2].Value.Replace(" ", "");
                            rateModel.YIntercept = match.Groups[3].Value.Replace(" ", "");
                        }

                        rateModel.Equation = xEquation;

                        string r2 = legendText[legendText.Count - 1].InnerText;
                        // Keeps the text after the first '=': "R² = 0.85" gives "0.85". With no
                        // '=', IndexOf gives -1 + 1 = 0 and the text is kept whole.
                        int eqChar = r2.IndexOf('=') + 1;
                        if (eqChar > 0)
                            r2 = r2.Remove(0, eqChar).Trim();

                        rateModel.R2 = r2;
                    }
                }
            }

            return rateModel;
        }

        #endregion
    }
}
