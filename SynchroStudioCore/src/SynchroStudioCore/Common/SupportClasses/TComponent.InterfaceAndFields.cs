using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    // The IInterface and IInterfaceComponentReference part of TComponent. As in Delphi, a component does not
    // count references (its owner frees it), and QueryInterface answers for the interfaces the class implements.
    public partial class TComponent
    {
        private const int S_OK = 0;
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        public int QueryInterface(Guid IID, out string Obj)
        {
            // Only interfaces carrying a [Guid] attribute can match. Obj receives the interface's
            // name, not an object reference.
            Type found = GetType().GetInterfaces().FirstOrDefault(i => i.GetCustomAttributes(typeof(GuidAttribute), false)
                .Cast<GuidAttribute>().Any(g => new Guid(g.Value) == IID));
            Obj = found?.Name;
            return found != null ? S_OK : E_NOINTERFACE;
        }

        public int _AddRef()
        {
            // -1 because no count is kept, so no caller may decide a component's lifetime from
            // these results.
            return -1;
        }

        public int _Release()
        {
            return -1;
        }

        public TComponent GetComponent()
        {
            return this;
        }

        // A component name must be an identifier: a letter or '_' followed by letters, digits or '_'.
        private static void IsValidIdent(string ident)
        {
            // The empty string fails this check. char.IsLetter also accepts non-ASCII letters.
            bool valid = ident.Length > 0 && (char.IsLetter(ident[0]) || ident[0] == '_')
                && ident.All(c => char.IsLetterOrDigit(c) || c == '_');
            if (!valid)
            {
                throw new ArgumentException($"'{ident}' is not a valid component name");
            }
        }

        // The field of this component that has the given name, null when there is none.
        public FieldInfo FieldAddress(string name)
        {
            // This covers the runtime type's own public and non-public instance fields. Private
            // fields declared in a base class are not returned.
            return GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }
}
