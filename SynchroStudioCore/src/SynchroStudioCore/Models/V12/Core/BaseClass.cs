using System;
using System.Linq;
using System.Reflection;
using log4net;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The base of the project and of every network object: the field map that carries the object's data to
    // and from JSON (files, copies, conversions), the object type and the logger.
    public class BaseClass : IBaseClass, IDisposable
    {
        protected readonly ILog log;
        protected readonly bool FLogging;
        protected bool disposedValue;

        protected IBaseClass FOwner;
        protected IBaseClass FNet;
        protected int FIdNum;

        private TObjectField FFieldMap;

        public BaseClass(bool logging = false)
        {
            FLogging = logging;
            log = LogManager.GetLogger(GetType());
            // This calls the virtual objectType from the constructor. An override runs before the
            // derived constructor body, so it must not read derived fields.
            SetObjectType();
        }

        public BaseClass(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        /// <summary>
        /// Objects built with an owner always have logging off.
        /// </summary>
        public BaseClass(IBaseClass own, IBaseClass net, int idNum) : this(false)
        {
            FOwner = own;
            FNet = net;
            FIdNum = idNum;
        }

        public eObjType FObjectType { get; set; }

        // The map is built when it is first asked for and kept until ReleaseFieldMap, as the record and array
        // fields hold copies of the values they map.
        public TObjectField FieldMap
        {
            get
            {
                if (FFieldMap == null)
                {
                    BuildFieldMap();
                }
                return FFieldMap;
            }
        }

        protected virtual void BuildFieldMap()
        {
            FFieldMap = new TObjectField(string.Empty, this);
            // The V12 reader (TJSONConverter.ImportFromJSON) makes each node from the class its "ObjectType" names.
            FFieldMap.Add(new TEnumField<eObjType>("ObjectType", nameof(FObjectType), this));
        }

        // Maps the array member aName (of any rank): one element field per element, made by aElement on the
        // array field that holds it ("Value"), nested array fields for the further dimensions.
        protected void AddArrayField<T>(string aName, Func<TArrayField, TMappedField> aElement)
        {
            var arrayField = new TArrayField<T>(aName, this, 0);
            FieldMap.Add(arrayField);
            // aName must name an instance field of the runtime type that holds a non-null array.
            // Otherwise this throws.
            Array array = (Array)GetType().GetField(aName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(this);
            AddArrayElements<T>(arrayField, aName, array, 0, aElement);
        }

        private void AddArrayElements<T>(TArrayField aField, string aName, Array aArray, int aDimension, Func<TArrayField, TMappedField> aElement)
        {
            // For example, an int[2,3] gives two nested array fields of three element fields each.
            for (int i = 0; i < aArray.GetLength(aDimension); i++)
            {
                if (aDimension + 1 < aArray.Rank)
                {
                    var subField = new TArrayField<T>(aName, this, 0);
                    aField.Add(subField);
                    AddArrayElements<T>(subField, aName, aArray, aDimension + 1, aElement);
                }
                else
                {
                    // Element fields are made on the innermost array field, not on the top one.
                    aField.Add(aElement(aField));
                }
            }
        }

        // Maps an Overridable member as the record {"mDataAndFlag": n}.
        protected void AddOverridableField(string aName)
        {
            var recordField = new TRecordField(aName, this);
            FieldMap.Add(recordField);
            // The integer is bound to the record field's Value, not to this object.
            recordField.Add(new TIntegerField("mDataAndFlag", recordField.Value));
        }

        public void ReleaseFieldMap()
        {
            FFieldMap = null;
        }

        public virtual eObjType objectType() => eObjType.OT_BASE;

        public void SetObjectType()
        {
            FObjectType = objectType();
        }

        // Copies the mapped data of src into this object.
        public virtual void assign(IBaseClass src)
        {
            // A null source or a copy onto itself does nothing.
            if (src == null || ReferenceEquals(src, this))
            {
                return;
            }
            // The copy is a JSON round trip, so only mapped fields are carried over.
            MapPersist.JSONToMap(FieldMap, MapPersist.MapToJSON(src.FieldMap));
            // Both maps are dropped so that the next FieldMap is rebuilt from the current values
            // rather than from stale copies.
            ReleaseFieldMap();
            src.ReleaseFieldMap();
        }

        public virtual void Assign(IBaseClass src)
        {
            assign(src);
        }

        public virtual void clear()
        {
            ReleaseFieldMap();
        }

        // The legacy binary record of an object runs from the field BeginMarker names to the one EndMarker names.
        public virtual string BeginMarker()
        {
            // This is the first field in inheritance order that BaseClass does not declare, or
            // null if there is none.
            return DelphiFunctions.GetInheritanceOrderedFields(GetType()).FirstOrDefault(f => f.DeclaringType != typeof(BaseClass))?.Name;
        }

        public virtual string EndMarker()
        {
            return DelphiFunctions.GetInheritanceOrderedFields(GetType()).LastOrDefault(f => f.DeclaringType != typeof(BaseClass))?.Name;
        }

        public virtual int CopyPartSize()
        {
            string first = BeginMarker();
            string last = EndMarker();
            if (first == null || last == null)
            {
                // A type with no fields of its own beyond BaseClass has a copy part of 0 bytes.
                return 0;
            }
            return DelphiFunctions.GetByteSize(GetType(), 2, first, last);
        }

        // Size of the strings written after the binary record; the base object has none.
        public virtual int StringSizeOf()
        {
            return 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the field map is released, and only on an explicit Dispose.
                    ReleaseFieldMap();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
