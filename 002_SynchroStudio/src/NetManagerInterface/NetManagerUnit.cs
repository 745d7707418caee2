namespace NetManagerUnit
{
    public enum eMapColors
    {
        clBack, clTraveled, clLaneDelim, clCurb, clCenter, clStopBar, clNames, clNumber, clLaneMark,
        clIntPath, clDetector, clRTIsland, clSignal, clSignalHd, clDiagram
    }

    public enum SIM_BingMapZoomEnum
    {
        BING_ZOOM_HIGH = 0,
        BING_ZOOM_MED = 1,
        BING_ZOOM_LOW = 2
    }

    public struct TCountInfo
    {
        public int curTime;
        public int active, entered, exited, mCountInfoWaiting, stopped, enteredMin, exitedMin;
    }
}
