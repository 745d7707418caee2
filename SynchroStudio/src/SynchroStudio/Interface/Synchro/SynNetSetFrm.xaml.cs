/*
 * A modal WPF window that edits network-wide default settings of a CoreNetwork and can push each
 * default onto the phases, lane groups, approaches or intersections of one zone or of the whole
 * network. Show stores the network, fills every control through DoSetControls, picks a tab from
 * the main form's current child window, opens a transaction and shows the dialog. Each per-setting
 * button writes one default, calls DoSaveControls to resolve the zone scope into FCurZone, then
 * passes that value and FCurZone to a SetAll* method on the network. When the dialog is accepted,
 * Show snapshots the network for undo, copies every control back into the network's defaults and
 * flags the network settings as changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Synchro;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudioCore.Models.V12.Core.NetworkUnitUnit;
using static SynchroStudio.Common.SupportClasses.CommonLicensingUnit;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynNetSettingsFrm : Window
    {
        /// <summary>
        /// Network being edited. Show assigns it before anything else runs, so every handler and
        /// DoSetControls depend on Show having been called first.
        /// </summary>
        internal CoreNetwork FNetwork;
        /// <summary>
        /// Zone filter handed to every SetAll* call. DoSaveControls rewrites it on each button
        /// press, so it always reflects the radio buttons at the moment of the click, not when the
        /// window opened.
        /// </summary>
        internal string FCurZone = string.Empty;

        public SynNetSettingsFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every per-setting handler follows the same order: store the control's value as the
        /// network default, call DoSaveControls, then apply it. DoSaveControls must run before the
        /// SetAll* call because it sets FCurZone, which limits the update to the chosen zone.
        /// </summary>
        public void AllRedCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.allRedTime = (short)AllRedTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.allRedTime,
                ePhItem.itAllRedTime, FCurZone);
        }

        public void BlockCmdClick(object Sender, RoutedEventArgs e)
        {
            // Checked becomes 1 and unchecked becomes 0. A null IsChecked is boxed as null, and
            // Convert.ToInt32 turns null into 0.
            FNetwork.mDefEnterBlockedIntersection = Convert.ToInt32(BlockChk.IsChecked);
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.mDefEnterBlockedIntersection,
                eLGItem.itGridlock, FCurZone);
        }

        public void btnCBDCmdClick(object Sender, RoutedEventArgs e)
        {
            // Here DoSaveControls runs before the default is stored. The order does not matter,
            // because DoSaveControls only touches the zone fields.
            DoSaveControls();
            FNetwork.bDefaultCBD = ckCBD.IsChecked.Value;
            FNetwork.SetAllCBD(ckCBD.IsChecked.Value, FCurZone);
        }

        public void btnSetAllAdjParkingClick(object Sender, RoutedEventArgs e)
        {
            DoSaveControls();
            FNetwork.bDefaultAdjParking = ckAdjParking.IsChecked.Value;
            FNetwork.SetAllAdjParking(ckAdjParking.IsChecked.Value, FCurZone);
        }

        public void ControlBtnClick(object Sender, RoutedEventArgs e)
        {
            // The combo index is mapped through IndexToControllerType, because combo positions
            // follow INDEX_TO_CONTROLLER_TYPE, the order DoSetControls used to fill the list, and
            // not the enum values. The result is cast to byte for SetAllInts.
            FNetwork.networkScenario.mDefaultControl = GrapHelpUnitUnit.IndexToControllerType(ControlCombo.SelectedIndex);
            DoSaveControls();
            FNetwork.SetAllInts((byte)FNetwork.networkScenario.mDefaultControl,
                SIM_DataTypeEnum.itControlType, FCurZone);
        }

        public void CrossCmdClick(object Sender, RoutedEventArgs e)
        {
            // Unlike most settings, the crosswalk width is stored without a short cast, so
            // fractional values from a metric control with one decimal place survive.
            FNetwork.defCross = Cross.OutputValue;
            DoSaveControls();
            FNetwork.SetAllApps(FNetwork.defCross, eAprItem.itCWWidth, FCurZone);
        }

        public void CycleCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.netCycle = (short)CycleTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllInts(FNetwork.networkScenario.netCycle,
                SIM_DataTypeEnum.itCycle, FCurZone);
        }

        /// <summary>
        /// Shows the load-defaults dialog and reloads the network defaults from the options chosen
        /// there. The controls are then refreshed from the network.
        /// </summary>
        public void DefaultsButtonClick(object Sender, RoutedEventArgs e)
        {
            var DlgA = new SynLoadDefaultsFrm();
            string LFileName = string.Empty;
            SetOf<SIM_DefaultsCategoryEnum> LDefaultTypes = new SetOf<SIM_DefaultsCategoryEnum>();
            
            // Nothing is loaded when the dialog is cancelled.
            if (DlgA.ShowDialog() == true)
            {
                // NotAllowedForVersionMessage returns true when the action is blocked, and then
                // nothing is loaded.
                if (!NotAllowedForVersionMessage(true))
                {
                    // The file name is read only when the load-from-file option is chosen.
                    // Otherwise LFileName stays an empty string.
                    if (DlgA.LoadFromFileRadio.IsChecked == true)
                    {
                        LFileName = DlgA.DefaultsFileNameEdit.Text;
                    }

                    if (DlgA.NetworkDefaultsCheckBox.IsChecked == true)
                    {
                        // This replaces the empty set, and the detector check below adds to it.
                        // With both boxes ticked the set holds both categories; with neither
                        // ticked an empty set is passed on.
                        LDefaultTypes = new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS };
                    }

                    if (DlgA.DetectorsTemplatesCheckBox.IsChecked == true)
                    {
                        LDefaultTypes = LDefaultTypes + new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES };
                    }

                    FNetwork.DefaultNetSets(LFileName, LDefaultTypes);
                    // DefaultNetSets changes the network, so the controls are filled again to show
                    // the loaded values.
                    DoSetControls();
                }
            }
            DlgA = null;
        }

        public void DontWalkBtnClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefaultDontWalk = (short)DontWalkEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefaultDontWalk,
                ePhItem.itDontWalkTime, FCurZone);
        }

        public void FlowCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.mBaseSaturationFlowRate = (short)FlowTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.networkScenario.mBaseSaturationFlowRate,
                eLGItem.itIdealFlow, FCurZone);
        }

        public void GrowCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.Defgrowth = (short)GrowthEdt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.networkScenario.Defgrowth,
                eLGItem.itGrowth, FCurZone);
        }

        public void HVCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefHV = (short)HVTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.networkScenario.DefHV,
                eLGItem.itHeavyVehicles, FCurZone);
        }

        public void InhibitSetClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.defInhibit = InhibitChk.IsChecked.Value;
            DoSaveControls();
            // The bool default is stored as is, but SetAllPhases takes an int, so true is sent as
            // 1 and false as 0.
            FNetwork.SetAllPhases(Convert.ToInt32(FNetwork.defInhibit),
                ePhItem.itInhibitMax, FCurZone);
        }

        public void InitExtCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefaultMaxExt10 = (short)InitExtEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefaultMaxExt10,
                ePhItem.itMaxExt10, FCurZone);
        }

        public void LostCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.defLostTimeAdjust = LostTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.defLostTimeAdjust,
                eLGItem.itLostAdjust, FCurZone);
        }

        public void MaxCycleCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.maxCycle = (short)MaxCycleTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllInts(FNetwork.networkScenario.maxCycle,
                SIM_DataTypeEnum.itMaxCycle, FCurZone);
        }

        public void MinExtCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefaultMinExt10 = (short)MinExtEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefaultMinExt10,
                ePhItem.itMinExt10, FCurZone);
        }

        public void MinGreenCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.mingreen = (short)MinGreenTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.mingreen,
                ePhItem.itMinGreen, FCurZone);
        }

        public void MinSplitCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.minSplitThru = (short)MinSplitTxt.OutputValue;
            DoSaveControls();
            // Both min-split buttons write the same phase item, itMinSplit. This one limits the
            // update with soEven, while MinSplitLeftCmdClick uses soOdd, so each value reaches a
            // different subset of phases.
            FNetwork.SetAllPhases(FNetwork.networkScenario.minSplitThru,
                ePhItem.itMinSplit, FCurZone, new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soEven });
        }

        public void MinSplitLeftCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.minSplit = (short)MinSplitLeftTxt.OutputValue;
            DoSaveControls();
            // Same item as MinSplitCmdClick, with soOdd. The two defaults are kept in separate
            // fields, minSplit and minSplitThru.
            FNetwork.SetAllPhases(FNetwork.networkScenario.minSplit,
                ePhItem.itMinSplit, FCurZone, new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soOdd });
        }

        /// <summary>
        /// Checks and corrects the text of the TextBox passed as Sender. Key is not read. Text with
        /// a character outside the digits, '.' and backspace, or with more than one '.', is
        /// replaced by the string form of what StrToDouble returns for it. The number is then
        /// clamped to the range 0 to 9999.99. For example, if StrToDouble yields 12000, the text
        /// becomes "9999.99".
        /// </summary>
        public void NumericKeyPressHelper(object Sender, ref int Key)
        {
            string sNumber = string.Empty;
            double dNumber = 0;

            // Returns false at the first character that is not a digit, '.' or backspace. It keeps
            // scanning after a second '.', so AddError runs once for that dot and once for each
            // character after it.
            NumericKeyPressHelper_ValidateInput NumericKeyPressHelper_ValidateInput = (input) =>
            {
                bool isValid = false;
                char c;
                int dotCount = 0;
                isValid = true;
                dotCount = 0;
                foreach (char c1 in input) {
                    c = c1;
                    if (c == '.') {
                        dotCount++;
                    }

                    // A minus sign is not in the list, so "-5" fails validation here. The text is
                    // still corrected, and the clamp below then raises any negative result to 0.
                    if (!new List<char>() {
                        '0',
                        '1',
                        '2',
                        '3',
                        '4',
                        '5',
                        '6',
                        '7',
                        '8',
                        '9',
                        '.',
                        '\b'
                    }.Contains(c)) {
                        isValid = false;
                        return isValid;
                    }

                    // dotCount is checked after each character. "1.2.3" is flagged at its second
                    // '.', and every later character also hits this branch, because the count
                    // never drops.
                    if (dotCount > 1) {
                        FNetwork.project.ProjectModel?.ErrorLog?.AddError("Error", "Invalid input");
                        isValid = false;
                    }
                }
                return isValid;
            };

            sNumber = ((TextBox)Sender).Text;
            // The number is parsed before validation, so both the reset text and the clamps below
            // use this value.
            dNumber = GrapHelpUnitUnit.StrToDouble(sNumber);

            // Check if the input is valid
            if (!NumericKeyPressHelper_ValidateInput(sNumber))
            {
                ((TextBox)Sender).Text = Convert.ToString(dNumber);
            }
            // The clamps write the text back only when the value is out of range, so in-range
            // input that passed validation is left exactly as typed.
            if (dNumber < 0)
            {
                dNumber = 0;
                ((TextBox)Sender).Text = Convert.ToString(dNumber);
            }
            if (dNumber > 9999.99)
            {
                dNumber = 9999.99;
                ((TextBox)Sender).Text = Convert.ToString(dNumber);
            }
        }

        public void PedCallBtnClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefNumPeds = (short)PedCallEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefNumPeds,
                ePhItem.itNumPeds, FCurZone, new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soEven });
        }

        public void PedCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefPeds = (short)PedTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.networkScenario.DefPeds,
                eLGItem.itPeds, FCurZone);
        }

        public void PHFCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.mDefaultPeakHourFactor = (short)PHFTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.networkScenario.mDefaultPeakHourFactor,
                eLGItem.itPhf, FCurZone);
        }

        public void RefToCmd_Click(object Sender, RoutedEventArgs e)
        {
            // The combo index is used directly as the eRefPos value. This relies on DoSetControls
            // filling RefToCombo in enum order, entries 0 to 4.
            FNetwork.networkScenario.DefRefTo = (eRefPos)(byte)RefToCombo.SelectedIndex;
            DoSaveControls();
            FNetwork.SetAllInts((byte)FNetwork.networkScenario.DefRefTo,
                SIM_DataTypeEnum.itRefPos, FCurZone);
        }

        public void SetYieldsClick(object Sender, RoutedEventArgs e)
        {
            // As with RefToCombo, the YieldCombo position doubles as the eYieldPoint value, both
            // here and in DoSetControls.
            FNetwork.defYield = (eYieldPoint)(byte)YieldCombo.SelectedIndex;
            DoSaveControls();
            FNetwork.SetAllInts((byte)FNetwork.defYield,
                SIM_DataTypeEnum.itYield, FCurZone);
        }

        /// <summary>
        /// Shared handler for three buttons, told apart by Sender. A click from any other control
        /// only updates the zone fields.
        /// </summary>
        public void SpdLeftCmdClick(object Sender, RoutedEventArgs e)
        {
            DoSaveControls();
            if (Sender == SpdLeftCmd)
            {
                // defSpeed slot 3 holds the left-turn speed and slot 5 the right-turn speed.
                // DoSetControls and Show use the same indexes, so they must stay in step.
                FNetwork.networkScenario.defSpeed[3] = (short)SpdLeft.OutputValue;
                FNetwork.SetAllLnGrps(FNetwork.networkScenario.defSpeed[3],
                    eLGItem.itTurnSpeed, FCurZone, new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soLeft });
            }
            else if (Sender == SpdRightCmd)
            {
                FNetwork.networkScenario.defSpeed[5] = (short)SpdRight.OutputValue;
                FNetwork.SetAllLnGrps(FNetwork.networkScenario.defSpeed[5],
                    eLGItem.itTurnSpeed, FCurZone, new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soRight });
            }
            else if (Sender == RTORCmd)
            {
                // The network stores the opposite of the checkbox: checked means defNoRTOR is
                // false. The flag is inverted again for SetAllLnGrps, so a checked box sends 1.
                FNetwork.defNoRTOR = !RTOR.IsChecked.Value;
                FNetwork.SetAllLnGrps(Convert.ToInt32(!FNetwork.defNoRTOR),
                    eLGItem.itRTOR, FCurZone);
            }
        }

        public void SpeedCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.mTravelSpeed = (short)SpeedTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllApps(FNetwork.networkScenario.mTravelSpeed,
                eAprItem.itSpeed, FCurZone);
        }

        /// <summary>
        /// Shared handler for the swap, reference-phase and pedestrian-phase buttons, told apart by
        /// Sender.
        /// </summary>
        public void SwapCmdClick(object Sender, RoutedEventArgs e)
        {
            DoSaveControls();
            if (Sender == SwapCmd)
            {
                FNetwork.networkScenario.defSwappable = SwapChk.IsChecked.Value;
                FNetwork.SetAllPhases(Convert.ToInt32(FNetwork.networkScenario.defSwappable),
                    ePhItem.itSwappable, FCurZone);
            }
            else if (Sender == RefPhaseCmd)
            {
                // Maps the combo position to a stored phase code: 0→1, 1→2, 2→206, 3→3, 4→4,
                // 5→408, 6→6, 7→8. DoSetControls and Show use the same table, so all three must be
                // changed together. With no selection (-1), no case matches and the previous
                // defRefPhase is applied.
                switch (refPhase.SelectedIndex)
                {
                    case 0:
                        FNetwork.networkScenario.defRefPhase = 1;
                        break;
                    case 1:
                        FNetwork.networkScenario.defRefPhase = 2;
                        break;
                    case 2:
                        FNetwork.networkScenario.defRefPhase = 206;
                        break;
                    case 3:
                        FNetwork.networkScenario.defRefPhase = 3;
                        break;
                    case 4:
                        FNetwork.networkScenario.defRefPhase = 4;
                        break;
                    case 5:
                        FNetwork.networkScenario.defRefPhase = 408;
                        break;
                    case 6:
                        FNetwork.networkScenario.defRefPhase = 6;
                        break;
                    case 7:
                        FNetwork.networkScenario.defRefPhase = 8;
                        break;
                }
                FNetwork.SetAllInts(FNetwork.networkScenario.defRefPhase,
                    SIM_DataTypeEnum.itRefPhase, FCurZone);

            }
            else if (Sender == PedPhaseCmd)
            {
                FNetwork.networkScenario.defPedPhases = PedChk.IsChecked.Value;
                // Pedestrian phases, like the ped-call default, are applied only to the phases
                // chosen by soEven.
                FNetwork.SetAllPhases(Convert.ToInt32(FNetwork.networkScenario.defPedPhases),
                    ePhItem.itPedPhase, FCurZone, new SetOf<sSetAllOptsEnum> { sSetAllOptsEnum.soEven });
            }
        }

        public void TaperCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.defTaper = Taper.OutputValue;
            DoSaveControls();
            // One taper default is written to both taper items of every approach in the zone.
            FNetwork.SetAllApps(FNetwork.defTaper, eAprItem.itTaper, FCurZone);
            FNetwork.SetAllApps(FNetwork.defTaper, eAprItem.itTaperRt, FCurZone);
        }

        public void TimeBeforeCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefaultTimeBefore = (short)TimeBeforeEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefaultTimeBefore,
                ePhItem.itTimeBeforeReduce, FCurZone);
        }

        public void TimeToCmdClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefaultTimeToReduce = (short)TimeToEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefaultTimeToReduce,
                ePhItem.itTimeToReduce, FCurZone);
        }

        public void WalkBtnClick(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.DefaultWalk = (short)WalkEdit.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.DefaultWalk,
                ePhItem.itWalkTime, FCurZone);
        }

        public void WidthCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.DefWidth = (short)WidthTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllLnGrps(FNetwork.DefWidth,
                eLGItem.itLaneWidth, FCurZone);
        }

        public void YellowCmd_Click(object Sender, RoutedEventArgs e)
        {
            FNetwork.networkScenario.yellowTime = (short)YellowTxt.OutputValue;
            DoSaveControls();
            FNetwork.SetAllPhases(FNetwork.networkScenario.yellowTime,
                ePhItem.ityellowTime, FCurZone);
        }

        /// <summary>
        /// Turns the zone radio buttons into two values. FCurZone is the filter used by the SetAll*
        /// calls, and mNetworkCurZone is stored on the network so that Show can restore the choice
        /// next time.
        /// </summary>
        private void DoSaveControls()
        {
            if (ZoneRad.IsChecked == true)
            {
                FCurZone = ZoneList.Text;
            }
            else
            {
                // Marker string passed as the zone when the whole-network radio is chosen.
                FCurZone = "%any%";
            }

            if (ZoneRad.IsChecked == true)
            {
                FNetwork.mNetworkCurZone = ZoneList.Text;
            }
            else
            {
                // An empty string here makes Show select NetRad on the next opening.
                FNetwork.mNetworkCurZone = string.Empty;
            }
        }

        /// <summary>
        /// Copies the network defaults into every control, rebuilds the reference and controller
        /// combos, and sets unit labels, decimal places and limits for metric or imperial units.
        /// Show calls it before the dialog opens, and DefaultsButtonClick calls it after loading
        /// defaults.
        /// </summary>
        private void DoSetControls()
        {
            int i;
            int Tot;

            // The selection is cleared before Items.Clear so the combo is never left pointing past
            // the end of its list while it is rebuilt.
            RefToCombo.SelectedIndex = -1;
            RefToCombo.Items.Clear();
            // The loop bound is inclusive, so five entries are added, for indexes 0 to 4 of
            // refToType.
            for (i = 0; i <= 4; i++)
            {
                RefToCombo.Items.Insert(i, GrapHelpUnitUnit.refToType[i]);
            }
            // The selected index is the enum's byte value, the same mapping RefToCmd_Click and
            // Show use in reverse.
            RefToCombo.SelectedIndex = (int)(byte)FNetwork.networkScenario.DefRefTo;

            YieldCombo.SelectedIndex = (int)(byte)FNetwork.defYield;

            InhibitChk.IsChecked = FNetwork.defInhibit;
            MinGreenTxt.Value = FNetwork.networkScenario.mingreen;
            CycleTxt.Value = FNetwork.networkScenario.netCycle;
            MaxCycleTxt.Value = FNetwork.networkScenario.maxCycle;
            MinSplitTxt.Value = FNetwork.networkScenario.minSplitThru;
            MinSplitLeftTxt.Value = FNetwork.networkScenario.minSplit;
            YellowTxt.Value = FNetwork.networkScenario.yellowTime;
            AllRedTxt.Value = FNetwork.networkScenario.allRedTime;
            ICUCycle.Value = FNetwork.refCycle;
            LostTxt.Value = FNetwork.defLostTimeAdjust;
            WalkEdit.Value = FNetwork.networkScenario.DefaultWalk;
            DontWalkEdit.Value = FNetwork.networkScenario.DefaultDontWalk;
            PedCallEdit.Value = FNetwork.networkScenario.DefNumPeds;

            PedChk.IsChecked = FNetwork.networkScenario.defPedPhases;
            SwapChk.IsChecked = FNetwork.networkScenario.defSwappable;
            // Inverse of the combo-to-code table in SwapCmdClick and Show. For example, 408
            // selects index 5. A code not in the table leaves the selection as it was.
            switch (FNetwork.networkScenario.defRefPhase)
            {
                case 1:
                    refPhase.SelectedIndex = 0;
                    break;
                case 2:
                    refPhase.SelectedIndex = 1;
                    break;
                case 206:
                    refPhase.SelectedIndex = 2;
                    break;
                case 3:
                    refPhase.SelectedIndex = 3;
                    break;
                case 4:
                    refPhase.SelectedIndex = 4;
                    break;
                case 408:
                    refPhase.SelectedIndex = 5;
                    break;
                case 6:
                    refPhase.SelectedIndex = 6;
                    break;
                case 8:
                    refPhase.SelectedIndex = 7;
                    break;
            }

            ControlCombo.SelectedIndex = -1;
            ControlCombo.Items.Clear();
            // Inclusive bound: CONTROLLER_TYPE_ROW_NUMBER + 1 entries are added, each labelled
            // through the controller type at that position, so each combo index maps to a
            // ControlTypeEnum via INDEX_TO_CONTROLLER_TYPE.
            for (i = 0; i <= GrapHelpUnitUnit.CONTROLLER_TYPE_ROW_NUMBER; i++)
            {
                ControlTypeEnum ct = GrapHelpUnitUnit.INDEX_TO_CONTROLLER_TYPE[i];
                ControlCombo.Items.Add(GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)(byte)ct]);
            }
            // ControllerTypeToIndex is the inverse of IndexToControllerType, which ControlBtnClick
            // and Show use to read the selection back.
            ControlCombo.SelectedIndex = GrapHelpUnitUnit.ControllerTypeToIndex(FNetwork.networkScenario.mDefaultControl);

            InitExtEdit.Value = FNetwork.networkScenario.DefaultMaxExt10;
            MinExtEdit.Value = FNetwork.networkScenario.DefaultMinExt10;
            TimeBeforeEdit.Value = FNetwork.networkScenario.DefaultTimeBefore;
            TimeToEdit.Value = FNetwork.networkScenario.DefaultTimeToReduce;

            // Tot is the number of decimal places for the length and width controls below: 1 in
            // metric, 0 in imperial.
            Tot = 0;
            if (FNetwork.mIsMetric)
            {
                Tot = 1;
            }

            PHFTxt.Value = FNetwork.networkScenario.mDefaultPeakHourFactor;
            GrowthEdt.Value = FNetwork.networkScenario.Defgrowth;
            HVTxt.Value = FNetwork.networkScenario.DefHV;
            PedTxt.Value = FNetwork.networkScenario.DefPeds;
            // These controls hold tenths as whole numbers. A speed of 3.5 becomes 35, and ties
            // round to even, so an exact 34.5 becomes 34. Show divides by 10 to read them back.
            PedSpeed.Value = (int)Math.Round(Convert.ToDouble(FNetwork.networkScenario.mPedSpeed * 10), MidpointRounding.ToEven);
            mCriticalGapEdit.Value = (int)Math.Round(Convert.ToDouble(FNetwork.GetCriticalGap() * 10f), MidpointRounding.ToEven);
            mFollowUpTimeEdit.Value = (int)Math.Round(Convert.ToDouble(FNetwork.GetFollowUpTime() * 10f), MidpointRounding.ToEven);
            mStopThresholdSpeedEdit.Value = (int)Math.Round(Convert.ToDouble(FNetwork.GetStopThresholdSpeed() * 10f), MidpointRounding.ToEven);
            mCriticalMergeGapEdit.Value = (int)Math.Round(Convert.ToDouble(FNetwork.GetCriticalMergeGap() * 10f), MidpointRounding.ToEven);
            AnalPeriod.Value = FNetwork.networkScenario.mAnalysisPeriodMins;
            // The decimal places are set before the values are assigned further down.
            WidthTxt.Decimal = Tot;
            LengthTxt.Decimal = Tot;
            mHeavyVehLenEdit.Decimal = Tot;
            SpeedTxt.Value = FNetwork.networkScenario.mTravelSpeed;
            Taper.Decimal = Tot;
            Cross.Decimal = Tot;

            // Each metric limit is three times the imperial one: width 48 against 16, car length
            // 120 against 40, heavy-vehicle length 240 against 80, taper 300 against 100,
            // crosswalk 90 against 30. Only the labels and limits change; the stored values are
            // not converted.
            if (FNetwork.mIsMetric)
            {
                WidthLbl.Content = "Lane Width (m):";
                LengthLbl.Content = "Stored Passenger Car Length (m):";
                mHeavyVehLenLabel.Content = "Stored Heavy Vehicle Length (m):";
                SpeedLbl.Content = "Travel Speed (km/h):";
                Label9.Content = "Pedestrian Walking Speed (m/s):";
                LeftSpdLbl.Content = "Simulation Left Turn Speed (km/h):";
                RightSpdLbl.Content = "Simulation Right Turn Speed (km/h):";
                WidthTxt.Maximum = 48;
                LengthTxt.Minimum = 1;
                LengthTxt.Maximum = 120;
                mHeavyVehLenEdit.Maximum = 240;
                Taper.Maximum = 300;
                Cross.Maximum = 90;
            }
            else
            {
                WidthLbl.Content = "Lane Width (ft):";
                LengthLbl.Content = "Stored Passenger Car Length (ft):";
                mHeavyVehLenLabel.Content = "Stored Heavy Vehicle Length (ft):";
                SpeedLbl.Content = "Travel Speed (mph):";
                Label9.Content = "Pedestrian Walking Speed (ft/s):";
                LeftSpdLbl.Content = "Simulation Left Turn Speed (mph):";
                RightSpdLbl.Content = "Simulation Right Turn Speed (mph):";
                WidthTxt.Maximum = 16;
                LengthTxt.Minimum = 1;
                LengthTxt.Maximum = 40;
                mHeavyVehLenEdit.Maximum = 80;
                Taper.Maximum = 100;
                Cross.Maximum = 30;
            }

            // The metric and imperial emission values are shown side by side, whatever unit mode
            // the network uses.
            CoreNetwork srcNetwork = FNetwork;
            edtMetricCO.Text = Convert.ToString(srcNetwork.mEmissionsMetricCO);
            edtMetricNOX.Text = Convert.ToString(srcNetwork.mEmissionsMetricNOX);
            edtMetricVOC.Text = Convert.ToString(srcNetwork.mEmissionsMetricVOC);

            edtImperialCO.Text = Convert.ToString(srcNetwork.mEmissionsImperialCO);
            edtImperialNOX.Text = Convert.ToString(srcNetwork.mEmissionsImperialNOX);
            edtImperialVOC.Text = Convert.ToString(srcNetwork.mEmissionsImperialVOC);

            // The factor is shown in hundredths as a whole number. For example, 2.0 becomes 200,
            // and Show divides by 100 to get it back.
            mHeavyVehEquivalencyFactorEdit.Value = (int)Math.Round(Convert.ToDouble(100f * FNetwork.GetHeavyVehEquivalencyFactor()), MidpointRounding.ToEven);
            WidthTxt.Value = FNetwork.DefWidth;
            FlowTxt.Value = FNetwork.networkScenario.mBaseSaturationFlowRate;
            LengthTxt.Value = FNetwork.mVehLength;
            mHeavyVehLenEdit.Value = FNetwork.GetStoredHeavyVehicleLength();
            // The checkbox shows right turn on red as allowed, so the stored no-RTOR flag is
            // inverted, matching SpdLeftCmdClick.
            RTOR.IsChecked = !FNetwork.defNoRTOR;
            ckCBD.IsChecked = FNetwork.bDefaultCBD;
            ckAdjParking.IsChecked = FNetwork.bDefaultAdjParking;
            SpdLeft.Value = FNetwork.networkScenario.defSpeed[3];
            SpdRight.Value = FNetwork.networkScenario.defSpeed[5];
            Taper.Value = FNetwork.defTaper;
            Cross.Value = FNetwork.defCross;
            BlockChk.IsChecked = Convert.ToBoolean(FNetwork.mDefEnterBlockedIntersection);
        }

        /// <summary>
        /// Entry point for the dialog. It must be called instead of ShowDialog directly, because it
        /// assigns FNetwork, which every handler needs, and it brackets the whole session in a
        /// network transaction. frm is not used.
        /// </summary>
        public void Show(Window frm, CoreNetwork net)
        {
            FNetwork = net;
            DoSetControls();
            eChildWindow ct;
            // Opens the tab that matches the main window's current view. Any other view type
            // leaves the tab selection as it was.
            ct = SynMainFrmModel.frmSynchroMain.DoGetCurFormType();
            switch (ct) {
            case eChildWindow.cwLane:
                Pages.SelectedItem = Lanes;
                break;
            case eChildWindow.cwVolume:
                Pages.SelectedItem = Volumes;
                break;
            case eChildWindow.cwTiming:
                Pages.SelectedItem = Timings;
                break;
            case eChildWindow.cwPhase:
                Pages.SelectedItem = Phases;
                break;
            case eChildWindow.cwSimulate:
                Pages.SelectedItem = Simulation;
                break;
            }

            // The sort is removed while ListZones fills the list, then added back. A
            // SortDescription with an empty property name sorts the zone items by their own value,
            // in ascending order.
            ZoneList.Items.SortDescriptions.Clear();
            FNetwork.ListZones(ZoneList);
            ZoneList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
            ZoneList.Text = FNetwork.mNetworkCurZone;
            // A stored zone name restores the zone radio; an empty one restores the whole-network
            // radio. This mirrors what DoSaveControls writes.
            if (FNetwork.mNetworkCurZone != string.Empty)
            {
                ZoneRad.IsChecked = true;
            }
            else
            {
                NetRad.IsChecked = true;
            }
            // The transaction is opened before the dialog, so SetAll* changes made by the
            // per-setting buttons while the dialog is open fall inside it.
            FNetwork.BeginTrans(true);

            ShowDialog();
            if (DialogResult == true)
            {
                // Blocked by licensing: nothing is written, and only the final EndTrans runs.
                if (!NotAllowedForVersionMessage(true))
                {
                    // A second BeginTrans wraps the save and is closed by the EndTrans at the end
                    // of this block. The undo snapshot is taken before any field is overwritten,
                    // so undo returns to the values from before the dialog.
                    FNetwork.BeginTrans(true);
                    ((SynchroStudioCore.Synchro.SynProject)FNetwork.project).SaveForUndo(FNetwork);

                    // dialog select index
                    FNetwork.networkScenario.DefRefTo = (eRefPos)(byte)RefToCombo.SelectedIndex;
                    // Accepting the dialog only stores defaults. No SetAll* call is made here, so
                    // existing elements change only through the per-setting buttons.
                    FNetwork.defYield = (eYieldPoint)(byte)YieldCombo.SelectedIndex;
                    FNetwork.defInhibit = InhibitChk.IsChecked.Value; 
                    FNetwork.networkScenario.mingreen = (short)MinGreenTxt.OutputValue;
                    FNetwork.networkScenario.minSplitThru = (short)MinSplitTxt.OutputValue;
                    FNetwork.networkScenario.minSplit = (short)MinSplitLeftTxt.OutputValue;
                    FNetwork.networkScenario.netCycle = (short)CycleTxt.OutputValue;
                    FNetwork.networkScenario.maxCycle = (short)MaxCycleTxt.OutputValue;

                    // This sets mNetworkCurZone as well, so the zone chosen now is shown the next
                    // time the dialog opens.
                    DoSaveControls();
                    net.networkScenario.yellowTime = (short)YellowTxt.OutputValue;
                    net.networkScenario.allRedTime = (short)AllRedTxt.OutputValue;
                    net.refCycle = ICUCycle.Value;
                    net.defLostTimeAdjust = LostTxt.OutputValue;
                    net.networkScenario.DefaultWalk = (short)WalkEdit.OutputValue;
                    net.networkScenario.DefaultDontWalk = (short)DontWalkEdit.OutputValue;
                    net.networkScenario.DefNumPeds = (short)PedCallEdit.OutputValue;
                    net.networkScenario.mDefaultControl = GrapHelpUnitUnit.IndexToControllerType(ControlCombo.SelectedIndex);
                    net.networkScenario.DefaultMaxExt10 = (short)InitExtEdit.OutputValue;
                    net.networkScenario.DefaultMinExt10 = (short)MinExtEdit.OutputValue;
                    net.networkScenario.DefaultTimeBefore = (short)TimeBeforeEdit.OutputValue;
                    net.networkScenario.DefaultTimeToReduce = (short)TimeToEdit.OutputValue;
                    net.networkScenario.defSwappable = SwapChk.IsChecked.Value;
                    
                    // dialog select index
                    var dropBoxIndex = refPhase.SelectedIndex;
                    // Same combo-to-code table as SwapCmdClick. With no selection (-1), the
                    // previous defRefPhase is kept.
                    switch (dropBoxIndex)
                    {
                        case 0:
                            FNetwork.networkScenario.defRefPhase = 1;
                            break;
                        case 1:
                            FNetwork.networkScenario.defRefPhase = 2;
                            break;
                        case 2:
                            FNetwork.networkScenario.defRefPhase = 206;
                            break;
                        case 3:
                            FNetwork.networkScenario.defRefPhase = 3;
                            break;
                        case 4:
                            FNetwork.networkScenario.defRefPhase = 4;
                            break;
                        case 5:
                            FNetwork.networkScenario.defRefPhase = 408;
                            break;
                        case 6:
                            FNetwork.networkScenario.defRefPhase = 6;
                            break;
                        case 7:
                            FNetwork.networkScenario.defRefPhase = 8;
                            break;
                    }
                    FNetwork.networkScenario.defPedPhases = PedChk.IsChecked.Value;

                    FNetwork.networkScenario.mDefaultPeakHourFactor = (short)PHFTxt.OutputValue;
                    FNetwork.networkScenario.Defgrowth = (short)GrowthEdt.OutputValue;
                    FNetwork.networkScenario.DefHV = (short)HVTxt.OutputValue;
                    FNetwork.networkScenario.DefPeds = (short)PedTxt.OutputValue;
                    // Tenths shown in the controls are divided back into real values, the inverse
                    // of the scaling in DoSetControls.
                    FNetwork.networkScenario.mPedSpeed = PedSpeed.Value / 10d;
                    FNetwork.networkScenario.mAnalysisPeriodMins = AnalPeriod.Value;
                    FNetwork.DefWidth = (short)WidthTxt.OutputValue;
                    FNetwork.networkScenario.mBaseSaturationFlowRate = (short)FlowTxt.OutputValue;
                    FNetwork.mVehLength = (short)LengthTxt.OutputValue;
                    FNetwork.UpdateStoredHeavyVehicleLength(mHeavyVehLenEdit.Value);
                    // The hundredths shown by the control become the factor again, for example 200
                    // → 2.0.
                    FNetwork.UpdateHeavyVehEquivalencyFactor(mHeavyVehEquivalencyFactorEdit.Value / 100f);
                    FNetwork.networkScenario.mTravelSpeed = (short)SpeedTxt.OutputValue;
                    FNetwork.UpdateCriticalGap(mCriticalGapEdit.OutputValue / 10f);
                    FNetwork.UpdateFollowUpTime(mFollowUpTimeEdit.OutputValue / 10f);
                    FNetwork.UpdateStopThresholdSpeed(mStopThresholdSpeedEdit.OutputValue / 10f);
                    FNetwork.UpdateCriticalMergeGap(mCriticalMergeGapEdit.OutputValue / 10d);
                    FNetwork.networkScenario.defSpeed[3] = (short)SpdLeft.OutputValue;
                    FNetwork.networkScenario.defSpeed[5] = (short)SpdRight.OutputValue;
                    FNetwork.defNoRTOR = !RTOR.IsChecked.Value;
                    FNetwork.defTaper = Taper.Value;
                    FNetwork.defCross = Cross.Value;
                    FNetwork.mDefEnterBlockedIntersection = Convert.ToInt32(BlockChk.IsChecked);
                    // Each emission field is read from free text rather than a numeric control, so
                    // the parse is given its own fallback number for that field.
                    net.mEmissionsImperialCO = (float)DelphiFunctions.StrToFloatDef(edtImperialCO.Text, 69.90);
                    net.mEmissionsImperialNOX = (float)DelphiFunctions.StrToFloatDef(edtImperialNOX.Text, 13.6);
                    net.mEmissionsImperialVOC = (float)DelphiFunctions.StrToFloatDef(edtImperialVOC.Text, 16.2);
                    net.mEmissionsMetricCO = (float)DelphiFunctions.StrToFloatDef(edtMetricCO.Text, 18.6);
                    net.mEmissionsMetricNOX = (float)DelphiFunctions.StrToFloatDef(edtMetricNOX.Text, 3.59);
                    net.mEmissionsMetricVOC = (float)DelphiFunctions.StrToFloatDef(edtMetricVOC.Text, 4.29);
                    FNetwork.bDefaultCBD = ckCBD.IsChecked.Value;
                    FNetwork.bDefaultAdjParking = ckAdjParking.IsChecked.Value;
                    // Flags the network-settings change in the network's current change set.
                    FNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });

                    // Closes the transaction opened just before the undo snapshot.
                    FNetwork.EndTrans(default(SetOf<EFlagsEnum>));
                }
            }
            // Runs on every path (accepted, cancelled or blocked by licensing) and closes the
            // transaction opened before ShowDialog.
            FNetwork.EndTrans(default(SetOf<EFlagsEnum>));
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what Show checks after ShowDialog returns, so any
            // other way of closing counts as cancel.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Signature of the validator lambda inside NumericKeyPressHelper.
        /// </summary>
        private delegate bool NumericKeyPressHelper_ValidateInput(string input);
    }
}
