/*
 * Exposes the detector settings of the current lane group as bindable properties. Getters read
 * from LaneGroup and return 0 or an empty string when it is null. Simple setters pass the value to
 * LaneGroup.SetData with an item code. Phase and template setters open their own Project
 * transaction, save the node for undo and flag node or network changes. Five fixed five-slot
 * collections hold per-detector values; UpdateCollections refills them from LaneGroup with the
 * change handler detached, and it attaches DetectorValuesCollectionChanged, so item edits reach
 * the model only after UpdateCollections has run at least once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using Syrolio;
using SynchroStudio.Synchro;
using SynchroStudio.Models.V12.Core;
using AdditionalClasses;
using ErrorLogFrm;
using CommonConstants;
using GrapHelpUnit;
using SynCustMessageUnit;
using CommonProgram.Core.Synchro;

namespace SynDetectFrm
{
    public class DetectorViewModel : PropFormViewModel
    {
        public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The value is computed from the lane group each time it is read; nothing is
                    // cached here.
                    return SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            }
            set
            {
                // do nothing
            }
        }
        public int NumDects
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mDetectsNumber;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // SetData with an item code is the route used for plain numeric fields; unlike
                    // the phase setters, this view model opens no transaction and saves nothing
                    // for undo around the call.
                    LaneGroup.SetData(value, eLGItem.itNumDetects);
                    NotifyPropertyChanged();
                }
            }
        }
        public string ExtendPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The stored phase ids are encoded into one space-separated string; an empty
                    // encoding is shown to the user as "None" rather than a blank cell.
                    string w = GrapHelpUnit.GrapHelpUnitUnit.EncodePhaseStr(LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                    if (w == string.Empty)
                    {
                        w = "None";
                    }
                    return w;
                }
                return string.Empty;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // A locked time plan or a disallowed light status rejects the edit before the
                    // confirmation dialog appears; CheckTimingsLocked also logs the reason.
                    if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    {
                        return;
                    }
                    if (LaneGroup != null)
                    {
                        string mStr = "Detector Phase is not normally overridden.\nTo change the phase for this movement, use the Permitted or Protected Phase row.\nNormally this field is only used for movements served by 2 or more phases.\nPress OK to continue.";
                        TMsgDlgType mDlgType = TMsgDlgType.mtInformation;
                        SetOf<TMsgDlgBtn> Buttons;
                        Buttons = default;
                        Buttons.Add(TMsgDlgBtn.mbOK);
                        Buttons.Add(TMsgDlgBtn.mbCancel);
                        // The change is applied only when the user presses OK; Cancel leaves the
                        // model untouched and raises no notification.
                        if (MessageBoxResult.OK == SynCustMessageUnit.SynCustMessageUnitUnit.MessageDlgAsk(mStr, mDlgType, Buttons, 0, "ExtendPhase"))
                        {
                            // Undo is saved after the transaction begins and before any field is
                            // written, so the saved state is the one the user had before the edit.
                            Project.BeginTrans(true);
                            Node.SaveForUndo();
                            int i;
                            // The parse result is discarded; text that is not a number leaves i at
                            // 0, so only an empty string or a literal -9999 takes the
                            // SetExtendPhases branch.
                            _ = int.TryParse(value, out i);
                            // DecodePhaseStr fills this four-slot array by reference, and the same
                            // array then becomes the lane group's extend phase block.
                            int[] mIds = new int[4];
                            if (i == -9999 || value == string.Empty)
                            {
                                LaneGroup.SetExtendPhases();
                            }
                            else
                            {
                                GrapHelpUnit.GrapHelpUnitUnit.DecodePhaseStr(value, ref mIds);
                                // Only the first id is clamped; a negative first entry such as -3
                                // is stored as 0, while the other three slots are stored as
                                // decoded.
                                if (mIds[0] < 0)
                                {
                                    mIds[0] = 0;
                                }
                                LaneGroup.laneGroupScenario.mExtendPhaseIdsBlock = mIds;
                            }
                            SetOf<ChangeEnumsSetEnum> changes = default;
                            // dirTiming is recorded on the node before EndTrans closes the
                            // transaction, so the change is part of that transaction.
                            changes.Add(ChangeEnumsSetEnum.dirTiming);
                            Node.AddToNodeCurrentChanges(changes);
                            Project.EndTrans(new SetOf<EFlagsEnum>());
                            NotifyPropertyChanged();
                        }
                    }
                }
            }
        }
        public SIM_Overridable SwitchPhase
        {
            get
            {
                if (LaneGroup != null)
                {
                    // When extend is not at its default the stored phase is wrapped as overridden
                    // data; otherwise the same integer is converted as a plain value.
                    if (!LaneGroup.IsExtendDefault())
                    {
                        return GrapHelpUnitUnit.OverrideData(LaneGroup.laneGroupScenario.mLGSwitchPhase);
                    }
                    else
                    {
                        return GrapHelpUnitUnit.IntToOverridable(LaneGroup.laneGroupScenario.mLGSwitchPhase);
                    }
                }
                // With no lane group the default SIM_Overridable is returned.
                return default(SIM_Overridable);
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (CheckTimingsLocked() || !CheckAllowedForLightStatus())
                    {
                        return;
                    }
                    if (LaneGroup != null)
                    {
                        string mStr = "Detector Phase is not normally overridden.\nTo change the phase for this movement, use the Permitted or Protected Phase row.\nNormally this field is only used for movements served by 2 or more phases.\nPress OK to continue.";
                        TMsgDlgType mDlgType = TMsgDlgType.mtInformation;
                        SetOf<TMsgDlgBtn> Buttons;
                        Buttons = default;
                        Buttons.Add(TMsgDlgBtn.mbOK);
                        Buttons.Add(TMsgDlgBtn.mbCancel);
                        // This repeats the ExtendPhase guard, message and dialog key, so both
                        // edits ask the same question.
                        if (MessageBoxResult.OK == SynCustMessageUnit.SynCustMessageUnitUnit.MessageDlgAsk(mStr, mDlgType, Buttons, 0, "ExtendPhase"))
                        {
                            Project.BeginTrans(true);
                            Node.SaveForUndo();
                            // The overridable value is flattened back to the integer field; no
                            // IsExtendDefault check is made when writing.
                            LaneGroup.laneGroupScenario.mLGSwitchPhase = GrapHelpUnitUnit.OverridableToInt(value);
                            SetOf<ChangeEnumsSetEnum> changes = default;
                            changes.Add(ChangeEnumsSetEnum.dirTiming);
                            Node.AddToNodeCurrentChanges(changes);
                            Project.EndTrans(new SetOf<EFlagsEnum>());
                            NotifyPropertyChanged();
                        }
                    }
                }
            }
        }
        public int Leading
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mLeadingDetectorPositionPlusSize;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itDetectMax);
                    NotifyPropertyChanged();
                }
            }
        }
        public int Trailing
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mTrailingDetectorPosition;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itDetectLast);
                    NotifyPropertyChanged();
                }
            }
        }
        public int Template
        {
            get
            {
                if (LaneGroup != null)
                {
                    // FindTemplate gives a position in the network's template list and the result
                    // is shifted up by one, so position 0 is returned as 1 and a result of -1 is
                    // returned as 0.
                    return Project.ActiveNetwork.FindTemplate(LaneGroup.DetectTemplate) + 1;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // The value written is passed unchanged to SetData, without reversing the +1
                    // shift applied by the getter.
                    LaneGroup.SetData(value, eLGItem.itDetectTemplate);
                    NotifyPropertyChanged();
                }
            }
        }
        public string TemplateAdd
        {
            get
            {
                // don't let user get this value
                return string.Empty;
            }
            set
            {
                // An empty name is ignored, so clearing the field never creates a template.
                if (value != string.Empty)
                {
                    bool answer = false;
                    // A non-negative FindTemplate result means the name already exists, and
                    // replacing it needs the user's OK; a new name is added without asking.
                    if (Project.ActiveNetwork.FindTemplate(value) >= 0)
                    {
                        answer = false;
                        string mStr = "A Detector Template with this name exists.\nClick OK to replace.";
                        TMsgDlgType mDlgType = TMsgDlgType.mtInformation;
                        SetOf<TMsgDlgBtn> Buttons;
                        Buttons = default;
                        Buttons.Add(TMsgDlgBtn.mbOK);
                        Buttons.Add(TMsgDlgBtn.mbCancel);
                        if (MessageBoxResult.OK == SynCustMessageUnit.SynCustMessageUnitUnit.MessageDlgAsk(mStr, mDlgType, Buttons, 0, "TempReplace"))
                        {
                            answer = true;
                        }
                    }
                    else
                    {
                        answer = true;
                    }
                    if (answer)
                    {
                        // The whole save happens in one transaction: the network is flagged
                        // NET_CHANGED_DET_TEMP, the template is added from this lane group, the
                        // node is saved for undo, and the lane group is pointed at the template
                        // name.
                        Project.BeginTrans(true);
                        SetOf<NetworkChangeEnumsSetEnum> networkChanges = default;
                        networkChanges.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_DET_TEMP);
                        Project.ActiveNetwork.AddToNetworkCurChanges(networkChanges);
                        Project.ActiveNetwork.AddTemplate(value, LaneGroup);
                        // The node is fetched from the active network by mNodeId instead of using
                        // Node directly, for both the undo save and the dirLane flag.
                        Project.ActiveNetwork.NetNode(Node.mNodeId).SaveForUndo();
                        LaneGroup.DetectTemplate = value;
                        SetOf<ChangeEnumsSetEnum> changes = default;
                        changes.Add(ChangeEnumsSetEnum.dirLane);
                        Project.ActiveNetwork.NetNode(Node.mNodeId).AddToNodeCurrentChanges(changes);
                        Project.EndTrans(new SetOf<EFlagsEnum>());
                        NotifyPropertyChanged();
                    }
                }
            }
        }
        public int FirstDetectorQueue
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Only the first entry of mLaneGroupDetects is read here, whatever the
                    // detector count.
                    return LaneGroup.mLaneGroupDetects[0].queue;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // Writes go through SetData with itQueue; the getter, by contrast, reads
                    // detector 0 directly.
                    LaneGroup.SetData(value, eLGItem.itQueue);
                    NotifyPropertyChanged();
                }
            }
        }
        public int FirstDetectorDelay
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mLaneGroupDetects[0].Delay;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // Writes go through SetData with itDelay; the getter reads detector 0's Delay
                    // directly.
                    LaneGroup.SetData(value, eLGItem.itDelay);
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Each collection starts with five slots, matching the indices 0 to 4 that
        /// UpdateCollections fills, so the bound grid has a cell for every detector before any data
        /// arrives.
        /// </summary>
        private ObservableCollection<int> _detectorPositions = new ObservableCollection<int> { 0, 0, 0, 0, 0 };
        public ObservableCollection<int> DetectorPositions
        {
            get
            {
                return _detectorPositions;
            }
        }
        private ObservableCollection<int> _detectorSizes = new ObservableCollection<int> { 0, 0, 0, 0, 0 };
        public ObservableCollection<int> DetectorSizes
        {
            get
            {
                return _detectorSizes;
            }
        }
        private ObservableCollection<int> _detectorTypes = new ObservableCollection<int> { 0, 0, 0, 0, 0 };
        public ObservableCollection<int> DetectorTypes
        {
            get
            {
                return _detectorTypes;
            }
        }
        /// <summary>
        /// Channels are kept as text, a comma-separated list of up to four channel numbers for each
        /// detector.
        /// </summary>
        private ObservableCollection<string> _detectorChannels = new ObservableCollection<string> { "", "", "", "", "" };
        public ObservableCollection<string> DetectorChannels
        {
            get
            {
                return _detectorChannels;
            }
        }
        /// <summary>
        /// Extend values are copied from each detector's mDetectorExtendTicks.
        /// </summary>
        private ObservableCollection<int> _detectorExtend = new ObservableCollection<int> { 0, 0, 0, 0, 0 };
        public ObservableCollection<int> DetectorExtend
        {
            get
            {
                return _detectorExtend;
            }
        }
 
        /// <summary>
        /// Returns true only when NetworkUnitUnit.NotAllowedForLightStatus reports false.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();

        }
        /// <summary>
        /// Reports whether the node's time plan is locked and logs a "Timing" error when it is;
        /// with no Node it returns false, so edits are not blocked.
        /// </summary>
        private bool CheckTimingsLocked()
        {
            bool result = false;
            if (Node != null)
            {
                result = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
                if (result)
                {
                    ErrorLogFrmUnit.AddError("Timing", "Timings locked, value can't be changed");
                }
            }
            return result;
        }


        private void DetectorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only item replacement is handled; Add, Remove, Move and Reset events are ignored,
            // and UpdateCollections adds items only while this handler is detached.
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (sender == _detectorPositions)
                {
                    // Index and value are packed into one integer for SetData: replacing slot 2
                    // with 150 sends 2 * 10000 + 150 = 20150 with itDetectPosition.
                    LaneGroup.SetData((e.NewStartingIndex * 10000) + (int)e.NewItems[0], eLGItem.itDetectPosition);
                }
                else if (sender == _detectorSizes)
                {
                    LaneGroup.SetData((e.NewStartingIndex * 10000) + (int)e.NewItems[0], eLGItem.itDetectSize);
                }
                else if (sender == _detectorTypes)
                {
                    // Detector type is not packed; slot index and the 0, 1 or 2 code go to
                    // SetDataDetectType as separate arguments.
                    LaneGroup.SetDataDetectType(e.NewStartingIndex, (int)e.NewItems[0]);
                }
                else if (sender == _detectorChannels)
                {
                    // channel needs to save for undo
                    byte[] mCha = new byte[4];
                    string tST = string.Empty;
                    int i = 0;
                    string mStr = e.NewItems[0].ToString();
                    // The text is split on spaces, plus signs and commas into at most four tokens,
                    // each converted with dVal and cast to a byte: "3,7" gives {3, 7, 0, 0}, and
                    // tokens after the fourth are dropped.
                    while (mStr != string.Empty && i <= 3)
                    {
                        string mStrTemp = mStr;
                        GrapHelpUnit.GrapHelpUnitUnit.Tok(ref mStrTemp, ref tST, " +,");
                        mStr = mStrTemp;
                        mCha[i] = (byte)GrapHelpUnit.GrapHelpUnitUnit.dVal(tST);
                        i += 1;
                    }
                    bool needToSetChannel = false;
                    // Compares all four parsed channels with the stored ones so that a transaction
                    // and undo entry are made only when something changed.
                    for (i = 0; i <= 3; i++)
                    {
                        if (mCha[i] != LaneGroup.mLaneGroupDetects[e.NewStartingIndex].channels[i])
                        {
                            needToSetChannel = true;
                        }
                    }
                    if (needToSetChannel)
                    {
                        Project.BeginTrans(true);
                        Node.SaveForUndo();
                        // Channels are written straight into the detector record rather than
                        // through SetData, so this branch opens its own transaction and saves undo
                        // first.
                        for (i = 0; i <= 3; i++)
                        {
                            LaneGroup.mLaneGroupDetects[e.NewStartingIndex].channels[i] = mCha[i];
                        }
                        SetOf<ChangeEnumsSetEnum> changes = default;
                        changes.Add(ChangeEnumsSetEnum.dirLane);
                        Node.AddToNodeCurrentChanges(changes);
                        Project.EndTrans(new SetOf<EFlagsEnum>());
                    }
                }
                else if (sender == _detectorExtend)
                {
                    LaneGroup.SetData((e.NewStartingIndex * 10000) + (int)e.NewItems[0], eLGItem.itExtend);
                }
                // Raised after every replacement, including channel edits that changed nothing.
                NotifyPropertyChanged();
            }
        }

        public void UpdateCollections()
        {
            if (LaneGroup != null)
            {
                // remove event until finished updating the collections
                _detectorPositions.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorSizes.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorTypes.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorChannels.CollectionChanged -= DetectorValuesCollectionChanged;
                _detectorExtend.CollectionChanged -= DetectorValuesCollectionChanged;

                // The loop runs over the five slots but only refreshes indices up to and including
                // mDetectsNumber; with mDetectsNumber 2, slots 0 to 2 are updated and slots 3 and
                // 4 keep whatever they held before.
                for (int i = 0; i <= 4; i++)
                {
                    if (i <= LaneGroup.mDetectsNumber)
                    {
                        // An item is added only while the collection is shorter than the slot
                        // index; otherwise the existing item is replaced in place so bindings stay
                        // on the same collection.
                        if (_detectorPositions.Count <= i)
                        {
                            _detectorPositions.Add((int)LaneGroup.mLaneGroupDetects[i].mDetectorPosition);
                        }
                        else
                        {
                            _detectorPositions[i] = (int)LaneGroup.mLaneGroupDetects[i].mDetectorPosition;
                        }
                        //DetectorSizes
                        if (_detectorSizes.Count <= i)
                        {
                            _detectorSizes.Add((int)LaneGroup.mLaneGroupDetects[i].mDetectorSize);
                        }
                        else
                        {
                            _detectorSizes[i] = (int)LaneGroup.mLaneGroupDetects[i].mDetectorSize;
                        }
                        //DetectorTypes
                        int detectType = 2;
                        if(!LaneGroup.mLaneGroupDetects[i].mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                        {
                            detectType = 0;
                        }else if (!LaneGroup.mLaneGroupDetects[i].mDetectorType.Contains(sDetcTypeEnum.dtCall))
                        {
                            detectType = 1;
                        }
                        if (_detectorTypes.Count <= i)
                        {
                            _detectorTypes.Add(detectType);
                        }
                        else
                        {
                            _detectorTypes[i] = detectType;
                        }
                        //DetectorChannels
                        string detectChannel = string.Empty;
                        // Channels of 0 are skipped and the rest joined with commas, so stored {3,
                        // 0, 7, 0} becomes "3,7", and all zeros give an empty string.
                        for (int j = 0; j <= 3; j++)
                        {
                            if (LaneGroup.mLaneGroupDetects[i].channels[j] > 0)
                            {
                                detectChannel = detectChannel + GrapHelpUnit.GrapHelpUnitUnit.dStr(LaneGroup.mLaneGroupDetects[i].channels[j]) + ",";
                            }
                        }
                        if (detectChannel.Length > 0)
                        {
                            // Drops the trailing comma left by the loop above.
                            detectChannel = detectChannel.Remove(detectChannel.Length - 1, 1);
                        }
                        if (_detectorChannels.Count <= i)
                        {
                            _detectorChannels.Add(detectChannel);
                        }
                        else
                        {
                            _detectorChannels[i] = detectChannel;
                        }
                        //DetectorExtend
                        if (_detectorExtend.Count <= i)
                        {
                            _detectorExtend.Add((int)LaneGroup.mLaneGroupDetects[i].mDetectorExtendTicks);
                        }
                        else
                        {
                            _detectorExtend[i] = (int)LaneGroup.mLaneGroupDetects[i].mDetectorExtendTicks;
                        }

                    }
                }

                // add back events
                _detectorPositions.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorSizes.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorTypes.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorChannels.CollectionChanged += DetectorValuesCollectionChanged;
                _detectorExtend.CollectionChanged += DetectorValuesCollectionChanged;
            }
       }
    }
}
