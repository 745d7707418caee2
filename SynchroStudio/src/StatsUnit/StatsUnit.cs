/*
 * Looks up per-tick fuel use and HC, CO and NOX emissions for a vehicle from tables of short
 * values indexed by speed and acceleration. TFuelInfoManager holds one fuel table and three
 * emission tables per table index, each 111 speed rows by 23 acceleration columns. LoadInfo must
 * run before AddFuelEmm for the lookups to return loaded values: it zeroes the tables and fills
 * them from four CSV files. AddFuelEmm converts and clamps a vehicle's speed and acceleration,
 * then copies the matching cells into the vehicle's statistics. StatsUnitUnit exposes one shared
 * manager instance and resets interval records to fixed defaults.
 */
namespace StatsUnit
{
    using System;
    using AdditionalClasses;
    using ErrorLogFrm;
    using GrapHelpUnit;
    
    public class TFuelInfoManager
    {
        
        /// <summary>
        /// Eight fuel tables, one per table index; a vehicle type's tableIndex selects among them.
        /// </summary>
        public TFuelInfo[] fuelInfo = new TFuelInfo[8];
        
        /// <summary>
        /// Second dimension selects the pollutant: 0 is HC, 1 is CO and 2 is NOX, matching both
        /// LoadInfo and AddFuelEmm.
        /// </summary>
        public TFuelInfo[,] emmInfo = new TFuelInfo[8, 3];
        
        public TFuelInfoManager()
        {
            for (int i = 0; (i <= 7); i++)
            {
                this.fuelInfo[i] = new TFuelInfo();
                // Rows are speeds 0 to 110 and columns are acceleration plus 11, so the 23 columns
                // cover acceleration -11 to 11.
                this.fuelInfo[i].dataItems = new short[111, 23];
            }
            for (int i = 0; (i <= 7); i++)
            {
                for (int j = 0; (j <= 2); j++)
                {
                    this.emmInfo[i, j] = new TFuelInfo();
                    this.emmInfo[i, j].dataItems = new short[111, 23];
                }
            }
        }
        
        public int CheckSum()
        {
            int result = 0;
            int i = 0;
            // The sum starts at 5 and covers table indices 1 to 7; index 0 does not contribute.
            result = 5;
            i = 1;
            for (; (i <= 7); i++)
            {
                result += GrapHelpUnitUnit.CheckSum(MarshalHelper.StructToBytes(this.fuelInfo[i]));
                // GetRow(i) takes the HC, CO and NOX tables for index i, so each pass adds four
                // table checksums.
                result += GrapHelpUnitUnit.CheckSum(MarshalHelper.StructArrayToBytes<TFuelInfo>(this.emmInfo.GetRow<TFuelInfo>(i)));
            }
            return result;
        }
        
        public void AddFuelEmm(ref TVehStatInfo sti, bool is_metric)
        {
            double _CurSpeed = sti.tickVehCurSpeed;
            double _Accel = sti.tickVehAccel;
            // Metric values are scaled by the two conversion factors, while other speeds are
            // divided by 10 and acceleration is used as given.
            if (is_metric)
            {
                _CurSpeed = (_CurSpeed * GrapHelpUnitUnit.gSantimeterToFeet);
                _Accel = (_Accel * GrapHelpUnitUnit.DECIMETER_TO_FEET);
            }
            else
            {
                _CurSpeed = (_CurSpeed / 10);
            }
            // Rounding is to even, so an imperial speed of 455 becomes 45.5 and then row 46, while
            // 445 becomes 44.5 and then row 44.
            int i = ((int)(Math.Round(_CurSpeed, MidpointRounding.ToEven)));
            int j = ((int)(Math.Round(_Accel, MidpointRounding.ToEven)));
            // Clamping keeps the indices inside the tables; for example, acceleration 12 becomes
            // 10, which reads column 21.
            if ((i > 110))
            {
                i = 110;
            }
            else
                    if ((i < 0))
            {
                i = 0;
            }
            if ((j > 10))
            {
                j = 10;
            }
            else
                    if ((j < -10))
            {
                j = -10;
            }
            // The vehicle type's tableIndex chooses the set of tables, and both fuel and emission
            // values come from that same index.
            int _Km_hType = VehicleUnit.VehicleUnitUnit.gVehTypes.vehTypes[sti.tickVehType].tableIndex;
            sti.tickFuel = fuelInfo[_Km_hType].dataItems[i, (j + 11)];
            sti.tickHC = emmInfo[_Km_hType, 0].dataItems[i, (j + 11)];
            sti.tickCO = emmInfo[_Km_hType, 1].dataItems[i, (j + 11)];
            sti.tickNOX = emmInfo[_Km_hType, 2].dataItems[i, (j + 11)];
        }
        
        public void LoadInfo()
        {
            int _TableIndex = 0;
            string _ItemName = string.Empty;
            int _TableType = 0;
            System.IO.FileStream _OpenedFile = null;
            string _FileName = string.Empty;
            string _ReadLine = string.Empty;
            int _Km_h = 0;
            int _Accel = 0;
            string _Item = string.Empty;
            _TableIndex = 1;
            // Only table indices 1 to 7 and acceleration columns 1 to 21 are zeroed here. Index 0
            // and columns 0 and 22 keep the values they already have.
            for (; (_TableIndex <= 7); _TableIndex++)
            {
                _Accel = -10;
                for (; (_Accel <= 10); _Accel++)
                {
                    _Km_h = 0;
                    for (; (_Km_h <= 110); _Km_h++)
                    {
                        fuelInfo[_TableIndex].dataItems[_Km_h, (_Accel + 11)] = 0;
                        _TableType = 0;
                        for (; (_TableType <= 2); _TableType++)
                        {
                            emmInfo[_TableIndex, _TableType].dataItems[_Km_h, (_Accel + 11)] = 0;
                        }
                    }
                }
            }
            // Table types 1 to 4 map to the files fuel, HC, CO and NOX_data.csv in the application
            // base directory.
            _TableType = 1;
            for (; (_TableType <= 4); _TableType++)
            {
                _FileName = (System.AppDomain.CurrentDomain.BaseDirectory + "\\");
                switch (_TableType)
                {
                    case 1:
                        _ItemName = "fuel";
                        break;
                    case 2:
                        _ItemName = "HC";
                        break;
                    case 3:
                        _ItemName = "CO";
                        break;
                    case 4:
                        _ItemName = "NOX";
                        break;
                }
                _FileName = (System.AppDomain.CurrentDomain.BaseDirectory + "\\");
                _FileName = (_FileName + (_ItemName + "_data.csv"));
                try
                {
                    _OpenedFile = new System.IO.FileStream(_FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                }
                catch (Exception ex)
                {
                    ErrorLogFrmUnit.AddError("Warning", ex.Message);
                    ErrorLogFrmUnit.AddError(string.Empty, (_ItemName + " data table is missing."));
                    // A file that is missing or cannot be opened is logged twice and skipped, so
                    // that table stays all zero.
                    continue;
                }
                do
                {
                    _ReadLine = TextDataUnit.TextDataUnitUnit.ReadString(_OpenedFile);
                    // Each line starts with a table index and then a speed, and both are parsed
                    // with dVal.
                    _Item = GrapHelpUnitUnit.ParseStr(ref _ReadLine);
                    _TableIndex = GrapHelpUnitUnit.dVal(_Item);
                    _Item = GrapHelpUnitUnit.ParseStr(ref _ReadLine);
                    _Km_h = GrapHelpUnitUnit.dVal(_Item);
                    // A row whose table index parses to 0 is used only when its speed field is
                    // exactly the text "0".
                    if (((_TableIndex != 0) 
                                || (_Item == "0")))
                    {
                        _Accel = -11;
                        // Up to 23 further fields fill columns 0 to 22 in order. Empty fields
                        // leave the cell at its current value.
                        for (; (_Accel <= 11); _Accel++)
                        {
                            _Item = GrapHelpUnitUnit.ParseStr(ref _ReadLine);
                            if ((_Item != string.Empty))
                            {
                                if ((_TableType == 1))
                                {
                                    fuelInfo[_TableIndex].dataItems[_Km_h, (_Accel + 11)] = ((short)(GrapHelpUnitUnit.dVal(_Item)));
                                    continue;
                                }
                                if (((_TableType == 2) 
                                            || ((_TableType == 3) 
                                            || (_TableType == 4))))
                                {
                                    // Subtracting 2 turns table types 2, 3 and 4 into emission
                                    // slots 0, 1 and 2.
                                    emmInfo[_TableIndex, (_TableType - 2)].dataItems[_Km_h, (_Accel + 11)] = ((short)(GrapHelpUnitUnit.dVal(_Item)));
                                    continue;
                                }
                            }
                        }
                    }
                } while ((_OpenedFile.Position < _OpenedFile.Length));
                _OpenedFile.Dispose();
            }
        }

    }
    
    public class StatsUnitUnit
    {
        /// <summary>
        /// A single shared manager, created when StatsUnitUnit is first used; its tables stay zero
        /// until LoadInfo runs.
        /// </summary>
        public static      TFuelInfoManager gFuelInfoManager { get; set; } = new TFuelInfoManager();
        
        public static readonly int MAX_INTERVAL_ID = 20;
        
        public static readonly int MAX_MULTI_RUN_INDEX = 200;
            
        public StatsUnitUnit()
        {
        }
        
        /// <summary>
        /// Resets an interval in place to fixed defaults: the only volume adjustment is growth, the
        /// comment and plan ID are empty, and recording is on.
        /// </summary>
        public static void ClearIntvl(ref TInterval intvl)
        {
            AdditionalClasses.SetOf<sVolAdjustsEnum> volAdjusts = default(AdditionalClasses.SetOf<sVolAdjustsEnum>);
            volAdjusts.Add(sVolAdjustsEnum.vaGrowth);
            intvl.mIntervalVolAdjusts = volAdjusts;
            intvl.mIntvlComment = string.Empty;
            intvl.mIntervalStartTime = 252000;
            intvl.mIntvlDuration = 9000;
            intvl.mIsRecordIntvl = true;
            intvl.mIntervalPercentile = 50;
            intvl.PlanID = string.Empty;
            // A data time of -1, together with the continue start condition and random seed 1,
            // completes the default state.
            intvl.dataTime = -1;
            intvl.mIntervalStartCondition = eStartCond.stContinue;
            intvl.randomSeed = 1;
        }
    }
}
