using System;
using System.Linq;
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
            SetObjectType();
        }

        public BaseClass(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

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
            if (src == null || ReferenceEquals(src, this))
            {
                return;
            }
            MapPersist.JSONToMap(FieldMap, MapPersist.MapToJSON(src.FieldMap));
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
