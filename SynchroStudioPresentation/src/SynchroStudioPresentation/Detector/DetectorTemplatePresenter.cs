/*
 * Binds one detector template, chosen by TemplateId from the network's detectTemplates, to a
 * property form. Scalar properties read and write the template directly. The per-detector values
 * live in four five-slot integer collections that UpdateCollections fills from the model. Once
 * UpdateCollections has attached DetectorValuesCollectionChanged, any slot the form replaces is
 * written back to the matching detector. Edits made to the collections before that first
 * UpdateCollections call never reach the model.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.DataAccess;
using SynchroStudioCore.Main;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.UndoRedo;
using SynchroStudioCore.Views.BridgesToKeep.Commands;
using SynchroStudioPresentation.ApproachPresenters;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using SynchroStudioCore.Common.Extensions;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation
{
    public class DetectorTemplatePresenter : PropFormPresenterBase
    {
        /// <summary>
        /// Each collection starts with five zero slots, one per detector index 0 to 4, so
        /// UpdateCollections normally overwrites slots rather than appending them.
        /// </summary>
        private ObservableCollection<Int32> _detectorPositions = new() { 0, 0, 0, 0, 0 };
        private ObservableCollection<Int32> _detectorSizes = new() { 0, 0, 0, 0, 0 };
        private ObservableCollection<Int32> _detectorTypes = new() { 0, 0, 0, 0, 0 };
        private ObservableCollection<Int32> _detectorExtend = new() { 0, 0, 0, 0, 0 };


        public DetectorTemplatePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) { }
        #region Presenter Properties

        /// <summary>
        /// Index into detectTemplates used by every other property, so set it before anything reads
        /// the presenter or calls UpdateCollections.
        /// </summary>
        public Int32 TemplateId { get; set; }

        public Int32 NumDects
        {
            get => ((TCNetwork)Network).detectTemplates[TemplateId].mDetectsNumber;
            set
            {
                ((TCNetwork)Network).detectTemplates[TemplateId].SetnumDetects(value);
                // An empty property name is passed because changing the detector count affects
                // several other displayed values.
                NotifyPropertyChanged(String.Empty);
            }
        }

        public Int32 Leading
        {
            get => ((TCNetwork)Network).detectTemplates[TemplateId].GetDetectMax();
            // The setter is empty, so a binding can write here but the value still comes only from
            // the template.
            set { }
        }

        public Int32 Trailing
        {
            get => ((TCNetwork)Network).detectTemplates[TemplateId].GetDetectLast();
            set { }
        }

        /// <summary>
        /// Plain storage only; nothing in this class reads it or writes it to the model.
        /// </summary>
        public String TemplateAdd { get; set; }

        public String Template
        {
            get => ((TCNetwork)Network).detectTemplates[TemplateId].GetName();
            set
            {
                // Invalid input is reported through the project error log instead of an exception,
                // and the template keeps its old name.
                if (value == String.Empty)
                {
                    ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError("Det Templ", "Blank Template not allowed");
                    return;
                }

                // The check uses the template's current name, so a template called Left, Thru or
                // Right can never be renamed.
                if (((TCNetwork)Network).detectTemplates[TemplateId].name == "Left" || ((TCNetwork)Network).detectTemplates[TemplateId].name == "Thru" || ((TCNetwork)Network).detectTemplates[TemplateId].name == "Right")
                {
                    ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError("Det Templ", "Can't rename default templates.");
                    return;
                }

                var nameExists = false;
                // Scans every other template, skipping TemplateId itself; each clash logs one
                // error, so two templates with the same name produce two errors.
                for (Int32 iTempIndex = 0; iTempIndex <= ((TCNetwork)Network).mDetectTemplatesNumber - 1; iTempIndex++)
                {
                    if (iTempIndex != TemplateId)
                    {
                        if (((TCNetwork)Network).detectTemplates[iTempIndex].name == value)
                        {
                            ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError("Det Templ", "Can't rename to an existing template name.");
                            nameExists = true;
                        }
                    }
                }

                // The rename happens only after the whole scan finds no clash, so an invalid name
                // never partly applies.
                if (nameExists == false)
                {
                    ((TCNetwork)Network).detectTemplates[TemplateId].name = value;
                }
            }
        }

        public Int32 FirstDetectorQueue
        {
            get => ((TCNetwork)Network).detectTemplates[TemplateId].Detects[0].queue;
            set
            {
                ((TCNetwork)Network).detectTemplates[TemplateId].Detects[0].queue = (short)value;
                NotifyPropertyChanged(String.Empty);
            }
        }

        public Int32 FirstDetectorDelay
        {
            get => ((TCNetwork)Network).detectTemplates[TemplateId].Detects[0].Delay;
            set
            {
                ((TCNetwork)Network).detectTemplates[TemplateId].Detects[0].Delay = (short)value;
                NotifyPropertyChanged(String.Empty);
            }
        }

        public ObservableCollection<int> DetectorPositions => _detectorPositions;

        public ObservableCollection<int> DetectorSizes => _detectorSizes;

        public ObservableCollection<int> DetectorTypes => _detectorTypes;

        public ObservableCollection<int> DetectorExtend => _detectorExtend;

        #endregion

        #region Events

        /// <summary>
        /// Only Replace actions are handled, which matches the indexed writes a bound form makes;
        /// Add, Remove and Reset leave the model untouched.
        /// </summary>
        private void DetectorValuesCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // The sender is compared by reference to find which detector field to update, and
                // e.NewStartingIndex gives the detector index.
                if (sender == _detectorPositions)
                {
                    ((TCNetwork)Network).detectTemplates[TemplateId].Detects[e.NewStartingIndex].mDetectorPosition = Convert.ToInt16(e.NewItems[0]);
                }
                else if (sender == _detectorSizes)
                {
                    ((TCNetwork)Network).detectTemplates[TemplateId].Detects[e.NewStartingIndex].mDetectorSize = Convert.ToInt16(e.NewItems[0]);
                }
                else if (sender == _detectorTypes)
                {
                    // Removes the two type flags that UpdateCollections turns into the 0 to 2
                    // selector, keeping every other flag the detector has.
                    var Type = ((TCNetwork)Network).detectTemplates[TemplateId].Detects[e.NewStartingIndex].mDetectorType
                        - new SetOf<sDetcTypeEnum> { sDetcTypeEnum.sDetcDisFrnMinEnum, sDetcTypeEnum.sDetcAdvancedMinEnum };
                    var Val = Type.ToInt32();
                    // Takes the integer form of the remaining flags, adds the new selector value
                    // plus one, and converts the sum back into a flag set.
                    Val = (Int32)e.NewItems[0] + 1 + Val;
                    ((TCNetwork)Network).detectTemplates[TemplateId].Detects[e.NewStartingIndex].mDetectorType = SetOf<sDetcTypeEnum>.FromInt32(Val);
                }
                else if (sender == _detectorExtend)
                {
                    ((TCNetwork)Network).detectTemplates[TemplateId].Detects[e.NewStartingIndex].mDetectorExtendTicks = Convert.ToInt16(e.NewItems[0]);
                }
                // Raised after any handled write, so dependent values such as Leading and Trailing
                // are read again.
                NotifyPropertyChanged(String.Empty);
            }
        }

        public void UpdateCollections()
        {
            // The handler is detached first so that refilling the collections below does not write
            // the same values back into the model.
            _detectorPositions.CollectionChanged -= DetectorValuesCollectionChanged;
            _detectorSizes.CollectionChanged -= DetectorValuesCollectionChanged;
            _detectorTypes.CollectionChanged -= DetectorValuesCollectionChanged;
            _detectorExtend.CollectionChanged -= DetectorValuesCollectionChanged;

            // Covers the five fixed slots; slots the test below skips keep whatever they held
            // before.
            for (Int32 i = 0; i <= 4; i++)
            {
                // Uses <=, so the slot whose index equals mDetectsNumber is also filled.
                if (i <= ((TCNetwork)Network).detectTemplates[TemplateId].mDetectsNumber)
                {
                    // Appends only when a slot is missing and otherwise replaces it, so the
                    // collections stay at five items.
                    if (_detectorPositions.Count <= i)
                        _detectorPositions.Add((Int32)((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorPosition);
                    else
                        _detectorPositions[i] = (Int32)((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorPosition;

                    if (_detectorSizes.Count <= i)
                        _detectorSizes.Add((Int32)((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorSize);
                    else
                        _detectorSizes[i] = (Int32)((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorSize;

                    // Maps the flags to a selector: no Advanced flag gives 0, Advanced without
                    // DisFrn gives 1, and both give 2.
                    var val = 2;
                    if (!((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorType.Contains(sDetcTypeEnum.sDetcAdvancedMinEnum))
                    {
                        val = 0;
                    }
                    else if (!((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorType.Contains(sDetcTypeEnum.sDetcDisFrnMinEnum))
                    {
                        val = 1;
                    }

                    if (_detectorTypes.Count <= i)
                        _detectorTypes.Add(val);
                    else
                        _detectorTypes[i] = val;

                    if (_detectorExtend.Count <= i)
                        _detectorExtend.Add((Int32)((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorExtendTicks);
                    else
                        _detectorExtend[i] = (Int32)((TCNetwork)Network).detectTemplates[TemplateId].Detects[i].mDetectorExtendTicks;
                }
            }

            // Reattaching here means only edits made after the refresh are pushed to the model.
            _detectorPositions.CollectionChanged += DetectorValuesCollectionChanged;
            _detectorSizes.CollectionChanged += DetectorValuesCollectionChanged;
            _detectorTypes.CollectionChanged += DetectorValuesCollectionChanged;
            _detectorExtend.CollectionChanged += DetectorValuesCollectionChanged;
        }

        #endregion
    }
}
