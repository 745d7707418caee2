/*
 * Declares, inside this namespace, a class with no members, and brings project units and static
 * helper classes into scope for it. The node view model in the same namespace imports this class
 * with a static using, which adds no names there while the class stays empty.
 */
namespace HCM2010BicycleNodeForm
{
    using AdditionalClasses;
    using SynEra;
    using SynLaneGroupEditUnit;
    using SynMainFrm;
    using SynNodeEditForm;
    using SynNodeSUnit;
    using Nullable;
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using SyrolioDataAccessLibrary.Database.TableSupport;
    using static SyrolioDataAccessLibrary.Database.TableSupport.TableStorageHelpers;
    using static AdditionalClasses.AdditionalLibraryDelphiFunctions;
    using static AdditionalClasses.DelphiFunctions;
    using static CommonConstants;
    using static CommonConstants.CalculationReports;
    using static GrapHelpUnit.SIM_INI;
    using static GrapHelpUnit.SIM_INIEx;
    using SynApproachsUnit;
    using SynCoordinateUnit;
    using SynchroStudio.Models.V12.Core;
    using SynEditorUnit;
    using SynImages;
    using SynInitialQueueBaseForm;
    using SynInitialQueueUnit;
    using SynIntervalUnit;
    using SynIntersectionSUnit;
    using SynLaneGroupsUnit;
    using SynModeSplitUnit;
    using SynNetworkSUnit;
    using SynPedestrianCalcUnit;
    using SynPedGroups;
    using SynPhaseFrmUnit;
    using SynProjectUnit;
    using SynTimePlansUnit;
    using static HCM2010Form.HCM2010FormUnit;
    using SynchroStudio.Synchro;
    using static System.Math;
    using static SynccUnit;
    using GrapHelpUnit;
    using System.Windows.Threading;
    using SpeedDataUnit;
    using static CustomLossTimeDataUnit.CustomLossTimeDataUnitUnit;
    using static SynccUnit.SynccUnitUnit;

    /// <summary>
    /// With no fields, methods or nested types, an instance of this class holds no state and offers
    /// only the members inherited from object.
    /// </summary>
    public class HCM2010BicycleNodeFormUnit
    {
        
    }
}
