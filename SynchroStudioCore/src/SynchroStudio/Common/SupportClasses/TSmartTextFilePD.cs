using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    ///   Base of the points data files (.pd: nodes, links, signals, SAP, arrows, bulbs, lanes, detectors, paths):
    ///   the UTDF table layout of TSmartTextFile over the points data fields (FieldListInfoPD, SIM_FieldEnumPD).
    /// </summary>
    public class TSmartTextFilePD : TSmartTextFile
    {
        public TSmartTextFilePD(TCNetwork a_net) : base(a_net)
        {
        }

        protected override TMasterFieldDefn[] FieldDefs() => TextDataUnitUnit.FieldListInfoPD;

        /// <summary>
        /// The cast turns each SIM_FieldEnumPD value into the index given to SetFieldAt, so the
        /// enum values and the field indices must agree.
        /// </summary>
        public void SetFieldFA(SIM_FieldEnumPD fa, string value) => SetFieldAt((int)fa, value);

        /// <summary>
        /// Uses the invariant culture so the text, including a minus sign, is the same on every
        /// locale.
        /// </summary>
        public void SetFieldIntFA(SIM_FieldEnumPD fa, int value) => SetFieldAt((int)fa, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public string GetFieldFA(SIM_FieldEnumPD fa) => GetFieldAt((int)fa);

        public int GetFieldIntFA(SIM_FieldEnumPD fa) => ParseInt(GetFieldAt((int)fa));
    }
}
