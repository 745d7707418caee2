/*
 * Holds shared constants for drawing simulated signal heads and classifies a signal box from the
 * set of bulbs it carries. GetSignalBoxType is a decision tree with no side effects. The caller
 * passes one presence flag per bulb kind, indexed by SIM_SignalBulbTypeEnum, and gets back one
 * SIM_SignalsBoxType. Nothing here keeps state between calls.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Newtonsoft.Json;

using AdditionalClasses;
using GrapHelpUnit;
using CommonEnumerations;
using CommonTypes;
using CommonConstants;
using static CommonConstants.CommonConstantsUnit;

namespace SimSignalsBoxUnit
{
    public class SimSignalsBoxUnitUnit
    {
        public static readonly int MAX_SIGNAL_BULBS_NUMBER = 6;
        public static readonly int gArmHeight = 250;
        public static readonly int SIM_SIZE_COEFF_2D = 4;
        /// <summary>
        /// Sixteen short labels from "Empty" to "Last": empty, protected and through first, then
        /// six left-turn variants and six right-turn variants in matching order.
        /// </summary>
        public static readonly string[] SIM_SIGNAL_BOX_TYPE_STRINGS = new string[] { "Empty", "Protect", "Through", "Perm L", "Prot L", "Pr L T", "T Pm L", "Pr Pm L", "FYA L", "Perm R", "Prot R", "Pr R T", "T Pm R", "Pr Pm R", "FYA R", "Last"};
        /// <summary>
        /// Lit colours in the slot order red, yellow, green, with black as a fourth entry;
        /// SIGNAL_UNLIT_COLOR below also has four entries with black in the last slot.
        /// </summary>
        public static readonly Color[] SIGNAL_SHINE_COLOR = new Color[]
        {
            DelphiFunctions.IntToColor(SIGNAL_RED_COLOR),
            DelphiFunctions.IntToColor(SIGNAL_YELLOW_COLOR),
            DelphiFunctions.IntToColor(SIGNAL_GREEN_COLOR),
            Colors.Black
        };
        public static readonly Color[] SIGNAL_UNLIT_COLOR = new Color[] {
            DelphiFunctions.IntToColor(0x000040),
            DelphiFunctions.IntToColor(0x004040),
            DelphiFunctions.IntToColor(0x004000),
            Colors.Black
        };

        /// <summary>
        /// bulb_types needs an entry at every SIM_SignalBulbTypeEnum index tested here; a shorter
        /// array throws IndexOutOfRangeException. A protected red bulb is checked before an
        /// unprotected red, and both come before the arrow-only cases. Within each level the first
        /// matching bulb decides the result.
        /// </summary>
        public static SIM_SignalsBoxType GetSignalBoxType(bool[] bulb_types, SIM_TurnTypeEnum[] bulb_turn_types)
        {
            SIM_SignalsBoxType RetVal = SIM_SignalsBoxType.EMPTY_BOX_TYPE;
            RetVal = SIM_SignalsBoxType.EMPTY_BOX_TYPE;

            if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_PRT_RED_BULB])
            {
                // With a protected red, a yield left or right arrow gives protected through plus a
                // protected turn on that side; this takes precedence over any red turn bulbs
                // checked after it.
                if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_LFT_ARR_BULB])
                {
                    RetVal = SIM_SignalsBoxType.PROT_THRU_PROT_LEFT_BOX_TYPE;
                }
                else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RGT_ARR_BULB])
                {
                    RetVal = SIM_SignalsBoxType.PROT_THRU_PROT_RIGHT_BOX_TYPE;
                }
                else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RED_BULB])
                {
                    // A yield red and a permissive red both lead to the same permissive-left
                    // combination; only the right permissive red gives the right-side variant, and
                    // no extra bulb gives a plain protected box.
                    RetVal = SIM_SignalsBoxType.PROT_THRU_PERM_LEFT_BOX_TYPE;
                }
                else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_PRM_RED_BULB])
                {
                    RetVal = SIM_SignalsBoxType.PROT_THRU_PERM_LEFT_BOX_TYPE;
                }
                else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_PRM_RED_RIGHT_BULB])
                {
                    RetVal = SIM_SignalsBoxType.PROT_THRU_PERM_RIGHT_BOX_TYPE;
                }
                else
                {
                    RetVal = SIM_SignalsBoxType.PROTECTED_BOX_TYPE;
                }
            }
            else
            {
                if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_UNPRT_RED_BULB])
                {
                    // An unprotected red with a yield arrow gives the same
                    // protected-through-plus-turn types as the protected-red branch; without an
                    // arrow the result is a plain through box.
                    if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_LFT_ARR_BULB])
                    {
                        RetVal = SIM_SignalsBoxType.PROT_THRU_PROT_LEFT_BOX_TYPE;
                    }
                    else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RGT_ARR_BULB])
                    {
                        RetVal = SIM_SignalsBoxType.PROT_THRU_PROT_RIGHT_BOX_TYPE;
                    }
                    else
                    {
                        RetVal = SIM_SignalsBoxType.THRU_BOX_TYPE;
                    }
                }
                else
                {
                    // With no red through bulb, the yield arrow picks the side. A permissive red
                    // on that side then gives the FYA type and a yield red gives
                    // protected/permissive. With neither, the box is protected-turn only.
                    if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_LFT_ARR_BULB])
                    {
                        if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_PRM_RED_BULB])
                        {
                            RetVal = SIM_SignalsBoxType.FYA_LEFT_BOX_TYPE;
                        }
                        else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RED_BULB])
                        {
                            RetVal = SIM_SignalsBoxType.PROT_PERM_LEFT_BOX_TYPE;
                        }
                        else
                        {
                            RetVal = SIM_SignalsBoxType.PROTECTED_LEFT_BOX_TYPE;
                        }
                    }
                    else
                    {
                        if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RGT_ARR_BULB])
                        {
                            if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_PRM_RED_RIGHT_BULB])
                            {
                                RetVal = SIM_SignalsBoxType.FYA_RIGHT_BOX_TYPE;
                            }
                            else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RED_RIGHT_BULB])
                            {
                                RetVal = SIM_SignalsBoxType.PROT_PERM_RIGHT_BOX_TYPE;
                            }
                            else
                            {
                                RetVal = SIM_SignalsBoxType.PROTECTED_RIGHT_BOX_TYPE;
                            }
                        }
                        else
                        {
                            // Without any arrow, a yield red gives permissive left and a right
                            // yield red gives permissive right. If neither is set, RetVal stays
                            // EMPTY_BOX_TYPE. Example: with only SIG_YLD_RED_RIGHT_BULB set, every
                            // earlier test is false and the result is PERMITED_RIGHT_BOX_TYPE.
                            if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RED_BULB])
                            {
                                RetVal = SIM_SignalsBoxType.PERMITED_LEFT_BOX_TYPE;
                            }
                            else if (bulb_types[(Int32)SIM_SignalBulbTypeEnum.SIG_YLD_RED_RIGHT_BULB])
                            {
                                RetVal = SIM_SignalsBoxType.PERMITED_RIGHT_BOX_TYPE;
                            }
                        }
                    }
                }
            }
            return RetVal;
        }
    }
}
