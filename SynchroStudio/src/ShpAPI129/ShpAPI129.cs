/*
 * Declares P/Invoke bindings to the ShapeLib native library for reading and writing shapefiles,
 * plus shape-type and part-type constants. A handle from SHPOpen or SHPCreate is passed to
 * SHPGetInfo, SHPReadObject and SHPWriteObject, and SHPClose finally releases it. Each object
 * pointer from SHPReadObject is released separately with SHPDestroyObject.
 */
namespace ShpAPI129
{
    using System;
    using Ispirer.AdditionalClasses;
    using System.Runtime.InteropServices;

    public class ShpAPI129Unit
    {
        /// <summary>
        /// The runtime resolves this library when the first bound function is called, so a missing
        /// DLL surfaces as a DllNotFoundException at that call.
        /// </summary>
        public const string LibName = "ShapeLib.dll";

        public static readonly int SHPT_NULL = 0;
        public static readonly int SHPT_POINT = 1;
        public static readonly int SHPT_ARC = 3;
        public static readonly int SHPT_POLYGON = 5;
        public static readonly int SHPT_MULTIPOINT = 8;
        /// <summary>
        /// Z variants are the base type plus 10 and M variants are the base type plus 20, for
        /// example POINT 1, POINTZ 11 and POINTM 21.
        /// </summary>
        public static readonly int SHPT_POINTZ = 11;
        public static readonly int SHPT_ARCZ = 13;
        public static readonly int SHPT_POLYGONZ = 15;
        public static readonly int SHPT_MULTIPOINTZ = 18;
        public static readonly int SHPT_POINTM = 21;
        public static readonly int SHPT_ARCM = 23;
        public static readonly int SHPT_POLYGONM = 25;
        public static readonly int SHPT_MULTIPOINTM = 28;
        public static readonly int SHPT_MULTIPATCH = 31;
        /// <summary>
        /// These are the part types for the parts of a multipatch shape.
        /// </summary>
        public static readonly int SHPP_TRISTRIP = 0;
        public static readonly int SHPP_TRIFAN = 1;
        public static readonly int SHPP_OUTERRING = 2;
        public static readonly int SHPP_INNERRING = 3;
        public static readonly int SHPP_FIRSTRING = 4;
        public static readonly int SHPP_RING = 5;
        public static readonly int MAX_SUBNODE = 4;
        public static readonly int XBASE_FLDHDR_SZ = 32;
        [DllImport(LibName, EntryPoint = "SHPOpen", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr SHPOpen(string pszShapeFile, string pszAccess);

        [DllImport(LibName, EntryPoint = "SHPCreate", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr SHPCreate(string pszShapeFile, int nShapeType);

        [DllImport(LibName, EntryPoint = "SHPGetInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SHPGetInfo(System.IntPtr hSHP, ref int pnEntities, ref int pnShapeType, [MarshalAs(UnmanagedType.LPArray)] System.Double[] padfMinBound, [MarshalAs(UnmanagedType.LPArray)] System.Double[] padfMaxBound);

        [DllImport(LibName, EntryPoint = "SHPReadObject", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr SHPReadObject(System.IntPtr hSHP, int iShape);

        [DllImport(LibName, EntryPoint = "SHPWriteObject", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SHPWriteObject(System.IntPtr hSHP, int iShape, ref ShpObject psObject);

        [DllImport(LibName, EntryPoint = "SHPDestroyObject", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SHPDestroyObject(System.IntPtr psObject);

        [DllImport(LibName, EntryPoint = "SHPComputeExtents", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.Double SHPComputeExtents(ref ShpObject psObject);

        [DllImport(LibName, EntryPoint = "SHPClose", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SHPClose(System.IntPtr hSHP);

    }
}
