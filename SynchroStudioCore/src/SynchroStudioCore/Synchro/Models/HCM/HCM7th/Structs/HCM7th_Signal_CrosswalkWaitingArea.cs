/*
 * Holds the pedestrian flow leaving one crosswalk waiting area.
 */
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_Signal_CrosswalkWaitingArea
{
    public int mLeavingPedFlow;
}
