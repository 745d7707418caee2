namespace NetManagerUnit
{
    // eMapColors and SIM_BingMapZoomEnum: repeats of the built copies (SynchroStudioCore.Common.SupportClasses)

    public struct TCountInfo
    {
        /// <summary>
        /// Value type, so assigning a TCountInfo copies every field.
        /// </summary>
        public int curTime;
        public int active, entered, exited, mCountInfoWaiting, stopped, enteredMin, exitedMin;
    }
}
