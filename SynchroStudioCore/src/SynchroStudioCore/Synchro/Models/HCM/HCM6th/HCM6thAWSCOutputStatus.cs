namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    // What the HCM 6th all-way-stop engine (HCM6thAWSCSupportUnit.HCM_AllWayStopControl) answers, as the HCM 6th AWSC
    // report reads it: 0 computed, 2 failed with the engine's error message, 3 computed with a note in the error
    // message (the codes every other AWSC report tests: SynTReportWriter.HCM7thAWSC.cs, SynReportWriter.HCM7thAWSC.cs,
    // SynchroStudioXAML's HCM 6th AWSC report).
    public enum eHCM6thAWSCOutputStatus
    {
        /// <summary>
        /// The reports compare these raw numbers, so the values must not change.
        /// </summary>
        SUCCESS = 0,
        FAILURE = 2,
        PARTIAL_SUCCESS = 3
    }
}
