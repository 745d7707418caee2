using SynchroStudioCore.Models.V12.Core;

// The base of HCM2010_Signal_Bicycle, HCM6th_Signal_Bicycle and HCM7th_Signal_Bicycle, the bicycle level of service of
// the approaches of a signal, by edition.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public abstract class HCM_BicycleBase
    {
        // Reads the bicycle lanes of the signal's approaches, scores them and writes the results back; false when the
        // signal cannot be analysed.
        public abstract bool CalculateHCMBicycle(TCSignal node);

        // Bicycle compliance by the bicycle delay (s): over 30 poor, over 10 fair, else good.
        public string BikeComplianceByDelay(float bike_delay)
        {
            // The bounds are strict, so exactly 30 s is Fair and exactly 10 s is Good.
            if (bike_delay > 30.0)
                return "Poor";
            if (bike_delay > 10.0)
                return "Fair";
            // A zero or negative delay gets "-" rather than a grade.
            if (bike_delay > 0.0)
                return "Good";
            return "-";
        }

        // Width (tenths of the lane-width unit) of the street crossed by the bicycles of an approach: the stop bar
        // of the next approach counter-clockwise, the sum of the widths of its lanes; 0 when there is none.
        public int GetCrossStreetWidth(TCNode node, int approach_id)
        {
            // No node or no approach at this id gives 0 rather than a width.
            if (node == null || node.mApproachs[approach_id] == null)
                return 0;
            int next_ccw_id = node.NextCcwApproachId(approach_id);
            if (next_ccw_id == 0 || node.mApproachs[next_ccw_id] == null)
                return 0;
            int width = 0;
            foreach (CoreLaneGroup lg in node.mApproachs[next_ccw_id].lngrps)
            {
                // Empty lane group slots are skipped.
                if (lg != null)
                    width += lg.mLaneGroupLanesNumber * lg.mLaneWidth;
            }
            // Two lanes of 12 plus one lane of 11 sum to 35, returned as 350.
            return width * 10;
        }
    }
}
