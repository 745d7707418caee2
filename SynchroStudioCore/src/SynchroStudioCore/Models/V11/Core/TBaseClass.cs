using SynchroStudioCore.Common.SupportClasses;
using BaseClass = SynchroStudioCore.Models.V12.Core.BaseClass;
using CoreNode = SynchroStudioCore.Models.V12.Core.CoreNode;
using CoreIntersection = SynchroStudioCore.Models.V12.Core.CoreIntersection;
using CoreSignal = SynchroStudioCore.Models.V12.Core.CoreSignal;
using CoreUnsig = SynchroStudioCore.Models.V12.Core.CoreUnsig;
using CoreBend = SynchroStudioCore.Models.V12.Core.CoreBend;
using CoreApproach = SynchroStudioCore.Models.V12.Core.CoreApproach;
using CoreLaneGroup = SynchroStudioCore.Models.V12.Core.CoreLaneGroup;
using CoreTimePlan = SynchroStudioCore.Models.V12.Core.CoreTimePlan;
using CorePhase = SynchroStudioCore.Models.V12.Core.CorePhase;
using CoreDetectTemplate = SynchroStudioCore.Models.V12.Core.CoreDetectTemplate;
using CoreNetwork = SynchroStudioCore.Models.V12.Core.CoreNetwork;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Common.MappedFields.Types;

namespace SynchroStudioCore.Models.V11.Core
{
    // The base of the V11 network objects. A V11 object keeps its data in a record of the program's matching class
    // (V11 files hold the same fields under the same names): its field map is the record's field map, with its own
    // "ObjectType" (the V11 class).
    public class TBaseClass : BaseClass
    {
        /// <summary>
        /// Owned by this object and disposed with it.
        /// </summary>
        protected readonly BaseClass FRecord;

        public TBaseClass(IBaseClass own, IBaseClass net, BaseClass aRecord) : base(own, net)
        {
            FRecord = aRecord;
        }

        protected override void BuildFieldMap()
        {
            // The object's own fields are mapped first, and the record's fields are appended after
            // them.
            base.BuildFieldMap();
            if (FRecord != null)
            {
                // The record's map is built afresh: its record and array fields hold copies of the values.
                FRecord.ReleaseFieldMap();
                foreach (var field in FRecord.FieldMap.ChildFields)
                {
                    // The record's ObjectType is left out so that the map keeps this object's own
                    // entry. Fields a subclass maps itself are left out so that no name is mapped
                    // twice.
                    if (field.Name != "ObjectType" && !OwnsField(field.Name))
                    {
                        FieldMap.Add(field);
                    }
                }
            }
        }

        // A field that the V11 object maps itself rather than through its record.
        protected virtual bool OwnsField(string aName)
        {
            // By default every record field goes through the record.
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                FRecord?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
