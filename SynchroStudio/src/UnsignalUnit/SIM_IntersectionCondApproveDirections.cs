/*
 * Keeps a set of conditionally approved directions for each approach, plus a flag that tells
 * whether any direction was added since the last clear.
 */
using AdditionalClasses;
using GrapHelpUnit;
using System.Windows;
namespace UnsignalUnit
{
    public class SIM_IntersectionCondApproveDirections
    {
        public SetOf<DirectionEnum>[] mCondApproveDirections = new SetOf<DirectionEnum>[10];
        public bool mNoApprovedDirections;

        public SIM_IntersectionCondApproveDirections()
		{
            ClearCondApproveDirections();
		}

		public void ClearCondApproveDirections()
		{
			int intAproach = 0;
            mNoApprovedDirections = true;
			// The loop covers approaches 1 to 9, so slot 0 is left as it is.
			for (intAproach = 1; intAproach <= 9; intAproach++)
                mCondApproveDirections[intAproach].Clear();
		}

        public void AddCondApproveDirection(int approach_id, DirectionEnum direction)
        {   
            this.mCondApproveDirections[approach_id].Include(direction);
            // The flag turns true again only through ClearCondApproveDirections.
            this.mNoApprovedDirections = false;
        }

    }

}
