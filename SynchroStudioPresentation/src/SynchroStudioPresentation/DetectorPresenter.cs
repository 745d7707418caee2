/*
 * Binds a detector property form to the current lane group. Scalar properties read lane-group
 * fields and write either through LaneGroup.SetData or by direct assignment wrapped in a Network
 * transaction with an undo snapshot. Five five-slot observable collections mirror per-detector
 * position, size, type, channels and extension. UpdateCollections fills them from the model and
 * then attaches DetectorValuesCollectionChanged, so later in-place replacements from the view are
 * written back to the lane group. Template combo entries are rebuilt through
 * UpdateAllDynamicComboValues, with value 0 reserved for "(none)". Every setter except
 * FutureVolume's ends by notifying with an empty property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;


namespace SynchroStudioPresentation
{
    public class DetectorPresenter : PropFormPresenter
    {
        /// <summary>
        /// Each per-detector collection starts with five placeholder slots. UpdateCollections
        /// overwrites the slots by index, so the view can bind to all five before any lane group is
        /// loaded.
        /// </summary>
        private ObservableCollection<int> _detectorPositions = new ObservableCollection<int>()
        {
            0, 0, 0, 0, 0
        };

        private ObservableCollection<int> _detectorSizes = new ObservableCollection<int>()
        {
            0, 0, 0, 0, 0
        };

        private ObservableCollection<int> _detectorTypes = new ObservableCollection<int>()
        {
            0, 0, 0, 0, 0
        };

        private ObservableCollection<string> _detectorChannels = new ObservableCollection<string>()
        {
            "", "", "", "", ""
        };

        private ObservableCollection<int> _detectorExtend = new ObservableCollection<int>()
        {
            0, 0, 0, 0, 0
        };

        /// <summary>
        /// Rebuilt by UpdateTemplateValues, not filled here.
        /// </summary>
        private ObservableCollection<ComboBoxStringItem> _templateComboValues = new ObservableCollection<ComboBoxStringItem>();

        #region properties

        public int FutureVolume
        {
            // Assignments are ignored. The value is always computed from the lane group.
            get => LaneGroup != null ? SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup) : 0;
            set { }
        }

        public int NumDects
        {
            get => LaneGroup != null ? LaneGroup.mDetectsNumber : 0;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itNumDetects);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public string ExtendPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // An empty encoded list is shown as "None".
                    string extendPhaseStr = GrapHelpUnitUnit.EncodePhaseStr(LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                    if (extendPhaseStr == string.Empty) extendPhaseStr = "None";
                    return extendPhaseStr;
                }

                return String.Empty;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // A locked time plan (which also logs an error) or a disallowed light status
                    // returns without changing anything.
                    if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                    // The undo snapshot is taken after the transaction opens and before any
                    // mutation, so undo restores the prior phases.
                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    int extPhaseParseValue;
                    // A failed parse leaves 0, so text such as "2 6" falls through to
                    // DecodePhaseStr.
                    Int32.TryParse(value, out extPhaseParseValue);
                    int[] extendPhaseValue = new int[4];
                    // When the text parses to -9999 or is empty, SetExtendPhases is called instead
                    // of decoding the text.
                    if (extPhaseParseValue == -9999 || value == String.Empty)
                        LaneGroup.SetExtendPhases();
                    else
                    {
                        GrapHelpUnitUnit.DecodePhaseStr(value, ref extendPhaseValue);
                        // A negative first decoded phase is clamped to 0.
                        if (extendPhaseValue[0] < 0) extendPhaseValue[0] = 0;

                        LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock = extendPhaseValue;
                    }

                    // Records a dirAct change on the node before the transaction ends.
                    SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
                    changes.Add(ChangeEnumsSetEnum.dirAct);
                    Node.AddToNodeCurrentChanges(changes);
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public Overridable SwitchPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // With the default extend setting the stored int is converted directly;
                    // otherwise OverrideData builds the Overridable.
                    return LaneGroup.IsExtendDefault()
                        ? GrapHelpUnitUnit.IntToOverridable(LaneGroup.laneGroupScenario.mLGSwitchPhase)
                        : GrapHelpUnitUnit.OverrideData(LaneGroup.laneGroupScenario.mLGSwitchPhase);
                }

                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckTimingsLocked() || !CheckAllowedForLightStatus()) return;

                    Network.BeginTrans(true);
                    Node.SaveForUndo();

                    // Uses the same lock, undo and dirAct sequence as ExtendPhase.
                    LaneGroup.laneGroupScenario.mLGSwitchPhase = GrapHelpUnitUnit.OverridableToInt(value);

                    SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
                    changes.Add(ChangeEnumsSetEnum.dirAct);
                    Node.AddToNodeCurrentChanges(changes);
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public int Leading
        {
            // Reads the combined position-plus-size field, while the setter writes through the
            // itDetectMax item.
            get => LaneGroup != null ? LaneGroup.mLeadingDetectorPositionPlusSize : 0;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itDetectMax);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public int Trailing
        {
            get => LaneGroup != null ? LaneGroup.mTrailingDetectorPosition : 0;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itDetectLast);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public int Template        
        {
            // Adds one so the result matches TemplateComboValues, where 0 is "(none)" and the
            // template at array index k has Value k+1.
            get => LaneGroup != null ? Network.FindTemplate(LaneGroup.DetectTemplate) + 1 : 0;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itDetectTemplate);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public ObservableCollection<ComboBoxStringItem> TemplateComboValues => _templateComboValues;

        public string TemplateAdd
        {
            // Always reads empty, so the bound field clears after each entry.
            get => String.Empty;
            set         
            {
                // An empty name does nothing. Otherwise the steps run in this order: mark the
                // network's detector templates as changed, add the template built from the lane
                // group, snapshot the node for undo, assign the name, then record a dirTiming
                // change.
                if (value != String.Empty)
                {
                    Network.BeginTrans(true);
                    SetOf<NetworkChangeEnumsSetEnum> networkChanges = new SetOf<NetworkChangeEnumsSetEnum>();
                    networkChanges.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_DET_TEMP);
                    Network.AddToNetworkCurChanges(networkChanges);
                    Network.AddTemplate(value, LaneGroup);
                    Network.NetNode(Node.mNodeId).SaveForUndo();                    
                    LaneGroup.DetectTemplate = value;

                    SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
                    changes.Add(ChangeEnumsSetEnum.dirTiming);
                    Network.NetNode(Node.mNodeId).AddToNodeCurrentChanges(changes);
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public int FirstDetectorQueue
        {
            // Both first-detector properties read slot 0 of mLaneGroupDetects.
            get => LaneGroup != null ? LaneGroup.mLaneGroupDetects[0].queue : 0;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itQueue);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public int FirstDetectorDelay
        {
            get => LaneGroup != null ? LaneGroup.mLaneGroupDetects[0].Delay : 0;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itDelay);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }
        #endregion

        #region ObservableCollection

        public ObservableCollection<int> DetectorPositions => _detectorPositions;

        public ObservableCollection<int> DetectorSizes => _detectorSizes;

        public ObservableCollection<int> DetectorTypes => _detectorTypes;

        public ObservableCollection<string> DetectorChannels => _detectorChannels;

        public ObservableCollection<int> DetectorExtend => _detectorExtend;

        #endregion

        #region ComboBox Values
        /// <summary>
        /// Fixed labels for the type column, indexed 0 to 2.
        /// </summary>
        public static IReadOnlyList<string> DetectorTypeComboValues { get; } = new List<string>()
        {
            "Call",
            "Extend",
            "Cl+Ex"
        };
        #endregion

        public DetectorPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// True unless NetworkUnitUnit reports the light status as not allowed.
        /// </summary>
        public bool CheckAllowedForLightStatus() => !NetworkUnitUnit.NotAllowedForLightStatus();

        /// <summary>
        /// Returns false when there is no node. Each call that finds the plan locked adds another
        /// error-log entry.
        /// </summary>
        private bool CheckTimingsLocked()
        {
            bool TimingsLocked = false;
            if (Node != null)
            {
                TimingsLocked = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
                if (TimingsLocked) Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
            }
            return TimingsLocked;
        }

        /// <summary>
        /// Handles view edits to any of the five collections. Position, size and extension are
        /// packed as index*10000+value for SetData; for example, detector slot 2 at position 150
        /// becomes 20150. Type goes to SetDataDetectType, and channels are parsed separately. Any
        /// exception is caught and logged under "DetectorPresenter", which skips the notification.
        /// </summary>
        private void DetectorValuesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only in-place replacements are pushed back; add, remove and reset actions are
                // ignored.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                {
                    if (sender == _detectorPositions)
                        LaneGroup.SetData(e.NewStartingIndex * 10000 + (Int32)e.NewItems[0], eLGItem.itDetectPosition);
                    else if (sender == _detectorSizes)
                        LaneGroup.SetData(e.NewStartingIndex * 10000 + (Int32)e.NewItems[0], eLGItem.itDetectSize);
                    else if (sender == _detectorTypes)
                        LaneGroup.SetDataDetectType(e.NewStartingIndex, (Int32)e.NewItems[0]);
                    else if (sender == _detectorChannels)
                        SetDetectorChannelsData(e);
                    else if (sender == _detectorExtend)
                        LaneGroup.SetData(e.NewStartingIndex * 10000 + (Int32)e.NewItems[0], eLGItem.itExtend);


                    NotifyPropertyChanged(String.Empty);
                }
            }
            catch (Exception ex)
            {
                Network.project.ProjectModel.ErrorLog.AddError("DetectorPresenter", ex.Message);
            }
        }

        /// <summary>
        /// Parses comma-separated channel numbers after stripping double quotes. Each token sets or
        /// clears the validity flag, so the flag ends up reflecting the last token. Only the first
        /// four values are compared with and copied into the detector's channels. A model write
        /// happens only when they differ, inside a transaction with undo and a dirTiming change.
        /// </summary>
        private void SetDetectorChannelsData(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // More than seven tokens, or a value outside 0 to 255 in Convert.ToByte, throws an
            // exception that the caller catches and logs.
            byte[] NewChannels = new byte[7];
            bool isItValidData = false;
            // Blank input never becomes valid, so channels cannot be cleared through this path.
            if (!String.IsNullOrEmpty(e.NewItems[0].ToString().Trim()))
            {
                String Data = e.NewItems[0].ToString().Replace("\"", "");
                if (Data != string.Empty)
                {
                    String[] channelId = Data.Split(',');
                    for (int i = 0; i < Data.Split(',').Length; i++)
                    {
                        int x;
                        if (Int32.TryParse(channelId[i], out x))
                        {
                            NewChannels[i] = Convert.ToByte(channelId[i]);
                            isItValidData = true;
                        }
                        else
                        {
                            isItValidData = false;
                        }
                    }
                }
            }
           if(isItValidData)
            {
                bool isChannelsDiff = false;
                //compare previously set values of channel with new set of values...if they differ update aactual domain object..that is property here
                for (int i = 0; i <= 3; i++)
                {
                    // Unfilled slots stay 0, so "3" compares as {3,0,0,0}.
                    if (NewChannels[i] != LaneGroup.mLaneGroupDetects[e.NewStartingIndex].channels[i])
                        isChannelsDiff = true;
                }

                if (isChannelsDiff)
                {
                    Network.BeginTrans(true);
                    Node.SaveForUndo();
                    for (int i = 0; i <= 3; i++)
                    {
                        LaneGroup.mLaneGroupDetects[e.NewStartingIndex].channels[i] = NewChannels[i];
                    }
                    SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
                    changes.Add(ChangeEnumsSetEnum.dirTiming);
                    Node.AddToNodeCurrentChanges(changes);
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                    return;
                }
            }
            else
            {
                // Rewrites the displayed values from the model before logging the format error.
                UpdateCollections();
               Network.project.ProjectModel.ErrorLog.AddError("Detector Channels", "Entered data/format is not valid. Please enter data in the format like 1,2,3");
                return;
            }
            
        }

        /// <summary>
        /// Does nothing without a lane group. Handlers are detached first, so the refresh's own
        /// writes are not sent back to the model as edits.
        /// </summary>
        public void UpdateCollections()
        {
            if (LaneGroup != null)
            {
                _detectorPositions.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorSizes.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorTypes.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorChannels.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorExtend.CollectionChanged -= DetectorValuesCollectionChanged;

                for (int i = 0; i <= 4; i++)
                {
                    // Fills slots 0 through mDetectsNumber inclusive; for example, 2 detectors
                    // fill slots 0, 1 and 2. Higher slots keep their old values.
                    if (i <= LaneGroup.mDetectsNumber)
                    {
                        if (_detectorPositions.Count <= i)
                            _detectorPositions.Add((int)LaneGroup.mLaneGroupDetects[i].mDetectorPosition);
                        else
                            _detectorPositions[i] = (int)LaneGroup.mLaneGroupDetects[i].mDetectorPosition;

                        if (_detectorSizes.Count <= i)
                            _detectorSizes.Add((int)LaneGroup.mLaneGroupDetects[i].mDetectorSize);
                        else
                            _detectorSizes[i] = (int)LaneGroup.mLaneGroupDetects[i].mDetectorSize;

                        // Sets lacking dtCall map to 0, sets with dtCall but no dtExtend map to 1,
                        // and sets with both map to 2.
                        int detectorTypeCutumVal = 2;
                        if (!LaneGroup.mLaneGroupDetects[i].mDetectorType.Contains(sDetcTypeEnum.dtCall))
                            detectorTypeCutumVal = 0;
                        else if (!LaneGroup.mLaneGroupDetects[i].mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                            detectorTypeCutumVal = 1;

                        if (_detectorTypes.Count <= i)
                            _detectorTypes.Add(detectorTypeCutumVal);
                        else
                            _detectorTypes[i] = detectorTypeCutumVal;

                        // Joins the positive channel numbers with commas; for example, channels
                        // {3,0,5,0} become "3,5".
                        String channels = String.Empty;
                        for (int j = 0; j <= 3; j++)
                        {
                            if (LaneGroup.mLaneGroupDetects[i].channels[j] > 0)
                            {
                                channels = channels + LaneGroup.mLaneGroupDetects[i].channels[j] + ",";
                            }
                        }
                        if (!String.IsNullOrEmpty(channels))
                        {
                            // Drops the trailing comma.
                            channels = channels.Remove(channels.Length - 1);
                        }
                        if (_detectorChannels.Count <= i)
                            _detectorChannels.Add(channels);
                        else
                            _detectorChannels[i] = channels;

                        if (_detectorExtend.Count <= i)
                            _detectorExtend.Add((int)LaneGroup.mLaneGroupDetects[i].mDetectorExtendTicks);
                        else
                            _detectorExtend[i] = (int)LaneGroup.mLaneGroupDetects[i].mDetectorExtendTicks;
                    }
                }

                // Handlers are reattached only after all five collections are consistent.
                _detectorPositions.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorSizes.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorTypes.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorChannels.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorExtend.CollectionChanged += DetectorValuesCollectionChanged;
            }
        }

        /// <summary>
        /// Runs the base refresh first, then rebuilds the template entries.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            base.UpdateAllDynamicComboValues();
            UpdateTemplateValues();
        }

        /// <summary>
        /// Returns mDetectTemplatesNumber+1 names with "(none)" first, in the same order and offset
        /// as TemplateComboValues.
        /// </summary>
        public String[] GetTemplateStrings()
        {
            String[] templates = new String[Network.mDetectTemplatesNumber + 1];

            templates[0] = "(none)";

            for (int i = 1; i <= Network.mDetectTemplatesNumber; i++)
            {
                templates[i] = Network.detectTemplates[i - 1].GetName();              
            }

            return templates;
        }

        /// <summary>
        /// Clears and refills the list, so bound views see a reset followed by adds.
        /// </summary>
        private void UpdateTemplateValues()
        {
            _templateComboValues.Clear();
            _templateComboValues.Add(new ComboBoxStringItem
            {
                Name = "(none)",
                Value = 0
            });

            for (int i = 1; i <= Network.mDetectTemplatesNumber; i++)
            {
                _templateComboValues.Add(new ComboBoxStringItem
                {
                    Name = Network.detectTemplates[i - 1].GetName(),
                    Value = i
                });
            }
        }
    }
}
