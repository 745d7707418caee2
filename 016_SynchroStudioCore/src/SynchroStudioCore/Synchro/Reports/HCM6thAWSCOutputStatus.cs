namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    // Issue 12: what the HCM 6th all-way-stop engine (HCM6thAWSCSupportUnit.HCM_AllWayStopControl) answers, as the
    // HCM 6th AWSC report reads it (declared nowhere; written from that report): 0 computed, 2 failed with the engine's
    // error message (the code the other editions' reports test for), 1 computed with a note.
    public enum eHCM6thAWSCOutputStatus
    {
        SUCCESS = 0,
        PARTIAL_SUCCESS = 1,
        FAILURE = 2
    }
}
