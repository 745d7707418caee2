using System;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.Interfaces;

namespace SynchroStudio.Graphics
{
    // The program's network manager (TNetworkManager): the drawing's hold on the project's active network. It
    // keeps the map settings of the network (terrain item colours for screen [0, i] and print [1, i], sizes in
    // network units, visibility, the SimTraffic vehicle and signal-state colours, intersection radii, the Bing
    // zoom), reads and writes them in the project's settings file (section "STMap60-{scenario}", else "STMap60",
    // as the scenario manager copies them), keeps the map anchors, the dirty/invalid state of the drawing, and
    // converts its lengths when the project changes units. The scene, the graphical nodes and the SimTraffic
    // vehicles are added in other parts of this class.
    public partial class TNetworkManager : INetManager
    {
        /// <summary>
        /// Fixes the width of the colour, visibility and layer arrays; every default row below must
        /// have this many entries.
        /// </summary>
        public const int SIM_NUM_TERRAIN_ITEMS = 15;
        public const int SIM_NUM_VEH_COLORS = 16;
        public const int SIM_NUM_ST_COLORS = 7;
        /// <summary>
        /// The scenario's own section is this name, a '-' and the network id in "B" format (braces
        /// around the GUID).
        /// </summary>
        public const string MAP_SETTINGS_SECTION = "STMap60";

        // Delphi TColor values ($00BBGGRR).
        private const int clBlack = 0x000000, clWhite = 0xFFFFFF, clGray = 0x808080, clSilver = 0xC0C0C0,
            clRed = 0x0000FF, clLime = 0x00FF00, clGreen = 0x008000, clYellow = 0x00FFFF, clBlue = 0xFF0000,
            clNavy = 0x800000, clMaroon = 0x000080, clOlive = 0x008080, clPurple = 0x800080, clTeal = 0x808000,
            clFuchsia = 0xFF00FF, clAqua = 0xFFFF00, clDkGray = 0x404040, clCream = 0xF0FBFF, clOrange = 0x00A5FF;

        // Items: 0 background, 1 street names, 2 node numbers, 3 lane lines, 4 stop bars, 5 curbs, 6 crosswalks,
        // 7 medians, 8 detectors, 9 signals, 10 signs, 11 buildings, 12 link arrows, 13 bus stops, 14 other lines.
        private static readonly int[,] defTerrainColors =
        {
            { 0xE8EEF0, clBlack, clNavy, clWhite, clWhite, clDkGray, clWhite, 0x70A070, clAqua, clRed, clMaroon, 0xB0B0B0, clBlue, clOrange, clGray },
            { clWhite, clBlack, clBlack, clBlack, clBlack, clBlack, clGray, clGray, clGray, clBlack, clBlack, clSilver, clBlack, clGray, clGray }
        };
        /// <summary>
        /// Same layout as the defaults: row 0 is the screen, row 1 is print, one column per item.
        /// Its print row equals the defaults' print row.
        /// </summary>
        private static readonly int[,] classicTerrainColors =
        {
            { clWhite, clBlack, clBlue, clBlack, clBlack, clBlack, clGray, clGreen, clTeal, clRed, clRed, clSilver, clBlack, clPurple, clGray },
            { clWhite, clBlack, clBlack, clBlack, clBlack, clBlack, clGray, clGray, clGray, clBlack, clBlack, clSilver, clBlack, clGray, clGray }
        };
        // sizes in feet; a metric network holds them in decimeters
        private static readonly double[] defTerrainSizes = { 0, 12, 12, 0.5, 2, 0.5, 10, 2, 6, 3, 0, 0, 0, 2, 4, 0.5 };
        private static readonly bool[] defTerrainVisible = { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
        // vehicle colours by vehicle type / driver type / movement (1..12, 0 unused, 13.. user)
        private static readonly int[] defVehColors =
            { clBlack, clBlue, clNavy, clRed, clMaroon, clPurple, clGreen, clOlive, clTeal, clFuchsia, clOrange, clGray, clDkGray, clBlack, clBlack, clBlack };
        // green, yellow, red, protected green, permitted green, flashing yellow, flashing red
        private static readonly int[] defStColors = { clLime, clYellow, clRed, clGreen, 0x90EE90, clOrange, clFuchsia };
        /// <summary>
        /// In feet; UpdateToMapDefaults scales them by adjust into network units.
        /// </summary>
        private const short DEF_INT_RAD = 30, DEF_INT_RAD_U = 15;

        /// <summary>
        /// May be null: GetNet then gives null, and no settings are loaded or saved.
        /// </summary>
        private readonly TCProject mProject;

        /// <summary>
        /// Row 0 holds screen colours and row 1 print colours; CopyNetTerrainData copies both rows
        /// as one flat block.
        /// </summary>
        public int[,] mNetTerrainItemsColors = new int[2, SIM_NUM_TERRAIN_ITEMS];
        /// <summary>
        /// One entry more than the items; every loop over it uses its Length, so defTerrainSizes
        /// needs at least that many entries.
        /// </summary>
        public double[] mNetTerrainItemsSizes = new double[SIM_NUM_TERRAIN_ITEMS + 1];
        public bool[] mNetTerrainItemsVisible = new bool[SIM_NUM_TERRAIN_ITEMS];
        public bool mNetTerrainBitmapVisible;
        public int[,] msVehColors = new int[2, SIM_NUM_VEH_COLORS];
        public int[,] msStColors = new int[2, SIM_NUM_ST_COLORS];
        public int vehColors;
        public int bVehSignal;
        /// <summary>
        /// Held in network units (feet, or decimeters on a metric network) as a short.
        /// </summary>
        public short IntRad;
        public short IntRadU;
        public SIM_BingMapZoomEnum mBingMapZoomLevel;
        public SynchroPoint mBingMapAnchorPoint;
        public LatLon mBingMapAnchorLatLon;
        public bool bDirty;
        public bool bInvalid;
        public TVehicleTypes mVehicleTypes = new TVehicleTypes();

        /// <summary>
        /// mProject is assigned first because UpdateToMapDefaults reads the active network's units
        /// through it.
        /// </summary>
        public TNetworkManager(TCProject aProject)
        {
            mProject = aProject;
            mBingMapAnchorPoint = new SynchroPoint(GrapHelpUnitUnit.SIM_INVALID_INTEGER, GrapHelpUnitUnit.SIM_INVALID_INTEGER);
            if (aProject != null)
            {
                mBingMapAnchorLatLon = aProject.saveBingAnchorLatLon;
                // A saved anchor of (0, 0) counts as none, and the invalid sentinel stays.
                if (aProject.saveBingAnchorPoint.X != 0 || aProject.saveBingAnchorPoint.Y != 0)
                {
                    mBingMapAnchorPoint = aProject.saveBingAnchorPoint;
                }
            }
            // Defaults go in before the file is read: every read uses the current value as its
            // fallback, so keys missing from the file keep the defaults.
            UpdateToMapDefaults();
            if (aProject != null && aProject.ProjectModel?.SimSettingsManager != null)
            {
                LoadMapSettingsFromINI(false);
            }
        }

        // The network drawn: the project's active network (scenario).
        public CoreNetwork GetNet()
        {
            return mProject?.ActiveNetwork;
        }

        public bool NetIsMetric()
        {
            CoreNetwork net = GetNet();
            return net != null && net.mIsMetric;
        }

        // Network units per foot: heights and sizes given in feet are multiplied by it (metric networks are in decimeters).
        public double adjust => NetIsMetric() ? 1 / GrapHelpUnitUnit.DECIMETER_TO_FEET : 1.0;

        // The drawing must be made again (map settings or the network changed).
        public void SetDirty()
        {
            bDirty = true;
        }

        // The network has an error the drawing cannot show (e.g. volume without lanes): the drawing is made again
        // and shows it invalid until it is made from a correct network.
        public void SetInvalid()
        {
            bInvalid = true;
            bDirty = true;
        }

        // Default colours, sizes, visibility, radii and Bing zoom (the map settings window's Defaults button).
        public void UpdateToMapDefaults()
        {
            // The units are taken from the active network at call time. On a foot network, IntRad
            // is 30 and IntRadU is 15.
            double unit = adjust;
            for (int i = 0; i < SIM_NUM_TERRAIN_ITEMS; i++)
            {
                mNetTerrainItemsColors[0, i] = defTerrainColors[0, i];
                mNetTerrainItemsColors[1, i] = defTerrainColors[1, i];
                mNetTerrainItemsVisible[i] = defTerrainVisible[i];
            }
            for (int i = 0; i < mNetTerrainItemsSizes.Length; i++)
            {
                mNetTerrainItemsSizes[i] = defTerrainSizes[i] * unit;
            }
            for (int p = 0; p < 2; p++)
            {
                // The print row of vehicle colours is all black, while the signal-state colours
                // are the same in both rows.
                for (int i = 0; i < SIM_NUM_VEH_COLORS; i++) msVehColors[p, i] = p == 0 ? defVehColors[i] : clBlack;
                for (int i = 0; i < SIM_NUM_ST_COLORS; i++) msStColors[p, i] = defStColors[i];
            }
            mNetTerrainBitmapVisible = true;
            vehColors = 0;
            bVehSignal = 1;
            // Rounding is to even: a product of exactly 14.5 becomes 14, and 15.5 becomes 16.
            IntRad = (short)Math.Round(DEF_INT_RAD * unit, MidpointRounding.ToEven);
            IntRadU = (short)Math.Round(DEF_INT_RAD_U * unit, MidpointRounding.ToEven);
            mBingMapZoomLevel = SIM_BingMapZoomEnum.BING_ZOOM_MED;
            SetDirty();
        }

        // The classic colour scheme (white background, black lines); sizes and visibility stay.
        public void LoadClassicMapColorSettingsFromConstants()
        {
            // Sizes, visibility and the vehicle and signal colours are left as they are.
            for (int i = 0; i < SIM_NUM_TERRAIN_ITEMS; i++)
            {
                mNetTerrainItemsColors[0, i] = classicTerrainColors[0, i];
                mNetTerrainItemsColors[1, i] = classicTerrainColors[1, i];
            }
            SetDirty();
        }

        private string ScenarioSection()
        {
            CoreNetwork net = GetNet();
            return net == null ? MAP_SETTINGS_SECTION : MAP_SETTINGS_SECTION + "-" + net.NetworkID.ToString("B");
        }

        private ISimSettings OpenSettings(bool bDefaults)
        {
            // The callers return early on null, so with no project nothing is read or written.
            if (mProject == null) return null;
            return bDefaults ? mProject.ProjectModel.SimSettingsManager.GetSettingsForDefaults() : mProject.CreateNetIniFileObject();
        }

        // Reads the map settings of the active scenario (else the project's common ones) over the current values;
        // bDefaults: from the settings of new networks instead of the project's.
        public void LoadMapSettingsFromINI(bool bDefaults)
        {
            // `using` accepts a null object and then skips Dispose, so the null check can sit
            // inside.
            using (ISimSettings ini = OpenSettings(bDefaults))
            {
                if (ini == null) return;
                string sect = ScenarioSection();
                // Falls back to the common section only when the scenario's section is missing
                // entirely; inside a present section, a missing key keeps the current value rather
                // than being read from the common one.
                if (!ini.SectionExists(sect))
                {
                    sect = MAP_SETTINGS_SECTION;
                    if (!ini.SectionExists(sect)) return;
                }
                for (int i = 0; i < SIM_NUM_TERRAIN_ITEMS; i++)
                {
                    mNetTerrainItemsColors[0, i] = ini.ReadInteger(sect, "Color" + i, mNetTerrainItemsColors[0, i]);
                    mNetTerrainItemsColors[1, i] = ini.ReadInteger(sect, "PrnColor" + i, mNetTerrainItemsColors[1, i]);
                    mNetTerrainItemsVisible[i] = ini.ReadBool(sect, "Show" + i, mNetTerrainItemsVisible[i]);
                }
                for (int i = 0; i < mNetTerrainItemsSizes.Length; i++)
                {
                    mNetTerrainItemsSizes[i] = ini.ReadFloat(sect, "Size" + i, mNetTerrainItemsSizes[i]);
                }
                for (int p = 0; p < 2; p++)
                {
                    for (int i = 0; i < SIM_NUM_VEH_COLORS; i++)
                        msVehColors[p, i] = ini.ReadInteger(sect, "VehColor" + p + "_" + i, msVehColors[p, i]);
                    for (int i = 0; i < SIM_NUM_ST_COLORS; i++)
                        msStColors[p, i] = ini.ReadInteger(sect, "StColor" + p + "_" + i, msStColors[p, i]);
                }
                mNetTerrainBitmapVisible = ini.ReadBool(sect, "ShowBitmap", mNetTerrainBitmapVisible);
                vehColors = ini.ReadInteger(sect, "VehColors", vehColors);
                bVehSignal = ini.ReadInteger(sect, "VehSignal", bVehSignal);
                IntRad = (short)ini.ReadInteger(sect, "IntRad", IntRad);
                IntRadU = (short)ini.ReadInteger(sect, "IntRadU", IntRadU);
                mBingMapZoomLevel = (SIM_BingMapZoomEnum)ini.ReadInteger(sect, "BingZoom", (int)mBingMapZoomLevel);
            }
            // Reached only after a section was read; the early returns leave bDirty as it was.
            SetDirty();
        }

        // Writes the map settings of the active scenario into the project's settings file.
        public void SaveMapSettings()
        {
            // Always writes the scenario's own section, so after the first save, loads prefer it
            // to the common one.
            using (ISimSettings ini = OpenSettings(false))
            {
                if (ini == null) return;
                string sect = ScenarioSection();
                for (int i = 0; i < SIM_NUM_TERRAIN_ITEMS; i++)
                {
                    ini.WriteInteger(sect, "Color" + i, mNetTerrainItemsColors[0, i]);
                    ini.WriteInteger(sect, "PrnColor" + i, mNetTerrainItemsColors[1, i]);
                    ini.WriteBool(sect, "Show" + i, mNetTerrainItemsVisible[i]);
                }
                for (int i = 0; i < mNetTerrainItemsSizes.Length; i++)
                {
                    // "R" in the invariant culture keeps every digit and writes '.' whatever the
                    // user's locale.
                    ini.WriteString(sect, "Size" + i, mNetTerrainItemsSizes[i].ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                }
                for (int p = 0; p < 2; p++)
                {
                    for (int i = 0; i < SIM_NUM_VEH_COLORS; i++)
                        ini.WriteInteger(sect, "VehColor" + p + "_" + i, msVehColors[p, i]);
                    for (int i = 0; i < SIM_NUM_ST_COLORS; i++)
                        ini.WriteInteger(sect, "StColor" + p + "_" + i, msStColors[p, i]);
                }
                ini.WriteBool(sect, "ShowBitmap", mNetTerrainBitmapVisible);
                ini.WriteInteger(sect, "VehColors", vehColors);
                ini.WriteInteger(sect, "VehSignal", bVehSignal);
                ini.WriteInteger(sect, "IntRad", IntRad);
                ini.WriteInteger(sect, "IntRadU", IntRadU);
                ini.WriteInteger(sect, "BingZoom", (int)mBingMapZoomLevel);
            }
        }

        // The vehicle and driver types of the network (its scenario's settings over the defaults).
        public void SetupVehicleConsts()
        {
            mVehicleTypes.LoadDriverVehicles(false);
        }

        public void SetBingAnchor(LatLon aBingLatLon)
        {
            mBingMapAnchorLatLon = aBingLatLon;
            SetDirty();
        }

        public LatLon GetBingAnchor()
        {
            return mBingMapAnchorLatLon;
        }

        public void SetMapAnchor(SynchroPoint aMapPoint)
        {
            mBingMapAnchorPoint = aMapPoint;
            SetDirty();
        }

        public SynchroPoint GetMapAnchor()
        {
            return mBingMapAnchorPoint;
        }

        // The undo copy of the drawing's settings (UndoRedoHelper keeps a manager of the old project).
        public void CopyNetTerrainData(INetManager src)
        {
            // A source that is not a TNetworkManager (or is null) changes nothing and leaves
            // bDirty alone.
            if (!(src is TNetworkManager from)) return;
            // Array.Copy treats the [2, n] arrays as flat (row 0, then row 1), which works because
            // both managers have the same fixed shapes.
            Array.Copy(from.mNetTerrainItemsColors, mNetTerrainItemsColors, mNetTerrainItemsColors.Length);
            Array.Copy(from.mNetTerrainItemsSizes, mNetTerrainItemsSizes, mNetTerrainItemsSizes.Length);
            Array.Copy(from.mNetTerrainItemsVisible, mNetTerrainItemsVisible, mNetTerrainItemsVisible.Length);
            Array.Copy(from.msVehColors, msVehColors, msVehColors.Length);
            Array.Copy(from.msStColors, msStColors, msStColors.Length);
            mNetTerrainBitmapVisible = from.mNetTerrainBitmapVisible;
            vehColors = from.vehColors;
            bVehSignal = from.bVehSignal;
            IntRad = from.IntRad;
            IntRadU = from.IntRadU;
            mBingMapZoomLevel = from.mBingMapZoomLevel;
            // The anchors are copied as they stand, in the source's network units.
            mBingMapAnchorPoint = from.mBingMapAnchorPoint;
            mBingMapAnchorLatLon = from.mBingMapAnchorLatLon;
            SetDirty();
        }

        // A node's references changed (renumbered, added or removed): its drawing is made again.
        public void UpdateReferences(int i)
        {
            SetDirty();
        }

        // The project changed units (fact: new units per old unit): lengths kept in network units follow.
        public void ConvertUnits(double fact)
        {
            // Rounding is to even: with fact 0.25, an IntRad of 30 gives 7.5 and becomes 8; with
            // fact 0.5, an IntRadU of 13 gives 6.5 and becomes 6.
            for (int i = 0; i < mNetTerrainItemsSizes.Length; i++)
            {
                mNetTerrainItemsSizes[i] *= fact;
            }
            IntRad = (short)Math.Round(IntRad * fact, MidpointRounding.ToEven);
            IntRadU = (short)Math.Round(IntRadU * fact, MidpointRounding.ToEven);
            // An anchor still holding the invalid sentinel is not scaled; only X is tested, and Y
            // follows it.
            if (mBingMapAnchorPoint.X != GrapHelpUnitUnit.SIM_INVALID_INTEGER)
            {
                mBingMapAnchorPoint.X = (int)Math.Round(mBingMapAnchorPoint.X * fact, MidpointRounding.ToEven);
                mBingMapAnchorPoint.Y = (int)Math.Round(mBingMapAnchorPoint.Y * fact, MidpointRounding.ToEven);
            }
            SetDirty();
        }

        // Link label placement (the map's link menu and drags): kept on the link's approach.
        public void SwitchStreetNameOverLink(int nodeId, int approachId)
        {
            CoreApproach appr = GetApproach(nodeId, approachId);
            if (appr == null) return;
            // A toggle: calling it twice restores the placement.
            appr.mStreetNameOverLink = !appr.mStreetNameOverLink;
            SetDirty();
        }

        public void SwitchVolDiagramOverLink(int nodeId, int approachId)
        {
            CoreApproach appr = GetApproach(nodeId, approachId);
            if (appr == null) return;
            appr.mVolDiagramSwitchPosition = !appr.mVolDiagramSwitchPosition;
            SetDirty();
        }

        public void SetLinkNameRelStation(int nodeId, int approachId, double relStation)
        {
            CoreApproach appr = GetApproach(nodeId, approachId);
            if (appr == null) return;
            appr.mStreetNameRelStation = relStation;
            SetDirty();
        }

        public void SetVolDiagramRelStation(int nodeId, int approachId, double relStation)
        {
            CoreApproach appr = GetApproach(nodeId, approachId);
            if (appr == null) return;
            appr.mVolDiagramRelStation = relStation;
            SetDirty();
        }

        public void HideStreetName(int nodeId, int approachId)
        {
            CoreApproach appr = GetApproach(nodeId, approachId);
            if (appr == null) return;
            appr.SetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_STREET_NAME, true);
            SetDirty();
        }

        private CoreApproach GetApproach(int nodeId, int approachId)
        {
            CoreNode node = GetNet()?.NetNode(nodeId);
            // An unknown node or an out-of-range approachId gives null, so the callers change
            // nothing and do not set bDirty.
            if (node == null || approachId < 0 || approachId >= node.mApproachs.Length) return null;
            return node.mApproachs[approachId];
        }

        public void Dispose()
        {
            // The global is cleared only while it points at this manager, so disposing an older
            // one keeps a newer manager in place.
            if (NetManagerHelper.gNetManager == this)
            {
                NetManagerHelper.gNetManager = null;
            }
        }
    }
}
