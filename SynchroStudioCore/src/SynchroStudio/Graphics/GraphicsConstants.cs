namespace SynchroStudio.Graphics
{
    // The simulation's shared constants and tables (the program's name for the old VehicleUnitUnit, whose gVehTypes it
    // holds). Only what the built code uses: the vehicle and driver types (TFuelInfoManager's table per vehicle type,
    // TParamWnd, TVehicle).
    public static partial class GraphicsConstants
    {
        /// <summary>
        /// One table shared by the whole program; assigning a new one changes what every later
        /// reader sees.
        /// </summary>
        public static TVehicleTypes gVehTypes { get; set; } = new TVehicleTypes();

        // The background windows' limits of a background file (megabytes) and of an image (pixels), the simulation
        // constants' ones
        public static int SIM_MAX_BACK_FILE_SIZE => SynchroStudioCore.Common.Constants.SimConstants.SIM_MAX_BACK_FILE_SIZE;

        /// <summary>
        /// Read through on each access, so it always matches the simulation constant.
        /// </summary>
        public static int SIM_MAX_BACK_FILE_PIX_SIZE => SynchroStudioCore.Common.Constants.SimConstants.SIM_MAX_BACK_FILE_PIX_SIZE;
    }

    // The data tables of TFuelInfoManager.LoadInfo: fuel_data.csv, HC_data.csv, CO_data.csv, NOX_data.csv (the
    // emission tables are emmInfo[type, table - 2])
    public enum DataTableConstants
    {
        /// <summary>
        /// Numbering starts at 1 so that dtHC - 2 = 0 is the first emission table; renumbering
        /// shifts every emmInfo index.
        /// </summary>
        dtFuel = 1,
        dtHC = 2,
        dtCO = 3,
        dtNOX = 4
    }
}
