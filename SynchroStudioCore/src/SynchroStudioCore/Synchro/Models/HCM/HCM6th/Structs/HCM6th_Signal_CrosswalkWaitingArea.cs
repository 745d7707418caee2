/*
 * Holds the pedestrian flow leaving one crosswalk waiting area.
 */
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_Signal_CrosswalkWaitingArea
{
    public int mLeavingPedFlow;
}
