/*
 * Models one signal bulb as a plain record of its type, its color, nine point slots and a lit
 * flag. Either the static factory or the two-argument constructor sets type and color and leaves
 * the bulb unlit.
 */
using Ispirer.DotNet;
using Ispirer.DotNet.Collections;
 
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Data.SqlClient;


using SyrolioQADataBaseAccess;
using ATCTmrTypes;
using ATCCommonTypes;

using linecalc6;
using linecalc6.TECOMPDFTypes;

namespace SynSignalsBoxUnit
{
    public class SIM_SignalBulb
    {
        public SIM_SignalBulbType mBulbType;
        public SIM_SignalBulbColorEnum mBulbColor;

        /// <summary>
        /// The field initializer runs before either constructor body, so every bulb gets a
        /// nine-slot array.
        /// </summary>
        public linecalc6.PointInfo[] mBulbPoints = new linecalc6.PointInfo[9];

        public bool mIsLighted;

        //------------------------------------------------------------------------------------------
        public SIM_SignalBulb() { }

        //------------------------------------------------------------------------------------------
        public static SIM_SignalBulb CreateSignalBulb(SIM_SignalBulbType bulb_type, SIM_SignalBulbColorEnum bulb_color)
        {
            // Only forwards to the constructor below.
            return new SIM_SignalBulb(bulb_type, bulb_color);
        }

        //------------------------------------------------------------------------------------------
        public SIM_SignalBulb(SIM_SignalBulbType bulb_type, SIM_SignalBulbColorEnum bulb_color)
        {
            mBulbType = bulb_type;
            mBulbColor = bulb_color;
            // Every new bulb starts unlit until a caller sets this flag.
            mIsLighted = false;
        }
    }
}
