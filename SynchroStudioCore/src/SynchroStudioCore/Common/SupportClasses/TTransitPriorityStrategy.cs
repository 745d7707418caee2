namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Transit Priority Strategy support class 
    /// </summary>
    public class TTransitPriorityStrategy
    {
        internal short TimeServiceDesired;   // -1 = selected, 
        internal short TimeEstDepart;        // -1 = selected, 
        internal int PhaseOmits;            // 1 bit per phase 1..n
        internal int PedOmits;              // 1 bit per ped phase 1..n
        internal int DetectionRange;

        internal bool inUse;
        public short stategyNumber;
        public short servicePhase;              // 1..n
        public short LinkAssignment;



        /// <summary>
        /// constructor
        /// </summary>
        public TTransitPriorityStrategy()
        {
            // Runs clear() so a new record starts unused with DetectionRange 1000, rather than the
            // all-zero field defaults.
            clear();
        }

        /// <summary>
        /// clear out TransitPriority record
        /// </summary>
        public void clear()
        {
            stategyNumber = 0;    // -1 = selected, 
            TimeServiceDesired = 0;   // -1 = selected, 
            TimeEstDepart = 0;        // -1 = selected, 
            servicePhase = 0;
            PhaseOmits = 0;            // 1 bit per phase 1..n
            PedOmits = 0;              // 1 bit per ped phase 1..n
            // This is the only nonzero default; every other field resets to 0 or false.
            DetectionRange = 1000;
            LinkAssignment = 0;
            inUse = false;
        }

        /// <summary>
        /// Assign values to TTransitPriority record
        /// </summary>
        /// <param name="tps">TransitPriorityStrategy record with values to assign</param>
        public void Assign( TTransitPriorityStrategy tps)
        {
            // Copies every field, inUse included. All fields are value types, so the two records
            // share nothing afterwards. A null tps throws.
            stategyNumber = tps.stategyNumber;    // -1 = selected, 
            TimeServiceDesired = tps.TimeServiceDesired;   // -1 = selected, 
            TimeEstDepart = tps.TimeEstDepart;        // -1 = selected, 
            servicePhase = tps.servicePhase;
            PhaseOmits = tps.PhaseOmits;            // 1 bit per phase 1..n
            PedOmits = tps.PedOmits;              // 1 bit per ped phase 1..n
            DetectionRange = tps.DetectionRange;
            LinkAssignment = tps.LinkAssignment;
            inUse = tps.inUse;
        }
    }
}
