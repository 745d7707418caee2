using System;
using System.Linq;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    // The base of the legacy (V10 binary) network objects. Each object is stored as one record: a TSerializeInfo
    // header (object type, record length, length of the strings that follow), the record itself (the fields from
    // BeginMarker up to EndMarker, packed on 2 bytes) and then the strings and child objects that writeChildren writes.
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TBaseClass : IDisposable
    {
        protected bool disposedValue;

        public TBaseClass()
        {
        }

        public TBaseClass(TBaseClass own, TBaseClass a_net, int idNum)
        {
        }

        // Reading constructor: the derived class reads its record with CreateFromFileInherited.
        public TBaseClass(TBaseClass a_net, DBufferedFile bf, int size)
        {
        }

        public static TBaseClass CreateB(TBaseClass own, TBaseClass a_net, int idNum)
        {
            return new TBaseClass(own, a_net, idNum);
        }

        public virtual eObjType objectType()
        {
            return eObjType.OT_BASE;
        }

        // The record starts with the first field that a derived class declares.
        public virtual string BeginMarker()
        {
            // Null when the type declares no fields of its own.
            return DelphiFunctions.GetInheritanceOrderedFields(GetType()).FirstOrDefault(f => f.DeclaringType != typeof(TBaseClass))?.Name;
        }

        // The record ends before this field (each class names its end mark).
        public virtual string EndMarker()
        {
            // Classes that keep fields after the record override this; TCLaneGroup returns
            // endMark.
            return DelphiFunctions.GetInheritanceOrderedFields(GetType()).LastOrDefault(f => f.DeclaringType != typeof(TBaseClass))?.Name;
        }

        public virtual int CopyPartSize()
        {
            // Measured with the same 2-byte packing that reading and writing use, so all three
            // agree on the record size.
            return DelphiFunctions.GetByteSize(GetType(), 2, BeginMarker(), EndMarker());
        }

        // Size of the strings written after the record.
        public virtual int StringSizeOf()
        {
            return 0;
        }

        // Reads the record (size bytes) into the fields from BeginMarker to EndMarker.
        protected void CreateFromFileInherited(TBaseClass a_net, DBufferedFile bf, int size)
        {
            byte[] data = new byte[size];
            // A short read means a truncated record; it throws EFileOpenError instead of leaving
            // the fields half filled.
            if (bf.Read(ref data, size) != size)
            {
                throw new EFileOpenError();
            }
            DelphiFunctions.ReadByteData(this, data, 2, BeginMarker(), EndMarker());
        }

        public virtual void WriteToFile(DBufferedFile bf)
        {
            int size = CopyPartSize();
            byte[] data = new byte[size];
            DelphiFunctions.WriteByteData(this, data, 2, BeginMarker(), EndMarker());
            // The header holds both lengths as 16-bit values, so each part must stay under 32768
            // bytes. The header goes first, then the record, then writeChildren's output.
            bf.WriteStruct(new TSerializeInfo { mObjectType = objectType(), length = (short)size, strLength = (short)StringSizeOf() });
            bf.Write(data, size);
            writeChildren(bf);
        }

        // Writes the strings and the child objects that follow the record.
        public virtual void writeChildren(DBufferedFile bf)
        {
        }

        public virtual void clear()
        {
        }

        // Copies the record part of src.
        public virtual void Assign(TBaseClass own, TBaseClass src)
        {
            DelphiFunctions.FieldsMove(this, src, BeginMarker(), EndMarker());
        }

        public void assign(TBaseClass src)
        {
            // The source also serves as the owner.
            Assign(src, src);
        }

        protected virtual void Dispose(bool disposing)
        {
            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
