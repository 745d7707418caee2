/*
 * Holds fuel and emissions lookup tables per vehicle category, fills them from CSV files and reads
 * them for each simulation tick. Every table is a 111 by 23 grid of Int16 values: the row is
 * speed, clamped to 0 through 110, and the column is acceleration plus 11. Until LoadInfo fills
 * the grids, AddFuelEmm reads the zeros of freshly allocated arrays. CheckSum hashes categories 1
 * to 7 of both tables.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.IO;
using StatsUnit;

namespace SynchroStudio.Graphics
{
    public class TFuelInfoManager
    {
        /// <summary>
        /// Indexed by a vehicle type's tableIndex, from 0 to 7. Loading and checksumming touch only
        /// categories 1 to 7.
        /// </summary>
        public TFuelInfo[] fuelInfo = new TFuelInfo[8];                   		// vehicle fuel consumption table
        public TFuelInfo[,] emmInfo = new TFuelInfo[8, 3];			// vehicle hydrocarbon (0), CO (1), NOX (2) table
        /// <summary>
        /// Grids are allocated for all eight categories, including 0, so a lookup never finds a
        /// null grid.
        /// </summary>
        public TFuelInfoManager()
        {
            for (int i = 0; i <= 7; i++)
            {
                fuelInfo[i] = new TFuelInfo() { dataItems = new Int16[111, 23] };
            }
            for (int i = 0; i <= 7; i++)
            {
                for (int j = 0; j <= 2; j++)
                {
                    emmInfo[i, j] = new TFuelInfo() { dataItems = new Int16[111, 23] };
                }
            }
        }

        public int CheckSum()
        {
            int Result = 0;
            int k = 0;

            // The sum is seeded with 5 and starts at k = 1, so category 0 never affects it. For
            // emmInfo, the three pollutant cells of row k are serialized together.
            Result = 5;
            for (k = 1; k <= 7; k++)
            {
                Result += GrapHelpUnitUnit.CheckSum(MarshalHelper.StructToBytes<TFuelInfo>(fuelInfo[k]));
                Result += GrapHelpUnitUnit.CheckSum(MarshalHelper.StructArrayToBytes<TFuelInfo>(ArrayExtensions.GetRow<TFuelInfo>(emmInfo, k)));
            }
            return Result;
        }
        public void AddFuelEmm(ref TVehStatInfo sti, bool is_metric)
        {
            int cat;
            int speed;
            int acceleration;
            double a;
            double spd;
            spd = sti.tickVehCurSpeed;
            a = sti.tickVehAccel;

            if (is_metric)
            {
                spd = spd * GrapHelpUnitUnit.CENTIMETER_TO_FEET;
                a = a * GrapHelpUnitUnit.DECIMETER_TO_FEET;
            }
            else
            {
                // For non-metric input, speed is divided by 10. For example, a raw 455 becomes
                // 45.5.
                spd = spd / 10.0;
            }
            // Banker's rounding applies here: 45.5 becomes 46 and 44.5 becomes 44.
            speed = (int)Math.Round(spd, MidpointRounding.ToEven);
            acceleration = (int)Math.Round(a, MidpointRounding.ToEven);
            // Clamping keeps the row inside the grid's 0 to 110 speed range.
            if (speed > 110)
                speed = 110;
            else if (speed < 0)
                speed = 0;
            if (acceleration > 10) acceleration = 10;
            if (acceleration < -10) acceleration = -10;
            cat = GraphicsConstants.gVehTypes.vehTypes[sti.tickVehType].tableIndex;
            // The column is acceleration + 11, so -10 maps to 1, 0 to 11 and 10 to 21. Columns 0
            // and 22 are never read here.
            sti.tickFuel = fuelInfo[cat].dataItems[speed, acceleration + 11];
            sti.tickHC = emmInfo[cat, 0].dataItems[speed, acceleration + 11];
            sti.tickCO = emmInfo[cat, 1].dataItems[speed, acceleration + 11];
            sti.tickNOX = emmInfo[cat, 2].dataItems[speed, acceleration + 11];
        }
        public void LoadInfo()
        {
            int i = 0;
            string fielename = string.Empty;
            int j = 0;
            FileStream fs = null;
            string fname = string.Empty;
            string buf = string.Empty;
            int cat = 0;
            int spd = 0;
            string tstr = string.Empty;

            // Only categories 1 to 7 and columns 1 to 21 are zeroed, so category 0 and columns 0
            // and 22 keep their earlier contents. Here spd steps through the acceleration offset
            // and cat through the speed row.
            for (i = 1; i <= 7; i++)
            {
                for (spd = -10; spd <= 10; spd++)
                {
                    for (cat = 0; cat <= 110; cat++)
                    {
                        fuelInfo[i].dataItems[cat, spd + 11] = 0;
                        for (j = 0; j <= 2; j++)
                        {
                            emmInfo[i, j].dataItems[cat, spd + 11] = 0;
                        }
                    }
                }
            }
            // j is matched against DataTableConstants. A j that matches no case keeps the previous
            // table name.
            for (j = 1; j <= 4; j++)
            {
                fname = System.AppDomain.CurrentDomain.BaseDirectory + @"\";
                switch (j)
                {
                    case (int)DataTableConstants.dtFuel:
                        fielename = "fuel";
                        break;
                    case (int)DataTableConstants.dtHC:
                        fielename = "HC";
                        break;
                    case (int)DataTableConstants.dtCO:
                        fielename = "CO";
                        break;
                    case (int)DataTableConstants.dtNOX:
                        fielename = "NOX";
                        break;
                }

                
                // The path is relative to the process's current directory, for example
                // StaticResources\fuel_data.csv under it.
                fname =Directory.GetCurrentDirectory()+ @"\StaticResources\";

                

                fname = fname + fielename + "_data.csv";
                try
                {
                    fs = new System.IO.FileStream(fname, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                }
                catch (Exception ex)
                {
                    // If the file fails to open, two log entries are added and that table is
                    // skipped, so its grids keep the values cleared above.
                    Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Warning", ex.Message);
                    Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError(string.Empty, fielename + " data table is missing.");
                    continue;
                }
                do
                {
                    buf = SynchroStudioCore.Common.SupportClasses.TextDataUnitUnit.ReadString(fs);
                    // The first field is the category index, and the second field is the speed
                    // row.
                    tstr = GrapHelpUnitUnit.ParseStr(ref buf);
                    cat = GrapHelpUnitUnit.dVal(tstr);
                    tstr = GrapHelpUnitUnit.ParseStr(ref buf);
                    spd = GrapHelpUnitUnit.dVal(tstr);
                    // A line is accepted when its category parses nonzero or its second field is
                    // exactly "0".
                    if ((cat != 0) || (tstr == "0"))
                    {
                        {
                            var loopTo1 = 11;
                            // Up to 23 fields follow and map i from -11 to 11 onto columns 0 to
                            // 22. An empty field leaves that cell unchanged.
                            for (i = -11; i <= loopTo1; i++)
                            {
                                tstr = GrapHelpUnitUnit.ParseStr(ref buf);
                                if (tstr != string.Empty)
                                {
                                    switch (j)
                                    {
                                        case (int)DataTableConstants.dtFuel:
                                            fuelInfo[cat].dataItems[spd, i + 11] = (Int16)GrapHelpUnitUnit.dVal(tstr);
                                            break;
                                        case (int)DataTableConstants.dtHC:
                                        case (int)DataTableConstants.dtCO:
                                        case (int)DataTableConstants.dtNOX:
                                            // Each emissions table is written to pollutant slot j
                                            // - 2.
                                            emmInfo[cat, j - 2].dataItems[spd, i + 11] = (Int16)GrapHelpUnitUnit.dVal(tstr);
                                            break;
                                    }
                                }
                            }
                            // After each accepted line, the stream position moves forward one byte
                            // before the next read.
                            fs.Position++;
                        }
                    }
                } while (fs.Position < fs.Length);
                fs.Dispose();
                fs = null;
            }
        }
    }
}
