using System;
using System.Linq;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM
{
    /// <summary>
    /// Base class whose virtual members return neutral results (false, 0, empty, '-', 'F') until a
    /// derived class overrides them. PedCirculationAreaCode is the only member with real logic.
    /// </summary>
    public class HCM_Signal_PedBase
    {
        // Reads all the parameters from the HCM layer (front layer on top of Synchro)
        // For use by delay and queue estimator. and by pedestrian LOS computations on signals.
        // This reads only what is preexisting in the HCM layer.
        public virtual bool ReadPedParameters(TCSignal node)
        {
            // false means nothing was read.
            return false;
        }

        // Sets some basic defaults.
        public virtual void SetDefaultAdjustedPedSpeed(TCNode node) { }

        public virtual bool CalculateHCMPed(TCSignal node)
        {
            return false;
        }

        // Write out parameters to Synchro.
        public virtual void WritePedParameters(TCNode node) { }

        public virtual int CalculateCrosswalkVehLanesNumber(TCApproach approach)
        {
            return 0;
        }

        public virtual int CalculateCrosswalkPhase(TCSignal node, int app_id)
        {
            return 0;
        }

        // Compute the right corner area where a pedestrian will be queued.
        public virtual int CalculateCrosswalkRightCornerArea(TCNode node, int approach_id)
        {
            return 0;
        }

        // Writes out Synchro's crosswalk configuration to the phase.
        public virtual bool WriteCrosswalkParameters(TCSignal node, int approach_id)
        {
            return false;
        }

        /// <summary>
        /// '-' stands for no level of service.
        /// </summary>
        public virtual char ScoreToPedBykeLOS(float score)
        {
            return '-';
        }
        public virtual string PedComplianceByDelayCode(float ped_delay) 
        {
            return String.Empty;
        }
        public virtual char PedSpaceToCornerQuality(float ped_space)
        {
            // The base reports 'F' for any space.
            return 'F';
        }

        /// <summary>
        /// Each bound is strict. Examples: 60 gives 'B' and 60.5 gives 'A', 8 gives 'F', and 0 or a
        /// negative area gives '-'.
        /// </summary>
        public virtual char PedCirculationAreaCode(float ped_area)
        {
            char grade = '-';
            if (ped_area > 60) grade = 'A';
            else if (ped_area > 40) grade = 'B';
            else if (ped_area > 24) grade = 'C';
            else if (ped_area > 15) grade = 'D';
            else if (ped_area > 8) grade = 'E';
            else if (ped_area > 0) grade = 'F';

            return grade;
        }

    } // End of HCM_Signal_PedBase
}// End of namespace
