// The column logic of the Detector Templates window (SynDetectTempFrm; its view model DetectorTemplateViewModel): one
// column per template of the network (TemplateId indexes CoreNetwork.detectTemplates). It reads and edits the
// template's name, number of detectors and each detector's position, size, type (0 extend, 1 call, 2 call and extend,
// as the detector window's combo) and extend time, as DetectorPresenter does for a lane group.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public class DetectorTemplatePresenter : PropFormPresenterBase
    {
        /// <summary>
        /// One list per detector row of the grid, indexed like Template.Detects; UpdateCollections
        /// fills them and DetectorValuesCollectionChanged writes a replaced item back to the
        /// template.
        /// </summary>
        private readonly ObservableCollection<int> _detectorPositions = new ObservableCollection<int>();
        private readonly ObservableCollection<int> _detectorSizes = new ObservableCollection<int>();
        private readonly ObservableCollection<int> _detectorTypes = new ObservableCollection<int>();
        private readonly ObservableCollection<int> _detectorExtend = new ObservableCollection<int>();

        public DetectorTemplatePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Set by the view model; an index outside detectTemplates makes Template null, and then
        /// every getter returns its default and every setter does nothing.
        /// </summary>
        public int TemplateId { get; set; }

        public CoreDetectTemplate Template =>
            Network != null && TemplateId >= 0 && TemplateId < Network.detectTemplates.Length ? Network.detectTemplates[TemplateId] : null;

        public string TemplateName
        {
            get => Template?.name ?? string.Empty;
            // A null name is stored as empty, and MakeNameUnique runs after the assignment, so the
            // stored name can differ from the value given. An unchanged name returns early,
            // leaving the network's changed flag as it is.
            set
            {
                if (Template == null || Template.name == value)
                {
                    return;
                }
                Template.name = value ?? string.Empty;
                Template.MakeNameUnique();
                Network.mNetworkIsChanged = true;
                // An empty property name tells the grid that every property may have changed; the
                // enable rules depend on the name and the detector count.
                NotifyPropertyChanged(string.Empty);
            }
        }

        public int NumDects
        {
            get => Template?.mDetectsNumber ?? 0;
            set
            {
                if (Template == null)
                {
                    return;
                }
                // Clamped to 0..MAX_DETECTS: -3 becomes 0, and anything above the maximum becomes
                // MAX_DETECTS.
                Template.mDetectsNumber = Math.Max(0, Math.Min(CoreDetectTemplate.MAX_DETECTS, value));
                Network.mNetworkIsChanged = true;
                NotifyPropertyChanged(string.Empty);
            }
        }

        public int Leading => Template?.GetDetectMax() ?? 0;

        public int Trailing => Template?.GetDetectLast() ?? 0;

        /// <summary>
        /// The queue and delay values belong to the first detector (Detects[0]) alone; the event
        /// handler enables their rows only for detector 1.
        /// </summary>
        public int FirstDetectorQueue
        {
            get => Template?.Detects[0].queue ?? 0;
            set => SetFirstDetector(value, true);
        }

        public int FirstDetectorDelay
        {
            get => Template?.Detects[0].Delay ?? 0;
            set => SetFirstDetector(value, false);
        }

        public ObservableCollection<int> DetectorPositions => _detectorPositions;
        public ObservableCollection<int> DetectorSizes => _detectorSizes;
        public ObservableCollection<int> DetectorTypes => _detectorTypes;
        public ObservableCollection<int> DetectorExtend => _detectorExtend;

        private void SetFirstDetector(int value, bool queue)
        {
            if (Template == null)
            {
                return;
            }
            if (queue)
            {
                // Negative input is stored as 0.
                Template.Detects[0].queue = (short)Math.Max(0, value);
            }
            else
            {
                Template.Detects[0].Delay = (short)Math.Max(0, value);
            }
            Network.mNetworkIsChanged = true;
            NotifyPropertyChanged(string.Empty);
        }

        // Reloads the detector lists from the template (the grid binds to their items).
        public void UpdateCollections()
        {
            CoreDetectTemplate t = Template;
            if (t == null)
            {
                return;
            }
            // Put replaces items that already exist, which raises Replace events. The handler is
            // detached first so a reload is not written back to the template and does not mark the
            // network changed.
            Hook(false);
            for (int i = 0; i < CoreDetectTemplate.MAX_DETECTS; i++)
            {
                // Reading the type: without call it is 0 (extend), call without extend is 1, call
                // with extend is 2. DetectorValuesCollectionChanged converts these numbers back
                // into the same flags.
                int type = !t.Detects[i].mDetectorType.Contains(sDetcTypeEnum.dtCall) ? 0
                    : !t.Detects[i].mDetectorType.Contains(sDetcTypeEnum.dtExtend) ? 1 : 2;
                Put(_detectorPositions, i, t.Detects[i].mDetectorPosition);
                Put(_detectorSizes, i, t.Detects[i].mDetectorSize);
                Put(_detectorTypes, i, type);
                Put(_detectorExtend, i, t.Detects[i].mDetectorExtendTicks);
            }
            // Re-attaches the handler, so edits are written back only after the first reload.
            Hook(true);
        }

        private static void Put(ObservableCollection<int> list, int i, int value)
        {
            // The loop fills indices in order from 0, so an append always lands at index i; on
            // later reloads the items already exist and are replaced.
            if (list.Count <= i)
            {
                list.Add(value);
            }
            else
            {
                list[i] = value;
            }
        }

        private void Hook(bool on)
        {
            foreach (var list in new[] { _detectorPositions, _detectorSizes, _detectorTypes, _detectorExtend })
            {
                // Detaching before attaching keeps a repeated Hook(true) from registering the
                // handler twice.
                list.CollectionChanged -= DetectorValuesCollectionChanged;
                if (on)
                {
                    list.CollectionChanged += DetectorValuesCollectionChanged;
                }
            }
        }

        // A cell edit replaces one item of a list: it is written to that detector of the template.
        private void DetectorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Replace, the action for an edit of an existing item, is handled; any other
            // change is ignored.
            if (e.Action != NotifyCollectionChangedAction.Replace || Template == null)
            {
                return;
            }
            int i = e.NewStartingIndex;
            int value = (int)e.NewItems[0];
            if (sender == _detectorPositions)
            {
                Template.Detects[i].mDetectorPosition = (short)Math.Max(0, value);
            }
            else if (sender == _detectorSizes)
            {
                Template.Detects[i].mDetectorSize = (short)Math.Max(0, value);
            }
            else if (sender == _detectorTypes)
            {
                var type = new SetOf<sDetcTypeEnum>();
                // Writing the type: 0 gives extend, 1 gives call, 2 gives call and extend. A value
                // above 2 also gives call and extend, and a negative value gives extend.
                if (value >= 1)
                {
                    type.Include(sDetcTypeEnum.dtCall);
                }
                if (value != 1)
                {
                    type.Include(sDetcTypeEnum.dtExtend);
                }
                Template.Detects[i].mDetectorType = type;
            }
            else if (sender == _detectorExtend)
            {
                Template.Detects[i].mDetectorExtendTicks = (short)Math.Max(0, value);
            }
            Network.mNetworkIsChanged = true;
            NotifyPropertyChanged(string.Empty);
        }
    }

    // The enable rules of the template columns: a detector's rows only while the template has that detector, the
    // queue and delay rows only for the first detector.
    public class DetectorTemplateEventHandler : PropFormEventHandlerBase
    {
        public DetectorTemplateEventHandler(DetectorTemplatePresenter presenter) : base(presenter)
        {
        }

        private DetectorTemplatePresenter Presenter => (DetectorTemplatePresenter)_presenter;

        /// <summary>
        /// Detector numbers start at 1 here: with NumDects 3, detectors 1 to 3 give true and
        /// detector 4 gives false. With no template the result is always false.
        /// </summary>
        public bool DisableIfNoDetectorInTemplate(int detector)
        {
            return Presenter.Template != null && detector <= Presenter.NumDects;
        }

        public bool DisableIfNotFirstDetector(int detector)
        {
            // True only for detector 1, and only when the template has at least one detector.
            return Presenter.Template != null && detector == 1 && Presenter.NumDects >= 1;
        }
    }
}
