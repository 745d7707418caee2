/*
 * Holds the state of one signal bulb: its type, its colour, a fixed array of nine points and a lit
 * flag. The factory method and the two-argument constructor both set type and colour and mark the
 * bulb unlit, while the empty constructor leaves those fields at their defaults.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SimSignalsBoxUnit
{
    public class SIM_SignalBulb
    {
        public SIM_SignalBulbType mBulbType;
        public PointInfo[] mBulbPoints = new PointInfo[9];
        public SIM_SignalBulbColorEnum mBulbColor;
        public bool mIsLighted;

        public SIM_SignalBulb()
        {
        }
        public static SIM_SignalBulb CreateSignalBulb(SIM_SignalBulbType bulb_type, SIM_SignalBulbColorEnum bulb_color)
        {
            return new SIM_SignalBulb(bulb_type, bulb_color);
        }
        public SIM_SignalBulb(SIM_SignalBulbType bulb_type, SIM_SignalBulbColorEnum bulb_color)
        {
            mBulbType = bulb_type;
            mBulbColor = bulb_color;
            mIsLighted = false;
        }
    }

}
