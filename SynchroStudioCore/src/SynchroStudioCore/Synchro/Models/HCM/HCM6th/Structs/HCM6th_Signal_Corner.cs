/*
 * Describes one corner: two size values, its radius and area, the right approach id, and the
 * resulting circulation area per pedestrian and quality-of-service letter.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_Signal_Corner
{
    public int mCornerSizeA;
    public int mCornerSizeB;
    public int mCornerRadius;
    public Overridable mCornerArea;
    public int mRightApproachId;
    public float mCornerCirculationAreaPerPed;
    public char mCornerQualityOfService;
    public int mSidewalkPedFlow;
}
