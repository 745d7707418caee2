/*
 * Shared declarations for the studio's interface and background work: change categories for the
 * network, option sets for the time-space view, a form view mode, two parameterless procedure
 * delegates, and a progress record handed to a callback. The types only declare values and
 * signatures. No behaviour, shared state or call order lives here.
 */
using log4net;

namespace CommonConstants
{
    [System.Flags]
    public enum NetworkChangeEnumsSetEnum
    {
        NET_CHANGED_DELETED_NODE = 0,
        NET_CHANGED_NEW_OR_OLD = 1,
        NET_CHANGED_ATTACHED_DXF = 2,
        NET_CHANGED_NET_SETTINGS = 3,
        NET_CHANGED_MAP_SETTINGS = 4,
        NET_CHANGED_ZOOM = 5,
        NET_CHANGED_UNITS = 6,
        NET_CHANGED_TS_SCALE = 7,
        NET_CHANGED_BMP = 8,
        NET_CHANGED_DET_TEMP = 9,
        NET_DONT_SET_DIRTY = 10,
        NET_CHANGED_ACTIVE_SCENARIO = 11,
        NET_CHANGED_SCENARIO_HEADER = 12
    }

    public enum TFormView
    {
        fvUseCurrent = 0,
        fvSidePanel = 1,
        fvFullScreen = 2,
    }

    public delegate void TProcedure();

    public delegate void TProcedureOfObject();

    /// <summary>
    /// TProgressInfo is a struct, so each call receives its own copy, and edits made inside the
    /// callback are not seen by the caller.
    /// </summary>
    public delegate void TProgressCallBack(TProgressInfo ProgressInfo);

    public struct TProgressInfo
    {
        public string ProgressMessage;

        public int CurrentPosition;

        public int MaxPosition;
    }

    [System.Flags]
    public enum sTSSetOptsEnum
    {
        ShowUp = 0,
        ShowDown = 1,
        ShowLeftsUp = 2,
        ShowLeftsDown = 3,
        ShowSuper = 4,
        ShowDelays = 5,
        ShowBand = 6,
        showLinksUp = 7,
        showLinksDown = 8,
        newFormat = 9,
        tsPrintColor = 10,
        tsSquashShort = 11,
        ShowBlock = 12,
        legendOff = 13,
    }
}
