/*
 * Classifies a signal head by which of its bulb slots are present and holds display labels for the
 * box types. GetSignalBoxType reads only the bulb flag array and checks slots in a fixed
 * precedence, stopping at the first match. The result therefore depends on the order of the
 * if/else chain, not on how many bulbs are set.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Constants
{
    public class SimSignalsBoxUnitUnit
    {
        public static readonly int MAX_SIGNAL_BULBS_NUMBER = 6;
        public static readonly int gArmHeight = 250;    //250ft --/

        public static readonly int SIM_SIZE_COEFF_2D = 4;
        public static readonly string[] SIM_SIGNAL_BOX_TYPE_STRINGS = new[] { "Empty", "Protect", "Through", "Perm L", "Prot L", "Pr L T", "T Pm L", "Pr Pm L", "FYA L", "Perm R", "Prot R", "Pr R T", "T Pm R", "Pr Pm R", "FYA R", "Last" };
        /// <summary>
        /// bulb_types is read at indexes 0 to 7, so it needs at least eight entries; the outer
        /// chain tests slots 0, 4, 3, 7, 1 and 5 in that order.
        /// </summary>
        public static SIM_SignalsBoxType GetSignalBoxType(bool[] bulb_types, SIM_TurnTypeEnum[] bulb_turn_types)
        {
            SIM_SignalsBoxType box_type = SIM_SignalsBoxType.EMPTY_BOX_TYPE;
            box_type = SIM_SignalsBoxType.EMPTY_BOX_TYPE;
            // Slot 0 outranks all the others: with slots 0, 3 and 2 set, the result is
            // PROT_THRU_PROT_LEFT_BOX_TYPE, not the FYA left type that slots 3 and 2 give alone.
            if (bulb_types[0])
            {
                if (bulb_types[3])
                {
                    box_type = SIM_SignalsBoxType.PROT_THRU_PROT_LEFT_BOX_TYPE;
                }
                else if (bulb_types[7])
                {
                    box_type = SIM_SignalsBoxType.PROT_THRU_PROT_RIGHT_BOX_TYPE;

                }
                else if (bulb_types[1])
                {
                    box_type = SIM_SignalsBoxType.PROT_THRU_PERM_LEFT_BOX_TYPE;

                }
                else if (bulb_types[2])
                {
                    // Slot 2 on its own gives the same permitted-left type as slot 1 in this
                    // branch.
                    box_type = SIM_SignalsBoxType.PROT_THRU_PERM_LEFT_BOX_TYPE;

                }
                else if (bulb_types[5] || bulb_types[6])
                {
                    box_type = SIM_SignalsBoxType.PROT_THRU_PERM_RIGHT_BOX_TYPE;

                }
                else //protect only
                {
                    box_type = SIM_SignalsBoxType.PROTECTED_BOX_TYPE;

                }
            }
            else if (bulb_types[4])
            {
                //Through
                if (bulb_types[3])
                {
                    box_type = SIM_SignalsBoxType.PROT_THRU_PROT_LEFT_BOX_TYPE;

                }
                else if (bulb_types[7])
                {
                    box_type = SIM_SignalsBoxType.PROT_THRU_PROT_RIGHT_BOX_TYPE;

                }
                else
                {
                    box_type = SIM_SignalsBoxType.THRU_BOX_TYPE;  //only thru arrow
                }
            }
            else if (bulb_types[3])
            {
                // Protected Left turn
                if (bulb_types[2])
                {
                    // Slot 3 with slot 2 gives the FYA left type; slot 7 with slot 6 below does
                    // the same for the right.
                    box_type = SIM_SignalsBoxType.FYA_LEFT_BOX_TYPE;

                }
                else if (bulb_types[1])
                {
                    box_type = SIM_SignalsBoxType.PROT_PERM_LEFT_BOX_TYPE;

                }
                else // protect only
                {
                    box_type = SIM_SignalsBoxType.PROTECTED_LEFT_BOX_TYPE;

                }
            }
            else if (bulb_types[7])
            {
                //Protected Right turn
                if (bulb_types[6])
                {
                    box_type = SIM_SignalsBoxType.FYA_RIGHT_BOX_TYPE;

                }
                else if (bulb_types[5])
                {
                    box_type = SIM_SignalsBoxType.PROT_PERM_RIGHT_BOX_TYPE;

                }
                else
                {
                    //Protected only
                    box_type = SIM_SignalsBoxType.PROTECTED_RIGHT_BOX_TYPE;
                }
            }
            //Permited only
            else if (bulb_types[1])
            {
                box_type = SIM_SignalsBoxType.PERMITED_LEFT_BOX_TYPE;
            }
            else if (bulb_types[5])
            {
                box_type = SIM_SignalsBoxType.PERMITED_RIGHT_BOX_TYPE;

            }
            // Slots 2 and 6 are never tested on their own, so a head with only slot 2 or only slot
            // 6 set falls through every branch and stays EMPTY_BOX_TYPE.
            return box_type;
        }
    }
}
