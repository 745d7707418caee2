/*
 * Declares members shared by model objects: a read-only field map with a release call, an object
 * type readable and settable several ways, begin and end markers, assign and clear, and size
 * queries.
 */
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface IBaseClass
    {
        TObjectField FieldMap { get; }

        eObjType FObjectType { get; set; }

        void assign(IBaseClass src);

        string BeginMarker();

        void clear();

        int CopyPartSize();

        void Dispose();

        string EndMarker();

        eObjType objectType();

        void ReleaseFieldMap();

        void SetObjectType();

        int StringSizeOf();
    }
}
