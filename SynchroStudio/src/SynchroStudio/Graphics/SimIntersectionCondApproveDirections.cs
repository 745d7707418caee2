/*
 * Keeps one set of conditionally approved directions per approach number, plus a flag that stays
 * true until a direction is added after the last clear.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    public class SimIntersectionCondApproveDirections
    {
        public SetOf<DirectionEnum>[] mCondApproveDirections = new SetOf<DirectionEnum>[10];
        public bool mNoApprovedDirections;

        public SimIntersectionCondApproveDirections()
        {
            ClearCondApproveDirections();
        }

        public void AddCondApproveDirection(int approach_id, DirectionEnum direction)
        {
            mCondApproveDirections[approach_id].Include(direction);
            mNoApprovedDirections = false;
        }

        public void ClearCondApproveDirections()
        {
            int i = 0;

            mNoApprovedDirections = true;
            // Only slots 1 to 9 are reset, so slot 0 keeps whatever it held.
            for (i = 1; i <= 9; ++i)
            {
                mCondApproveDirections[i].Clear();
            }
        }
    }
}
