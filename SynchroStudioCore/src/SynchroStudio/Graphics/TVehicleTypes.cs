/*
 * Holds the ten vehicle types and ten driver types that a simulation draws from. It builds them
 * from built-in defaults overlaid by a network's settings, writes them back, and answers per-type
 * queries. LoadDriverVehicles is the entry point: it picks US or metric from the current network,
 * fills both arrays from the default tables and reads any overriding keys. It then derives the
 * yellow-reaction range and loads the acceleration tables through LoadAccelTables, which
 * GetMaxSpeedAccel needs first. GetNewVehType and GetNewPayment draw from the project's shared
 * random generator, so each call advances the sequence other callers see.
 */
using System;
using System.Globalization;
using System.IO;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Graphics
{
    // SimTraffic's vehicle and driver types (used by TVehicle, TSignalized, TParamWnd, VehicleViewModel, SimMapsetFrm,
    // TVehInfoBox). Ten vehicle types and ten driver types; their parameters are the scenario's
    // "Vehicles60"/"Drivers60" settings ("VehiclesM60"/"DriversM60" when metric, the sections ScenarioManagerModel
    // copies), else the defaults below (VehicleUnitUnit's def* tables). The acceleration rates are read from the file
    // accels.csv beside the program ("Read-only: Vehicle Acceleration Rates, edit file accels.csv"): one row per speed
    // (mph), one column per acceleration table (ft/s^2).
    public class TVehTypeInfo
    {
        public string name;
        public string shape;
        /// <summary>
        /// Relative weight of this type within its fleet: GetNewVehType picks a type with chance
        /// occurance divided by the sum of its fleet's weights, so a weight of 0 is never picked.
        /// </summary>
        public int occurance;
        public int length10;
        public int width10;
        public int fleet;
        public int occupancy10;
        public int tableIndex;
        /// <summary>
        /// percETC and percExact are compared with one draw of 100 in GetNewPayment, so they act as
        /// shares out of 100; whatever share is left pays cash.
        /// </summary>
        public int percETC;
        public int percExact;
    }

    public struct TDriverTypeInfo
    {
        public int AvgLaneChangeTime;
        /// <summary>
        /// begMark..endMark is the inclusive band of the 0..99 mark that selects this driver type
        /// in GetNewVehType; LoadDriverVehicles sets the band from the type index only, never from
        /// settings.
        /// </summary>
        public int begMark;
        public int endMark;
        public int gapFactor;
        public int greenReact10;
        public int headway0;
        public int headway20;
        public int headway50;
        public int headway80;
        public int LaneChangeVariance;
        public int mandFactor;
        public int mQueueDiffForDesiredLaneChange;
        public int mQueueDiffForMandatLaneChange;
        public int PositFactor;
        public int speedFactor100;
        public double yellowDecel;
        public int yellowReact10;
        public double yieldDecel;
    }

    public class TVehicleTypes
    {
        public const int TYPES_NUMBER = 10;
        public const string ACCEL_FILE_NAME = "accels.csv";

        // payment kinds given by GetNewPayment
        public const int PAY_CASH = 0, PAY_ETC = 1, PAY_EXACT = 2;

        // defaults (VehicleUnitUnit); [0, i] US, [1, i] metric
        private static readonly string[] defName = { "Car1", "Car2", "Truck SU", "SemiTrk1", "SemiTrk2", "Truck DB", "Bus", "Carpool1", "Carpool2", "" };
        private static readonly string[] defShape = { "Car", "Car", "Truck", "SemiTrk", "SemiTrk", "DBTruck", "Bus", "Car", "Car", "Car" };
        /// <summary>
        /// With the defaults each fleet's weights add to 100: cars (types 0, 1, 7, 8, 9) give
        /// 64+16+16+4+0 and heavy vehicles (types 2 to 6) give 60+10+5+5+20. Type 9 has weight 0
        /// and an empty name, so it is never drawn unless the settings give it a weight.
        /// </summary>
        private static readonly int[] defOccurance = { 64, 16, 60, 10, 5, 5, 20, 16, 4, 0 };
        private static readonly int[,] deflength10 = { { 160, 140, 350, 530, 530, 640, 400, 160, 140, 160 }, { 488, 426, 1067, 1616, 1616, 1950, 1220, 488, 426, 488 } };
        private static readonly int[,] defwidth10 = { { 60, 60, 80, 80, 80, 80, 80, 60, 60, 60 }, { 180, 180, 240, 240, 240, 240, 240, 180, 180, 180 } };
        private static readonly int[] deffleet = { 0, 0, 1, 1, 1, 1, 2, 3, 3, 0 };
        private static readonly int[] defoccupancy10 = { 13, 13, 12, 12, 12, 12, 200, 28, 28, 13 };
        /// <summary>
        /// One-based acceleration table numbers; GetMaxSpeedAccel clamps them into 1..the file's
        /// table count, so types 7 and 9 share table 1 and type 8 shares table 2.
        /// </summary>
        private static readonly int[] defTableIndex = { 1, 2, 3, 4, 5, 6, 7, 1, 2, 1 };
        private static readonly int[] defpercETC = { 10, 10, 5, 5, 5, 5, 20, 20, 20, 10 };
        private static readonly int[] defpercExact = { 20, 20, 0, 0, 0, 0, 0, 30, 30, 20 };

        private static readonly double[,] defyellowDecel = { { 12, 12, 12, 12, 12, 11, 10, 9, 8, 7 }, { 36, 36, 36, 36, 36, 33, 30, 27, 24, 21 } };
        private static readonly int[] defSpeedFactor100 = { 85, 88, 92, 95, 98, 102, 105, 108, 112, 115 };
        private static readonly double[,] defyieldDecel = { { 10, 9, 8, 7, 6, 5, 4, 4, 3, 3 }, { 30, 27, 24, 21, 18, 15, 12, 12, 9, 9 } };
        private static readonly int[] defyellowReact10 = { 7, 9, 10, 10, 12, 13, 13, 14, 14, 17 };
        private static readonly int[] defgreenReact10 = { 8, 7, 6, 6, 5, 5, 5, 4, 3, 2 };
        private static readonly int[] defHeadway0 = { 65, 63, 60, 58, 55, 45, 42, 40, 37, 35 };
        private static readonly int[] defHeadway20 = { 180, 170, 160, 150, 140, 120, 110, 100, 90, 80 };
        private static readonly int[] defHeadway50 = { 220, 200, 190, 180, 170, 150, 140, 130, 120, 100 };
        private static readonly int[] defHeadway80 = { 220, 200, 190, 180, 170, 150, 140, 130, 120, 100 };
        private static readonly int[] defGapFactor = { 115, 112, 110, 105, 100, 100, 95, 90, 88, 85 };
        private static readonly int[] DefMandFactor = { 200, 170, 150, 135, 110, 90, 80, 70, 60, 50 };
        private static readonly int[] DefPositFactor = { 150, 140, 130, 120, 110, 95, 90, 80, 70, 60 };
        private static readonly int[] defAvgLaneChangeTime = { 55, 50, 45, 40, 35, 30, 25, 20, 15, 10 };
        private static readonly int[] defLaneChangeVariance = { 10, 10, 10, 20, 20, 20, 30, 30, 30, 30 };
        // queue differences (vehicles) a driver accepts for a lane change; no table of the older units: the
        // cautious types (1) need the larger difference to leave their lane and accept the smaller one to
        // enter another
        private static readonly int[] defQueueDiffMandat = { 0, 0, 1, 1, 1, 1, 2, 2, 2, 3 };
        private static readonly int[] defQueueDiffDesired = { 3, 3, 3, 2, 2, 2, 2, 1, 1, 1 };

        /// <summary>
        /// Indexed by vehicle type 0..9; the constructor fills every slot so lookups never meet a
        /// null entry, but the fields stay empty until LoadDriverVehicles or Assign runs.
        /// </summary>
        public TVehTypeInfo[] vehTypes = new TVehTypeInfo[TYPES_NUMBER];
        /// <summary>
        /// Indexed by driver type; the entries are structs, so they must be copied out, changed and
        /// stored back, as LoadDriverVehicles does.
        /// </summary>
        public TDriverTypeInfo[] mDriverTypes = new TDriverTypeInfo[TYPES_NUMBER];
        /// <summary>
        /// Smallest and largest yellowReact10 over all ten driver types, recomputed at the end of
        /// each LoadDriverVehicles after the settings are applied; Assign copies them without
        /// recomputing.
        /// </summary>
        public int minYellowReact;
        public int maxYellowReact;
        public bool bMetric;

        // acceleration tables: mAccelSpeeds[row] mph, mAccelRates[row, table - 1] ft/s^2
        private double[] mAccelSpeeds = new double[0];
        /// <summary>
        /// GetMaxSpeedAccel needs LoadAccelTables to have filled these first; while they are empty
        /// its first index is out of range.
        /// </summary>
        private double[,] mAccelRates = new double[0, 0];

        public TVehicleTypes()
        {
            for (int i = 0; i < TYPES_NUMBER; i++)
                vehTypes[i] = new TVehTypeInfo();
        }

        /// <summary>
        /// Makes this instance an independent copy of src: new vehicle type objects, driver structs
        /// copied by value and cloned acceleration arrays, so later edits to either side do not
        /// reach the other.
        /// </summary>
        public void Assign(TVehicleTypes src)
        {
            for (int i = 0; i < TYPES_NUMBER; i++)
            {
                TVehTypeInfo s = src.vehTypes[i];
                vehTypes[i] = new TVehTypeInfo
                {
                    name = s.name, shape = s.shape, occurance = s.occurance, length10 = s.length10, width10 = s.width10,
                    fleet = s.fleet, occupancy10 = s.occupancy10, tableIndex = s.tableIndex, percETC = s.percETC, percExact = s.percExact
                };
                mDriverTypes[i] = src.mDriverTypes[i];
            }
            minYellowReact = src.minYellowReact;
            maxYellowReact = src.maxYellowReact;
            bMetric = src.bMetric;
            mAccelSpeeds = (double[])src.mAccelSpeeds.Clone();
            mAccelRates = (double[,])src.mAccelRates.Clone();
        }

        // bDefaults: the default types (the Defaults button); else the scenario's settings over the defaults
        public void LoadDriverVehicles(bool bDefaults)
        {
            // bMetric must be set before VehiclesSection and DriversSection are called below,
            // since both choose the section name from it; with no current network the US defaults
            // are used and the settings are skipped.
            CoreNetwork net = SynchroDesktopSession.ProjectModel.CurrentNet;
            bMetric = net != null && net.mIsMetric;
            int m = bMetric ? 1 : 0;
            for (int i = 0; i < TYPES_NUMBER; i++)
            {
                vehTypes[i] = new TVehTypeInfo
                {
                    name = defName[i], shape = defShape[i], occurance = defOccurance[i], length10 = deflength10[m, i],
                    width10 = defwidth10[m, i], fleet = deffleet[i], occupancy10 = defoccupancy10[i], tableIndex = defTableIndex[i],
                    percETC = defpercETC[i], percExact = defpercExact[i]
                };
                // The marks split 0..99 into ten bands of ten: for i = 3, begMark = 30 and endMark
                // = 4 * 100 / 10 - 1 = 39. The defaults are rebuilt on every call, so only keys
                // present in the settings override them.
                mDriverTypes[i] = new TDriverTypeInfo
                {
                    begMark = i * 100 / TYPES_NUMBER, endMark = (i + 1) * 100 / TYPES_NUMBER - 1,
                    yellowDecel = defyellowDecel[m, i], yieldDecel = defyieldDecel[m, i], speedFactor100 = defSpeedFactor100[i],
                    yellowReact10 = defyellowReact10[i], greenReact10 = defgreenReact10[i],
                    headway0 = defHeadway0[i], headway20 = defHeadway20[i], headway50 = defHeadway50[i], headway80 = defHeadway80[i],
                    gapFactor = defGapFactor[i], mandFactor = DefMandFactor[i], PositFactor = DefPositFactor[i],
                    AvgLaneChangeTime = defAvgLaneChangeTime[i], LaneChangeVariance = defLaneChangeVariance[i],
                    mQueueDiffForMandatLaneChange = defQueueDiffMandat[i], mQueueDiffForDesiredLaneChange = defQueueDiffDesired[i]
                };
            }

            // With bDefaults the settings are not read at all, so the caller gets the built-in
            // values even where the network has its own.
            if (!bDefaults && net != null)
            {
                using (ISimSettings ini = SynchroDesktopSession.ProjectModel.CurrentProject.CreateNetIniFileObject())
                {
                    // Each section is chosen once: the network's own section when it exists, else
                    // the shared base section. A key missing from the chosen section keeps the
                    // default passed as the fallback.
                    string vehSect = SectionFor(ini, VehiclesSection(), net);
                    string drvSect = SectionFor(ini, DriversSection(), net);
                    for (int i = 0; i < TYPES_NUMBER; i++)
                    {
                        // TVehTypeInfo is a class, so v is the array's own object and the
                        // assignments below change it in place.
                        TVehTypeInfo v = vehTypes[i];
                        v.name = ini.ReadString(vehSect, "Name" + i, v.name);
                        v.shape = ini.ReadString(vehSect, "Shape" + i, v.shape);
                        v.occurance = ini.ReadInteger(vehSect, "Occurance" + i, v.occurance);
                        v.length10 = ini.ReadInteger(vehSect, "Length" + i, v.length10);
                        v.width10 = ini.ReadInteger(vehSect, "Width" + i, v.width10);
                        v.fleet = ini.ReadInteger(vehSect, "Fleet" + i, v.fleet);
                        v.occupancy10 = ini.ReadInteger(vehSect, "Occupancy" + i, v.occupancy10);
                        v.tableIndex = ini.ReadInteger(vehSect, "Table" + i, v.tableIndex);
                        v.percETC = ini.ReadInteger(vehSect, "ETC" + i, v.percETC);
                        v.percExact = ini.ReadInteger(vehSect, "Exact" + i, v.percExact);

                        // d is a copy of the struct; the writes below reach the array only through
                        // the store at the end of the loop body.
                        TDriverTypeInfo d = mDriverTypes[i];
                        d.yellowDecel = ini.ReadFloat(drvSect, "YellowDecel" + i, d.yellowDecel);
                        d.yieldDecel = ini.ReadFloat(drvSect, "YieldDecel" + i, d.yieldDecel);
                        d.speedFactor100 = ini.ReadInteger(drvSect, "SpeedFactor" + i, d.speedFactor100);
                        d.yellowReact10 = ini.ReadInteger(drvSect, "YellowReact" + i, d.yellowReact10);
                        d.greenReact10 = ini.ReadInteger(drvSect, "GreenReact" + i, d.greenReact10);
                        d.headway0 = ini.ReadInteger(drvSect, "Headway0_" + i, d.headway0);
                        d.headway20 = ini.ReadInteger(drvSect, "Headway20_" + i, d.headway20);
                        d.headway50 = ini.ReadInteger(drvSect, "Headway50_" + i, d.headway50);
                        d.headway80 = ini.ReadInteger(drvSect, "Headway80_" + i, d.headway80);
                        d.gapFactor = ini.ReadInteger(drvSect, "GapFactor" + i, d.gapFactor);
                        d.mandFactor = ini.ReadInteger(drvSect, "MandFactor" + i, d.mandFactor);
                        d.PositFactor = ini.ReadInteger(drvSect, "PositFactor" + i, d.PositFactor);
                        d.AvgLaneChangeTime = ini.ReadInteger(drvSect, "LaneChangeTime" + i, d.AvgLaneChangeTime);
                        d.LaneChangeVariance = ini.ReadInteger(drvSect, "LaneChangeVariance" + i, d.LaneChangeVariance);
                        d.mQueueDiffForMandatLaneChange = ini.ReadInteger(drvSect, "QueueDiffMandat" + i, d.mQueueDiffForMandatLaneChange);
                        d.mQueueDiffForDesiredLaneChange = ini.ReadInteger(drvSect, "QueueDiffDesired" + i, d.mQueueDiffForDesiredLaneChange);
                        // Without this store every driver setting just read would be lost.
                        mDriverTypes[i] = d;
                    }
                }
            }

            // Starting from the extremes lets the first driver type set both bounds; with the
            // defaults the result is 7 and 17.
            minYellowReact = int.MaxValue;
            maxYellowReact = int.MinValue;
            foreach (TDriverTypeInfo d in mDriverTypes)
            {
                minYellowReact = Math.Min(minYellowReact, d.yellowReact10);
                maxYellowReact = Math.Max(maxYellowReact, d.yellowReact10);
            }
            // The acceleration file is read on every load, defaults included, from the program's
            // base directory. A missing file or one with no usable rows makes this call throw
            // after the type tables have already been replaced.
            LoadAccelTables(Path.Combine(AppContext.BaseDirectory, ACCEL_FILE_NAME));
        }

        /// <summary>
        /// Writes every vehicle and driver type to the current network's own sections, never to the
        /// base sections, so the next LoadDriverVehicles finds them through SectionFor. The marks,
        /// the yellow-reaction bounds and the acceleration tables are not written, and nothing is
        /// written without a network.
        /// </summary>
        public void SaveDriverVehicles()
        {
            CoreNetwork net = SynchroDesktopSession.ProjectModel.CurrentNet;
            if (net == null)
                return;
            using (ISimSettings ini = SynchroDesktopSession.ProjectModel.CurrentProject.CreateNetIniFileObject())
            {
                string vehSect = VehiclesSection() + "-" + net.NetworkID.ToString("B");
                string drvSect = DriversSection() + "-" + net.NetworkID.ToString("B");
                for (int i = 0; i < TYPES_NUMBER; i++)
                {
                    TVehTypeInfo v = vehTypes[i];
                    ini.WriteString(vehSect, "Name" + i, v.name);
                    ini.WriteString(vehSect, "Shape" + i, v.shape);
                    ini.WriteInteger(vehSect, "Occurance" + i, v.occurance);
                    ini.WriteInteger(vehSect, "Length" + i, v.length10);
                    ini.WriteInteger(vehSect, "Width" + i, v.width10);
                    ini.WriteInteger(vehSect, "Fleet" + i, v.fleet);
                    ini.WriteInteger(vehSect, "Occupancy" + i, v.occupancy10);
                    ini.WriteInteger(vehSect, "Table" + i, v.tableIndex);
                    ini.WriteInteger(vehSect, "ETC" + i, v.percETC);
                    ini.WriteInteger(vehSect, "Exact" + i, v.percExact);

                    TDriverTypeInfo d = mDriverTypes[i];
                    // The decimals are written as invariant-culture text, so the user's culture
                    // cannot put a decimal comma into the file.
                    ini.WriteString(drvSect, "YellowDecel" + i, d.yellowDecel.ToString(CultureInfo.InvariantCulture));
                    ini.WriteString(drvSect, "YieldDecel" + i, d.yieldDecel.ToString(CultureInfo.InvariantCulture));
                    ini.WriteInteger(drvSect, "SpeedFactor" + i, d.speedFactor100);
                    ini.WriteInteger(drvSect, "YellowReact" + i, d.yellowReact10);
                    ini.WriteInteger(drvSect, "GreenReact" + i, d.greenReact10);
                    ini.WriteInteger(drvSect, "Headway0_" + i, d.headway0);
                    ini.WriteInteger(drvSect, "Headway20_" + i, d.headway20);
                    ini.WriteInteger(drvSect, "Headway50_" + i, d.headway50);
                    ini.WriteInteger(drvSect, "Headway80_" + i, d.headway80);
                    ini.WriteInteger(drvSect, "GapFactor" + i, d.gapFactor);
                    ini.WriteInteger(drvSect, "MandFactor" + i, d.mandFactor);
                    ini.WriteInteger(drvSect, "PositFactor" + i, d.PositFactor);
                    ini.WriteInteger(drvSect, "LaneChangeTime" + i, d.AvgLaneChangeTime);
                    ini.WriteInteger(drvSect, "LaneChangeVariance" + i, d.LaneChangeVariance);
                    ini.WriteInteger(drvSect, "QueueDiffMandat" + i, d.mQueueDiffForMandatLaneChange);
                    ini.WriteInteger(drvSect, "QueueDiffDesired" + i, d.mQueueDiffForDesiredLaneChange);
                }
            }
        }

        // file: header row, then "speed (mph), rate of table 1 (ft/s^2), rate of table 2, ..."
        public void LoadAccelTables(string fileName)
        {
            // File.ReadAllLines throws when the file is missing; nothing below is reached then,
            // and the previous tables stay.
            string[] lines = File.ReadAllLines(fileName);
            int rows = 0;
            // The header row fixes the number of tables as its column count minus the speed
            // column: "mph,T1,T2" gives 2. Data rows start at index 1.
            int tables = lines.Length > 0 ? lines[0].Split(',').Length - 1 : 0;
            var speeds = new double[lines.Length];
            var rates = new double[lines.Length, tables];
            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].Split(',');
                // Rows with too few cells, blank lines among them, are skipped, and cells beyond
                // the header's count are ignored. A cell that is not a number makes double.Parse
                // throw.
                if (cells.Length < tables + 1)
                    continue;
                // A row "10,9.5,7" stores speed 10 in speeds[rows], with 9.5 and 7 as the rates of
                // tables 1 and 2.
                speeds[rows] = double.Parse(cells[0], CultureInfo.InvariantCulture);
                for (int t = 0; t < tables; t++)
                    rates[rows, t] = double.Parse(cells[t + 1], CultureInfo.InvariantCulture);
                rows++;
            }
            // Throwing here, before the fields are replaced, leaves any earlier tables in place.
            if (rows == 0)
                throw new InvalidDataException("No acceleration rates in " + fileName);
            // Trims the buffers to exactly rows entries, so mAccelSpeeds.Length is the row count
            // GetMaxSpeedAccel searches.
            mAccelSpeeds = new double[rows];
            mAccelRates = new double[rows, tables];
            for (int r = 0; r < rows; r++)
            {
                mAccelSpeeds[r] = speeds[r];
                for (int t = 0; t < tables; t++)
                    mAccelRates[r, t] = rates[r, t];
            }
        }

        // maximum acceleration of the vehicle type at speed (speed in 0.1 ft/s, metric 0.1 dm/s; the rate in ft/s^2,
        // metric dm/s^2, which is the speed gained in one 0.1 s tick), interpolated in the type's table
        public double GetMaxSpeedAccel(int vehType, double speed)
        {
            // Clamps the type's one-based table number into 1..the table count and makes it
            // zero-based: with three tables, 0 and 1 both give column 0 and 7 gives column 2.
            int table = Math.Min(Math.Max(vehTypes[vehType].tableIndex, 1), mAccelRates.GetLength(1)) - 1;
            // Converts to mph to match the file: a US speed of 440 gives 440 / 10 * 3600 / 5280 =
            // 30 mph. In metric, speed * 0.01 is in m/s, so 1341 gives about 30 mph.
            double mph = bMetric ? speed * 0.01 * 3600.0 / 1609.344 : speed / 10.0 * 3600.0 / 5280.0;
            int last = mAccelSpeeds.Length - 1;
            double rate;
            // Speeds below the first row or above the last take those rows' rates, so there is no
            // extrapolation.
            if (mph <= mAccelSpeeds[0])
                rate = mAccelRates[0, table];
            else if (mph >= mAccelSpeeds[last])
                rate = mAccelRates[last, table];
            else
            {
                // The search needs the file's speeds in ascending order; because mph lies strictly
                // between the first and last speeds, it stops by the last row.
                int r = 1;
                while (mAccelSpeeds[r] < mph)
                    r++;
                // Linear interpolation between the rows around mph: rows at 20 and 40 mph with
                // rates 8 and 6 give f = 0.5 at 30 mph and a rate of 7.
                double f = (mph - mAccelSpeeds[r - 1]) / (mAccelSpeeds[r] - mAccelSpeeds[r - 1]);
                rate = mAccelRates[r - 1, table] + f * (mAccelRates[r, table] - mAccelRates[r - 1, table]);
            }
            // One foot is 3.048 decimetres, so the metric result is the table rate turned into
            // dm/s^2.
            return bMetric ? rate * 3.048 : rate;
        }

        public int GetSpeedFactor(int driverType)
        {
            return mDriverTypes[driverType].speedFactor100;
        }

        public double GetYellowDecelRate(int driverType)
        {
            return mDriverTypes[driverType].yellowDecel;
        }

        public int GetVehicleLength10(int vehType)
        {
            return vehTypes[vehType].length10;
        }

        public int GetWidth(int vehType)
        {
            return vehTypes[vehType].width10;
        }

        public string GetName(int vehType)
        {
            return vehTypes[vehType].name;
        }

        // fleets: 0 car, 1 truck, 2 bus, 3 carpool; trucks and buses are the heavy vehicles
        public eFleet GetFleetEnum(int vehType)
        {
            // Carpool (3) and car (0) both count as FL_CAR, as does any fleet number other than 1
            // or 2.
            int fleet = vehTypes[vehType].fleet;
            return fleet == 1 || fleet == 2 ? eFleet.FL_HV : eFleet.FL_CAR;
        }

        // a vehicle type of the fleet by the types' occurrences, and a driver type by the driver marks
        public int GetNewVehType(ref int driverType, eFleet fl)
        {
            DelphiRandom rnd = SynchroDesktopSession.ProjectModel.Random;
            int total = 0;
            for (int i = 0; i < TYPES_NUMBER; i++)
                if (GetFleetEnum(i) == fl)
                    total += vehTypes[i].occurance;

            // Fallback when the fleet's weights add to 0: type 2 for heavy vehicles, type 0
            // otherwise.
            int result = fl == eFleet.FL_HV ? 2 : 0;
            if (total > 0)
            {
                // Walks the fleet's types, subtracting each weight until the draw falls below one.
                // For cars with the defaults, a draw of 75 passes type 0 (75 - 64 = 11) and stops
                // at type 1, since 11 < 16.
                int pick = rnd.Random(total);
                for (int i = 0; i < TYPES_NUMBER; i++)
                {
                    if (GetFleetEnum(i) != fl)
                        continue;
                    if (pick < vehTypes[i].occurance)
                    {
                        result = i;
                        break;
                    }
                    pick -= vehTypes[i].occurance;
                }
            }

            // The driver type is drawn apart from the vehicle type: with the default bands a mark
            // of 37 gives driver type 3.
            int mark = rnd.Random(100);
            // Used when no band holds the mark, so a gap in the bands falls to the last driver
            // type.
            driverType = TYPES_NUMBER - 1;
            for (int i = 0; i < TYPES_NUMBER; i++)
            {
                if (mark >= mDriverTypes[i].begMark && mark <= mDriverTypes[i].endMark)
                {
                    driverType = i;
                    break;
                }
            }
            return result;
        }

        public int GetNewPayment(int vehType)
        {
            // One draw decides the payment: with percETC 10 and percExact 20, draws below 10 give
            // ETC, 10 to 29 give exact and 30 or more give cash.
            int r = SynchroDesktopSession.ProjectModel.Random.Random(100);
            if (r < vehTypes[vehType].percETC)
                return PAY_ETC;
            if (r < vehTypes[vehType].percETC + vehTypes[vehType].percExact)
                return PAY_EXACT;
            return PAY_CASH;
        }

        /// <summary>
        /// Reads bMetric, so the name follows whatever the last LoadDriverVehicles or Assign set.
        /// </summary>
        private string VehiclesSection()
        {
            return bMetric ? "VehiclesM60" : "Vehicles60";
        }

        private string DriversSection()
        {
            return bMetric ? "DriversM60" : "Drivers60";
        }

        // the scenario's section when it has one, else the base section (as ScenarioManagerModel copies them)
        private static string SectionFor(ISimSettings ini, string baseSection, CoreNetwork net)
        {
            // The network-specific name is the base name, a hyphen and NetworkID formatted with
            // "B", the same form SaveDriverVehicles writes.
            string scenarioSection = baseSection + "-" + net.NetworkID.ToString("B");
            return ini.SectionExists(scenarioSection) ? scenarioSection : baseSection;
        }
    }
}
