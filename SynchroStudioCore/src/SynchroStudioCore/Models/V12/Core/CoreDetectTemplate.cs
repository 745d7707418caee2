/*
 * Holds a reusable detector layout: an active count, a name and a fixed array of five DetectInfo
 * records (position, size, four channel bytes, type set, extend, delay, queue). BuildFieldMap
 * persists the count, the name and all five records through MapDetects, which lane groups also
 * call for their own detectors. Default lengths are multiplied by 3 when the owning network's
 * mIsMetric is set. clear, SetDefault and SetnumDetects refill the records from a count or a
 * direction. MakeNameUnique keeps the name distinct among the network's detectTemplates.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // A named detector layout (up to 5 detectors) the lane groups can take their detectors from.
    public class CoreDetectTemplate : BaseClass, ICoreDetectTemplate
    {
        /// <summary>
        /// The capacity of every detector array built here. Only the first mDetectsNumber entries
        /// are in use.
        /// </summary>
        public const int MAX_DETECTS = 5;

        /// <summary>
        /// The number of leading Detects entries that are active. GetDetectLast and GetDetectMax
        /// scan only these.
        /// </summary>
        public int mDetectsNumber;
        public string name = string.Empty;
        public DetectInfo[] Detects = NewDetects();
        public int endMark;

        /// <summary>
        /// The network when one was passed, otherwise the owner. Net casts it to CoreNetwork, so
        /// the metric scaling and the name checks only work when this is a CoreNetwork.
        /// </summary>
        public IBaseClass owner;

        public CoreDetectTemplate(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            owner = a_net ?? own;
            // clear runs after owner is set because it reads the metric flag through Net.
            clear();
        }

        public static CoreDetectTemplate CreateB(IBaseClass own, IBaseClass a_net, int idNum)
        {
            return new CoreDetectTemplate(own, a_net, idNum);
        }

        /// <summary>
        /// Each record gets its own four-byte channels array, so no two records share channel
        /// storage.
        /// </summary>
        internal static DetectInfo[] NewDetects()
        {
            var detects = new DetectInfo[MAX_DETECTS];
            for (int i = 0; i < MAX_DETECTS; i++)
            {
                detects[i] = new DetectInfo { channels = new byte[4] };
            }
            return detects;
        }

        // The detectors as records of the field map (shared with the lane groups' detectors).
        internal static void MapDetects(TObjectField map, object owner, string name, int count)
        {
            // Builds count records whatever the active count is, so all five slots are saved. Each
            // record's subfields are added in the order position, size, channels, type, extend,
            // delay, queue.
            var array = new TArrayField<DetectInfo>(name, owner, 0);
            map.Add(array);
            for (int i = 0; i < count; i++)
            {
                var rec = new TRecordField("Value", array);
                array.Add(rec);
                rec.Add(new TSmallIntField(nameof(DetectInfo.mDetectorPosition), rec.Value));
                rec.Add(new TSmallIntField(nameof(DetectInfo.mDetectorSize), rec.Value));
                var ch = new TArrayField<byte>(nameof(DetectInfo.channels), rec.Value, 0);
                rec.Add(ch);
                // Four byte fields, matching the four-byte channels arrays created by NewDetects
                // and clear.
                for (int c = 0; c < 4; c++)
                {
                    ch.Add(new TByteField("Value", ch));
                }
                rec.Add(new TEnumSetField<sDetcTypeEnum>(nameof(DetectInfo.mDetectorType), rec.Value));
                rec.Add(new TSmallIntField(nameof(DetectInfo.mDetectorExtendTicks), rec.Value));
                rec.Add(new TSmallIntField(nameof(DetectInfo.Delay), rec.Value));
                rec.Add(new TSmallIntField(nameof(DetectInfo.queue), rec.Value));
            }
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(mDetectsNumber), this));
            FieldMap.Add(new TStringField(nameof(name), this));
            MapDetects(FieldMap, this, nameof(Detects), MAX_DETECTS);
        }

        private CoreNetwork Net => owner as CoreNetwork;

        /// <summary>
        /// Returns 3 for a metric network and 1 otherwise, including when the owner is not a
        /// CoreNetwork. Every default length is multiplied by it.
        /// </summary>
        private int MetricCoeff() => Net?.mIsMetric == true ? 3 : 1;

        /// <summary>
        /// Builds a new set on each call, so detectors never share one type-set instance.
        /// </summary>
        private static SetOf<sDetcTypeEnum> CallExtend()
        {
            var t = new SetOf<sDetcTypeEnum>();
            t.Include(sDetcTypeEnum.dtCall);
            t.Include(sDetcTypeEnum.dtExtend);
            return t;
        }

        /// <summary>
        /// Leaves zero detectors active but still fills all five slots with call-and-extend
        /// defaults. Non-metric positions are 0, 100, 200, 300, 400 with size 6. Metric positions
        /// are 0, 300, 600, 900, 1200 with size 18.
        /// </summary>
        public override void clear()
        {
            base.clear();
            mDetectsNumber = 0;
            name = string.Empty;
            for (int i = 0; i < MAX_DETECTS; i++)
            {
                Detects[i] = new DetectInfo { channels = new byte[4] };
                if (Net?.mIsMetric == true)
                {
                    Detects[i].mDetectorSize = 18;
                    Detects[i].mDetectorPosition = (short)(300 * i);
                }
                else
                {
                    Detects[i].mDetectorPosition = (short)(100 * i);
                    Detects[i].mDetectorSize = 6;
                }
                Detects[i].mDetectorType = CallExtend();
            }
        }

        public CoreDetectTemplate Duplicate(IBaseClass own)
        {
            // The owner network's factory creates the copy with own as both owner and network and
            // id 0. assign then copies this template's fields into it.
            CoreDetectTemplate result = NetworkObjectFactory.Of(owner).CreateDetectTemplate(own, own, 0);
            result.assign(this);
            return result;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        public override eObjType objectType()
        {
            return eObjType.OT_DETECT_TEMPLATE;
        }

        // The nearest start of an extending (non-queue) detector: where the last call extends from.
        public int GetDetectLast()
        {
            // 9999 marks "none found" and is returned as 0. For example, extending detectors at 94
            // and 0 give 0, a single one at 94 gives 94, and none gives 0. Queue detectors (queue
            // > 0) and call-only detectors are ignored.
            int result = 9999;
            for (int i = 0; i < mDetectsNumber; i++)
            {
                if (Detects[i].queue <= 0 && Detects[i].mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                {
                    result = Math.Min(result, Detects[i].mDetectorPosition);
                }
            }
            return result == 9999 ? 0 : result;
        }

        // The farthest end of an extending (non-queue) detector.
        public int GetDetectMax()
        {
            // For example, extending detectors at 0 (size 6) and 94 (size 6) give max(6, 100) =
            // 100. With no extending detector the result is 0.
            int result = 0;
            for (int i = 0; i < mDetectsNumber; i++)
            {
                if (Detects[i].queue <= 0 && Detects[i].mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                {
                    result = Math.Max(result, Detects[i].mDetectorPosition + Detects[i].mDetectorSize);
                }
            }
            return result;
        }

        public string GetName()
        {
            return name;
        }

        // Numbers the name on (DT1, DT2...) until no other template of the network has it.
        public void MakeNameUnique()
        {
            // An empty name starts as "DT1". Names are cut to 13 characters before the first
            // check.
            if (name.Length == 0)
            {
                name = "DT1";
            }
            if (name.Length > 13)
            {
                name = name.Substring(0, 13);
            }
            if (!NameTaken(name))
            {
                return;
            }
            // Splits off any trailing digits and counts up from their value. For example, "DT3"
            // taken gives root "DT" and tries DT4, DT5 and so on. "Main" taken gives an empty
            // digit part, so TryParse leaves i at 0 and the first try is "Main1".
            string root = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            int.TryParse(name.Substring(root.Length), out int i);
            do
            {
                i++;
                name = root + i;
            } while (NameTaken(name));
        }

        private bool NameTaken(string aName)
        {
            // Without a CoreNetwork no name counts as taken. Null entries and this template itself
            // are skipped, and names are compared exactly with ==.
            if (Net == null)
            {
                return false;
            }
            foreach (CoreDetectTemplate t in Net.detectTemplates)
            {
                if (t != null && t != this && t.name == aName)
                {
                    return true;
                }
            }
            return false;
        }

        // Synchro's default layouts: one 20 ft detector at the stop bar for turns; a 6 ft one at the stop bar
        // and another at 94 ft for throughs.
        public void SetDefault(DirectionEnum f)
        {
            int coeff = MetricCoeff();
            // Replaces the whole array, so every slot is reset to an empty record. Directions
            // other than the left, right and through cases keep the old mDetectsNumber over those
            // empty records. Metric through example: 0 with size 18, and 282 with size 18.
            Detects = NewDetects();
            switch (f)
            {
                case DirectionEnum.LN_LEFT_TURN:
                case DirectionEnum.LN_RIGHT_TURN:
                    mDetectsNumber = 1;
                    Detects[0].mDetectorPosition = 0;
                    Detects[0].mDetectorSize = (short)(20 * coeff);
                    Detects[0].mDetectorType = CallExtend();
                    break;
                case DirectionEnum.LN_THRU:
                    mDetectsNumber = 2;
                    Detects[0].mDetectorPosition = 0;
                    Detects[0].mDetectorSize = (short)(6 * coeff);
                    Detects[0].mDetectorType = CallExtend();
                    Detects[1].mDetectorPosition = (short)(94 * coeff);
                    Detects[1].mDetectorSize = (short)(6 * coeff);
                    Detects[1].mDetectorType = CallExtend();
                    break;
            }
        }

        // Adding detectors repeats the last one 50 ft further up.
        public void SetnumDetects(int n)
        {
            // The count is clamped to 0..5. Shrinking only lowers the count, and the records
            // beyond it stay as they were. Growing from 2 detectors at 0 and 94 to 4 adds
            // detectors at 144 and 194, each size 6 with delay and queue reset.
            n = Math.Max(0, Math.Min(MAX_DETECTS, n));
            int coeff = MetricCoeff();
            if (n > mDetectsNumber)
            {
                if (mDetectsNumber == 0)
                {
                    // Growing from zero first places a 6-unit call/extend detector at the stop
                    // bar, so the copying loop has a record to start from.
                    Detects[0] = new DetectInfo { channels = new byte[4], mDetectorPosition = 0, mDetectorSize = (short)(6 * coeff), mDetectorType = CallExtend() };
                }
                // Starts at 1 when slot 0 was just built, otherwise at the first new slot. Each
                // new record is a clone of the one before, so channels and type carry over.
                for (int v1 = Math.Max(1, mDetectsNumber); v1 < n; v1++)
                {
                    Detects[v1] = (DetectInfo)Detects[v1 - 1].Clone();
                    Detects[v1].mDetectorPosition = (short)(Detects[v1].mDetectorPosition + 50 * coeff);
                    Detects[v1].mDetectorSize = (short)(6 * coeff);
                    Detects[v1].Delay = 0;
                    Detects[v1].queue = 0;
                }
            }
            mDetectsNumber = n;
        }
    }
}
