/*
 * Detector template held by a TCNetwork: a name plus a fixed array of five LegacyDetectInfo
 * entries, of which the first mDetectsNumber are in use. Sequential packing and fixed-size
 * marshalling hold the name to 16 characters and the array to 5 entries. CreateB builds an empty
 * template whose constructor calls clear() to fill all five slots with unit-dependent defaults.
 * CreateFromFile reads one from a DBufferedFile and registers it with the network through
 * SetTemplate. SetDefault and SetnumDetects reshape the detector list, GetDetectLast and
 * GetDetectMax report the span of extend detectors, and MakeNameUnique checks the name against the
 * network's other templates.
 */
namespace SynchroStudioCore.Models.V10
{
    using SynchroStudioCore.Common.SupportClasses;
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TCDetectTemplate : TBaseClass, IDisposable
    {
        public int mDetectsNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string name = string.Empty;

        /// <summary>
        /// Five entries, each with its own four-byte channels array, matching SizeConst 5. The 0..4
        /// loop in clear and any count passed to SetnumDetects rely on this length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public LegacyDetectInfo[] Detects = new LegacyDetectInfo[]{new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }};
        public int endMark;

        /// <summary>
        /// Network whose mIsMetric and MetricCoeff choose the units. clear and SetDefault cast it
        /// to TCNetwork, so it must be one.
        /// </summary>
        public TBaseClass owner;

        /// <summary>
        /// Returns the name of the endMark field declared above.
        /// </summary>
        public override string EndMarker()
        {
            return "endMark";
        }

        public override eObjType objectType()
        {
            return eObjType.OT_DETECT_TEMPLATE;
        }

        /// <summary>
        /// owner is set before clear() because clear reads owner to choose metric or imperial
        /// defaults.
        /// </summary>
        public TCDetectTemplate(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {

            owner = own;
            clear();

        }

        public static TCDetectTemplate CreateB(TBaseClass own, TBaseClass a_net, int idNum)
        {
            return new TCDetectTemplate(own, a_net, idNum);
        }

        public static TCDetectTemplate CreateFromFile(TBaseClass a_net, DBufferedFile bf, int size)
        {
            return new TCDetectTemplate(a_net, bf, size);
        }

        /// <summary>
        /// Here the network is also the owner. After the inherited data is read, the template is
        /// handed to the network's SetTemplate.
        /// </summary>
        public TCDetectTemplate(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
        {
            owner = a_net;
            CreateFromFileInherited(a_net, bf, size);
            ((TCNetwork)(a_net)).SetTemplate(this);

        }

        /// <summary>
        /// The copy takes own as both owner and network, with id 0, and its contents come from
        /// assign.
        /// </summary>
        public TCDetectTemplate Duplicate(TBaseClass own)
        {
            TCDetectTemplate result = CreateB(own, own, 0);
            result.assign(this);
            return result;
        }

        /// <summary>
        /// Smallest position among in-use entries whose queue is zero or less and whose type
        /// includes dtExtend. 9999 marks that none has been found yet, and 0 is returned when none
        /// qualify. With the thru defaults at positions 0 and 94, the result is 0.
        /// </summary>
        public int GetDetectLast()
        {
            int result = 0;
            int i = 0;

            result = 9999;
            for (i = 0; i <= (mDetectsNumber - 1); i += 1)
            {
                if (Detects[i].queue <= 0)
                {
                    if (SetOf<sDetcTypeEnum>.FromInt32(Detects[i].mDetectorType).Contains(sDetcTypeEnum.dtExtend))
                    {

                        if (result == 9999)
                        {
                            result = Detects[i].mDetectorPosition;
                        }
                        else
                        {
                            result = Math.Min(result, Detects[i].mDetectorPosition);
                        }
                    }
                }
            }

            if (result == 9999)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Farthest end (position plus size) among the same entries, or 0 if none qualify. Thru
        /// defaults with a coefficient of 1 give max(0+6, 94+6) = 100.
        /// </summary>
        public int GetDetectMax()
        {
            int result = 0;
            int i = 0;

            result = 0;
            for (i = 0; i <= (mDetectsNumber - 1); i += 1)
            {
                if (Detects[i].queue <= 0)
                {
                    if (SetOf<sDetcTypeEnum>.FromInt32(Detects[i].mDetectorType).Contains(sDetcTypeEnum.dtExtend))
                    {
                        result = Math.Max(result, (Detects[i].mDetectorPosition + Detects[i].mDetectorSize));
                    }
                }
            }
            return result;
        }

        public string GetName()
        {
            return name;
        }

        public override void clear()
        {
            int i = 0;

            base.clear();
            mDetectsNumber = 0;
            name = "";

            // All five slots are reset, not just the used ones. Metric gives size 18 at positions
            // 0, 300, 600, 900, 1200. Otherwise the size is 6 at positions 0, 100, 200, 300, 400.
            // Each slot is set to Call plus Extend with channels, extend ticks, queue and delay
            // zeroed.
            for (i = 0; i <= 4; i += 1)
            {
                if (((TCNetwork)(owner)).mIsMetric)
                {
                    Detects[i].mDetectorSize = 18;
                    Detects[i].mDetectorPosition = ((short)((300 * i)));
                }
                else
                {
                    Detects[i].mDetectorPosition = ((short)((100 * i)));
                    Detects[i].mDetectorSize = 6;
                }
                SetOf<sDetcTypeEnum> detectorType = default(SetOf<sDetcTypeEnum>);
                detectorType.Add(sDetcTypeEnum.dtCall);
                detectorType.Add(sDetcTypeEnum.dtExtend);
                Detects[i].mDetectorType = detectorType.ToShort();
                Detects[i].channels[0] = 0;
                Detects[i].channels[1] = 0;
                Detects[i].channels[2] = 0;
                Detects[i].channels[3] = 0;
                Detects[i].mDetectorExtendTicks = 0;
                Detects[i].queue = ((short)(0));
                Detects[i].Delay = ((short)(0));
            }
        }

        /// <summary>
        /// Fills in a default name and trims it to 13 characters. Returns if no other template in
        /// the network shares the name. Otherwise replaces any trailing number with the next free
        /// one.
        /// </summary>
        public void MakeNameUnique()
        {
            string orgName = string.Empty;
            int i = 0;
            int power = 0;
            TCDetectTemplate detectTemplate;
            int i1 = 0;
            bool exit = false;

            if (name == string.Empty)
            {
                name = "DT1";
            }

            if (name.Length > 13)
            {
                name = name.Remove(13);
            }

            exit = false;
            // This pass only decides whether another template, not this one, already uses the
            // name.
            for (i1 = 0; i1 <= (LegacySynDetectTemplUnitUnit.GetNetD(this).mDetectTemplatesNumber - 1); i1 += 1)
            {
                detectTemplate = LegacySynDetectTemplUnitUnit.GetNetD(this).detectTemplates[i1];
                if (((detectTemplate != this) && (detectTemplate.name == name)) && exit == false)
                {
                    exit = true;
                }
            }
            if (!exit)
            {
                return;
            }

            power = 0;
            i = 0;
            // Strips trailing digits and adds them into i by place value. For "DT12", '2' gives
            // i=2 and power 1, then '1' gives i = 2 + 1×10 = 12, leaving "DT".
            do
            {
                exit = false;
                if (name.Length == 0)
                {
                    return;
                }
                char ch1 = name[name.Length - 1];
                if ((('0'.CompareTo(ch1) <= 0) && ('9'.CompareTo(ch1) >= 0)))
                {
                    i = Convert.ToInt32(i + ((Convert.ToInt32(ch1) - 48) * Math.Round(Convert.ToDouble(Math.Pow(10, power)), MidpointRounding.ToEven)));
                    power = power + 1;
                    name = name.Remove(name.Length - 1, 1);
                    exit = true;
                }
            } while (exit);
            // Counting starts one past the parsed number, so "DT12" tries "DT" plus dStr(13), and
            // a name with no trailing digits tries dStr(1). The loop below keeps raising i until
            // no other template has the name.
            i = i + 1;
            orgName = name;
            name = orgName + GrapHelpUnitUnit.dStr(i);

            do
            {
                exit = false;
                for (i1 = 0; i1 <= (LegacySynDetectTemplUnitUnit.GetNetD(this).mDetectTemplatesNumber - 1); i1 += 1)
                {
                    detectTemplate = LegacySynDetectTemplUnitUnit.GetNetD(this).detectTemplates[i1];
                    if (((detectTemplate != this) && (detectTemplate.name == name)) && (exit == false))
                    {
                        exit = true;
                    }
                }
                if (exit)
                {
                    i = i + 1;
                    name = orgName + GrapHelpUnitUnit.dStr(i);
                }
            } while (exit);

        }

        /// <summary>
        /// Replaces the detector list with the default layout for one lane direction, sized with
        /// the network's metric coefficient.
        /// </summary>
        public void SetDefault(DirectionEnum f)
        {
            int coeff = 0;
            SetOf<sDetcTypeEnum> detectorType;

            coeff = ((TCNetwork)(owner)).MetricCoeff();
            // A fresh array drops all previous entries. For a direction not handled below, Detects
            // is reset but mDetectsNumber keeps its old value.
            Detects = new LegacyDetectInfo[]{new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }, new LegacyDetectInfo(){
                channels = new byte[4]
            }};
            switch (f)
            {
                case DirectionEnum.LN_LEFT_TURN:
                    mDetectsNumber = 1;
                    Detects[0].mDetectorPosition = 0;
                    Detects[0].mDetectorSize = ((short)((20 * coeff)));
                    detectorType = default(SetOf<sDetcTypeEnum>);
                    detectorType.Add(sDetcTypeEnum.dtCall);
                    detectorType.Add(sDetcTypeEnum.dtExtend);
                    Detects[0].mDetectorType = detectorType.ToShort();
                    break;
                // With a coefficient of 1, the two detectors cover 0–6 and 94–100.
                case DirectionEnum.LN_THRU:
                    mDetectsNumber = 2;
                    Detects[0].mDetectorPosition = 0;
                    Detects[0].mDetectorSize = ((short)((6 * coeff)));
                    detectorType = default(SetOf<sDetcTypeEnum>);
                    detectorType.Add(sDetcTypeEnum.dtCall);
                    detectorType.Add(sDetcTypeEnum.dtExtend);
                    Detects[0].mDetectorType = detectorType.ToShort();
                    Detects[1].mDetectorPosition = ((short)((94 * coeff)));
                    Detects[1].mDetectorSize = ((short)((6 * coeff)));
                    detectorType = default(SetOf<sDetcTypeEnum>);
                    detectorType.Add(sDetcTypeEnum.dtCall);
                    detectorType.Add(sDetcTypeEnum.dtExtend);
                    Detects[1].mDetectorType = detectorType.ToShort();
                    break;
                case DirectionEnum.LN_RIGHT_TURN:
                    mDetectsNumber = 1;
                    Detects[0].mDetectorPosition = 0;
                    Detects[0].mDetectorSize = ((short)((20 * coeff)));
                    detectorType = default(SetOf<sDetcTypeEnum>);
                    detectorType.Add(sDetcTypeEnum.dtCall);
                    detectorType.Add(sDetcTypeEnum.dtExtend);
                    Detects[0].mDetectorType = detectorType.ToShort();
                    break;
            }
        }

        /// <summary>
        /// Sets the in-use count. n must not exceed 5, the length of Detects.
        /// </summary>
        public void SetnumDetects(int n)
        {
            int v1 = 0;

            if (n > mDetectsNumber)
            {
                // Starting from zero, slot 0 is seeded with defaults, because every added slot is
                // cloned from the one before it.
                if (mDetectsNumber == 0)
                {
                    Detects[0].mDetectorPosition = 0;
                    Detects[0].mDetectorSize = ((short)((6 * LegacySynDetectTemplUnitUnit.GetNetD(this).MetricCoeff())));
                    Detects[0].channels[0] = 0;
                    SetOf<sDetcTypeEnum> detectorType = default(SetOf<sDetcTypeEnum>);
                    detectorType.Add(sDetcTypeEnum.dtCall);
                    detectorType.Add(sDetcTypeEnum.dtExtend);
                    Detects[0].mDetectorType = detectorType.ToShort();
                    Detects[0].mDetectorExtendTicks = ((short)(0));
                    Detects[0].Delay = ((short)(0));
                    Detects[0].queue = ((short)(0));
                }
                // Each added slot is cloned from the previous one and moved 50×coeff further, with
                // size reset to 6×coeff and delay and queue cleared. Going from 1 to 3 with coeff
                // 1 gives positions 0, 50, 100.
                for (v1 = Math.Max(1, mDetectsNumber); v1 <= (n - 1); v1 += 1)
                {
                    Detects[v1] = Detects[(v1 - 1)].Clone();
                    Detects[v1].mDetectorPosition = ((short)((Detects[v1].mDetectorPosition + (50 * LegacySynDetectTemplUnitUnit.GetNetD(this).MetricCoeff()))));
                    Detects[v1].mDetectorSize = ((short)((6 * LegacySynDetectTemplUnitUnit.GetNetD(this).MetricCoeff())));
                    Detects[v1].Delay = ((short)(0));
                    Detects[v1].queue = ((short)(0));
                }
            }
            // Shrinking only lowers the count. Entries past n stay in the array, and a later
            // increase overwrites them with clones.
            mDetectsNumber = n;
        }
    }
}
