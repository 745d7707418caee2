/*
 * Holds the settings for one property-sheet row: its type, integer min and max with a decimal
 * count, tooltip, label, combo entries, picker number and data source.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro;

public class TRowInfo
{
    

    public eRowType RowType;
    public int lMin, lMax, nDecimals;
    /// <summary>
    /// ComboValues has PROP_SHEET_MAX_COMBO slots, and SetComboValue writes to them by raw index,
    /// so an index outside that range throws.
    /// </summary>
    public string[] ComboValues = new string[CommonConstants.PROP_SHEET_MAX_COMBO - 1 + 1];
    public int[] ComboEXChoices = new int[CommonConstants.PROP_SHEET_MAX_COL + 1];
    public string RowTip = string.Empty, RowLabel = string.Empty;
    public bool bMinMaxRed; // color min-max exceed red
    public int picNumb; // if a picked row, number of picker window
    public eRowDataSource RowDataSource;
    public TRowInfo()
    {
    }
    /// <summary>
    /// A call with exactly six arguments binds to the six-parameter overload, which leaves
    /// RowDataSource at its default value. Both of these constructors set picNumb to -1, while the
    /// parameterless one leaves it at 0.
    /// </summary>
    public TRowInfo(eRowType rt, int lmn, int lmx, int nDec, string Tip, string rLabel, eRowDataSource aRowDataSource = eRowDataSource.rdsNone)
    {
        this.RowType = rt;
        this.lMin = lmn;
        this.lMax = lmx;
        this.nDecimals = nDec;
        this.RowTip = Tip;
        this.RowLabel = rLabel;
        this.bMinMaxRed = false;
        this.picNumb = -1;
        this.RowDataSource = aRowDataSource;
    }
    public TRowInfo(eRowType rt, int lmn, int lmx, int nDec, string Tip, string rLabel)
    {
        this.RowType = rt;
        this.lMin = lmn;
        this.lMax = lmx;
        this.nDecimals = nDec;
        this.RowTip = Tip;
        this.RowLabel = rLabel;
        this.bMinMaxRed = false;
        this.picNumb = -1;
    }

    public void SetComboValue(int t, string str)
    {
        ComboValues[t] = str;
    }
}
