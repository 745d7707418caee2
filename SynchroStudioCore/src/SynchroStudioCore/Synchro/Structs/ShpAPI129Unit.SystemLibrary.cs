using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace SynchroStudioCore.Synchro.Structs
{
    /// <summary>
    /// Where LibName (the shapelib C library, SharedDLLs\ShapeLib.dll beside the program on Windows) is not found,
    /// the system's shapelib is loaded instead (libshp, e.g. Debian's libshp2).
    /// </summary>
    public partial class ShpAPI129Unit
    {
        private static readonly string[] SystemLibNames = { "libshp.so.2", "libshp.so.4", "libshp.so", "libshp.dylib", "shp.dll" };

        /// <summary>
        /// The static constructor adds the handler once per process, before the class is first
        /// used.
        /// </summary>
        static ShpAPI129Unit()
        {
            // The Resolving event fires only after the default probing fails, so the bundled
            // library still wins where it is present.
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += ResolveShapeLib;
        }

        private static IntPtr ResolveShapeLib(Assembly assembly, string libraryName)
        {
            // For any other library or assembly, returning zero leaves the normal failure to the
            // runtime.
            if (assembly != typeof(ShpAPI129Unit).Assembly || libraryName != LibName)
            {
                return IntPtr.Zero;
            }
            // The names are tried in order, and the first that loads is used.
            foreach (string name in SystemLibNames)
            {
                IntPtr handle;
                if (NativeLibrary.TryLoad(name, out handle))
                {
                    return handle;
                }
            }
            return IntPtr.Zero;
        }
    }
}
