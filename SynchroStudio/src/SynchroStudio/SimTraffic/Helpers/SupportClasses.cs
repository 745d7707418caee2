/*
 * Holds one row's settings (type, tip, label, integer range, decimal count) plus fixed-size combo
 * arrays, filled through the constructor and SetComboValue.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudio.SimTraffic.Helpers
{
    public class TRowInfo
    {
        public eRowType RowType;
        public string RowTip = string.Empty;
        public string RowLabel = string.Empty;
        public int lMin;
        public int lMax;
        public int nDecimals;
        public bool bMinMaxRed;
        public int picNumb;
        /// <summary>
        /// Sized to PROP_SHEET_MAX_COMBO, which bounds every SetComboValue index.
        /// </summary>
        public string[] ComboValues = new string[CommonConstants.PROP_SHEET_MAX_COMBO];
        /// <summary>
        /// Sized one past PROP_SHEET_MAX_COL, so index PROP_SHEET_MAX_COL itself is valid.
        /// </summary>
        public int[] ComboEXChoices = new int[CommonConstants.PROP_SHEET_MAX_COL + 1];

        public TRowInfo()
        {
        }
        public TRowInfo(eRowType rt,int lmn,int lmx,int nDec,string Tip,string rLabel)
        {
            RowType = rt;
            lMin = lmn;
            lMax = lmx;
            nDecimals = nDec;
            RowTip = Tip;
            RowLabel = rLabel;
            bMinMaxRed = false;
            // The parameterless constructor leaves picNumb at 0 instead of -1.
            picNumb = -1;
        }
        public void SetComboValue(int t, string str)
        {
            // An out-of-range index throws IndexOutOfRangeException, and an existing entry is
            // overwritten.
            ComboValues[t] = str;
        }
    }
}
