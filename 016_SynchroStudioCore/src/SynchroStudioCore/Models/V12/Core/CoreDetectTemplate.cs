using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // A named detector layout the lane groups can take their detectors from.
    public class CoreDetectTemplate : BaseClass, ICoreDetectTemplate
    {
        public const int MAX_DETECTS = 5;

        public string name = string.Empty;
        public int mDetectsNumber;
        public int[] mDetectPositions = new int[MAX_DETECTS];
        public int[] mDetectSizes = new int[MAX_DETECTS];
        public short endMark;

        public IBaseClass mTemplateNet;

        public CoreDetectTemplate(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mTemplateNet = a_net;
            clear();
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TStringField(nameof(name), this));
            FieldMap.Add(new TIntegerField(nameof(mDetectsNumber), this));
            foreach (string arr in new[] { nameof(mDetectPositions), nameof(mDetectSizes) })
            {
                var a = new TArrayField<int>(arr, this, 0);
                FieldMap.Add(a);
                for (int i = 0; i < MAX_DETECTS; i++)
                {
                    a.Add(new TIntegerField("Value", a));
                }
            }
        }

        public override void clear()
        {
            base.clear();
            name = string.Empty;
            mDetectsNumber = 0;
            for (int i = 0; i < MAX_DETECTS; i++)
            {
                mDetectPositions[i] = 0;
                mDetectSizes[i] = 0;
            }
        }

        public CoreDetectTemplate Duplicate(IBaseClass own)
        {
            var tmp = NetworkObjectFactory.Of(mTemplateNet).CreateDetectTemplate(own, mTemplateNet, 0);
            tmp.assign(this);
            return tmp;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        // The last detector (0-based) in use, -1 if none.
        public int GetDetectLast()
        {
            return mDetectsNumber - 1;
        }

        public int GetDetectMax()
        {
            return MAX_DETECTS;
        }

        public string GetName()
        {
            return name;
        }

        // Appends a number to the name until no other template of the network has it.
        public void MakeNameUnique()
        {
            if (!(mTemplateNet is CoreNetwork net))
            {
                return;
            }
            string root = name;
            int n = 1;
            while (true)
            {
                int i = net.FindTemplate(name);
                if (i < 0 || net.detectTemplates[i] == this)
                {
                    return;
                }
                n++;
                name = root + n;
            }
        }

        public override eObjType objectType()
        {
            return eObjType.OT_DETECT_TEMPLATE;
        }

        // Synchro's default layouts: a stop-bar detector for turns, a stop-bar and an advance one for throughs.
        public void SetDefault(DirectionEnum f)
        {
            clear();
            if (f == DirectionEnum.LN_THRU)
            {
                name = "Thru";
                SetnumDetects(2);
                mDetectPositions[0] = 0;
                mDetectSizes[0] = 6;
                mDetectPositions[1] = 94;
                mDetectSizes[1] = 6;
            }
            else
            {
                name = f <= DirectionEnum.LN_LEFT_TURN ? "Left" : "Right";
                SetnumDetects(1);
                mDetectPositions[0] = 0;
                mDetectSizes[0] = 20;
            }
        }

        public void SetnumDetects(int n)
        {
            mDetectsNumber = n < 0 ? 0 : n > MAX_DETECTS ? MAX_DETECTS : n;
        }
    }
}
