/*
 * Enumerates signal bulb colors and bulb shapes, each numbered from zero in order.
 */
using System.Windows;
using AdditionalClasses;
using GrapHelpUnit;

namespace SynSignalsBoxUnit
{
    public enum SIM_SignalBulbColorEnum
    {
        BULB_RED,
        BULB_YELLOW,
        BULB_GREEN,
        BULB_BLACK
    }

    /// <summary>
    /// Lists eight bulb types, from BALL_BULB_TYPE at zero to RIGHT_BULB_TYPE at seven.
    /// </summary>
    public enum SIM_SignalBulbType
    {
        BALL_BULB_TYPE,
        PERM_LEFT_BULB_TYPE,
        FYA_LEFT_BULB_TYPE,
        LEFT_BULB_TYPE,
        THRU_BULB_TYPE,
        PERM_RIGHT_BULB_TYPE,
        FYA_RIGHT_BULB_TYPE,
        RIGHT_BULB_TYPE
    }
}
