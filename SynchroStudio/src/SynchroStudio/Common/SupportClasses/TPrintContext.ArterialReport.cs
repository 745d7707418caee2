namespace SynchroStudio.Common.SupportClasses;

// The tab layout of the arterial level of service report (called by the report writer).
public partial class TPrintContext
{
    // ten even value columns after a row title of 24 characters (the arterial report's cross street)
    public void Tabs10()
    {
        numbTabs = 10;
        tabs[0] = 0;
        // Tab i sits at 24 + (i - 1) * 7 characters, so tab 1 is at 24, tab 2 at 31 and tab 3 at
        // 38; tab 0 is the row title.
        for (int i = 1; i < tabs.Length; i++)
            tabs[i] = 24 + (i - 1) * 7;
    }
}
