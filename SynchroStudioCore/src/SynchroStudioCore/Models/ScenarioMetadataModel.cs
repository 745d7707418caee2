/*
 * Holds the descriptive fields of one scenario, plus its temporary-copy marker and active flag, as
 * a plain mutable holder that other code fills and reads. Each string property turns a null
 * assignment into an empty string, so readers never need to check for null. CopyTo moves only the
 * descriptive fields onto another instance.
 */
using System;

namespace SynchroStudioCore.Models
{
    /// <summary>
    /// A model that holds the information and states of a scenario as it appears on the Scenario Manager dialog / the Scenario Drop Down menu
    /// </summary>
    public class ScenarioMetadataModel
    {
        /// <summary>
        /// Each backing string starts empty, and its setter keeps it from ever becoming null.
        /// </summary>
        private string _name = string.Empty;
        private string _description = string.Empty;
        private string _alternative = string.Empty;
        private string _timingPlan = string.Empty;
        private string _analyst = string.Empty;

        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value == null ? string.Empty : value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// Date and time of day are kept in one value. Unlike the strings, it has no setter guard
        /// and stays DateTime.MinValue until set.
        /// </summary>
        public DateTime DataDateTime { get; set; }

        public string Alternative
        {
            get
            {
                return _alternative;
            }
            set
            {
                _alternative = value == null ? string.Empty : value;
            }
        }

        public string TimingPlan
        {
            get
            {
                return _timingPlan;
            }
            set
            {
                _timingPlan = value == null ? string.Empty : value;
            }
        }

        public string Analyst
        {
            get
            {
                return _analyst;
            }
            set
            {
                _analyst = value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// Null means the scenario is not marked as a temporary copy, and any value marks it as
        /// one.
        /// </summary>
        public Guid? TemporaryCopyOfScenario { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Copies this metadata to another ScenarioMetadataModel - Does not copy active status
        /// </summary>
        /// <param name="copyModel"></param>
        public void CopyTo(ScenarioMetadataModel copyModel)
        {
            // TemporaryCopyOfScenario is also left out, so the target keeps its own marker. The
            // target's setters apply the null-to-empty rule again, though the values here are
            // already non-null.
            copyModel.Name = Name;
            copyModel.Description = Description;
            copyModel.DataDateTime = DataDateTime;
            copyModel.Alternative = Alternative;
            copyModel.TimingPlan = TimingPlan;
            copyModel.Analyst = Analyst;
        }
    }
}
