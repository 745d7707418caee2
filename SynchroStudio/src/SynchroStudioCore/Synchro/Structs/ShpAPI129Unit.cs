/*
 * Declares the native entry points of the ShapeLib shapefile library as cdecl P/Invoke calls, plus
 * the shape type and part type codes it uses. A handle from SHPOpen or SHPCreate is passed to the
 * info, read and write calls and must finally be passed to SHPClose. Each object pointer returned
 * by SHPReadObject is unmanaged memory that the caller must free with SHPDestroyObject.
 */
using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    public partial class ShpAPI129Unit
    {
        public const string LibName = @"SharedDLLs\ShapeLib.dll";

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPOpen")]
        public static extern IntPtr SHPOpen(string pszShapeFile, string pszAccess);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPCreate")]
        public static extern IntPtr SHPCreate(string pszShapeFile, int nShapeType);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPGetInfo")]
        public static extern void SHPGetInfo(IntPtr hSHP, ref int pnEntities, ref int pnShapeType, [MarshalAs(UnmanagedType.LPArray)] double[] padfMinBound, [MarshalAs(UnmanagedType.LPArray)] double[] padfMaxBound);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPReadObject")]
        public static extern IntPtr SHPReadObject(IntPtr hSHP, int iShape);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPWriteObject")]
        public static extern int SHPWriteObject(IntPtr hSHP, int iShape, ref ShpObject psObject);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPDestroyObject")]
        public static extern void SHPDestroyObject(IntPtr psObject);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPComputeExtents")]
        public static extern double SHPComputeExtents(ref ShpObject psObject);

        [DllImport(LibName,
                CallingConvention = CallingConvention.Cdecl,
                EntryPoint = "SHPClose")]
        public static extern void SHPClose(
                IntPtr hSHP);

        /// <summary>
        /// Z variants are the base code plus 10 and M variants are the base code plus 20, for
        /// example POINT 1, POINTZ 11, POINTM 21; MULTIPATCH (31) has no base form.
        /// </summary>
        public static readonly int SHPT_NULL = 0;
        public static readonly int SHPT_POINT = 1;
        public static readonly int SHPT_ARC = 3;
        public static readonly int SHPT_POLYGON = 5;
        public static readonly int SHPT_MULTIPOINT = 8;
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
        /// These part type codes describe the parts of a multipatch shape: triangle strips,
        /// triangle fans and the kinds of rings.
        /// </summary>
        public static readonly int SHPP_TRISTRIP = 0;
        public static readonly int SHPP_TRIFAN = 1;
        public static readonly int SHPP_OUTERRING = 2;
        public static readonly int SHPP_INNERRING = 3;
        public static readonly int SHPP_FIRSTRING = 4;
        public static readonly int SHPP_RING = 5;

        public static readonly int MAX_SUBNODE = 4;
        public static readonly int XBASE_FLDHDR_SZ = 32;
    }
}
