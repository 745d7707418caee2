using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    /// <summary>
    /// Managed mirror of the native shape file info. Field order and types must match the native
    /// layout exactly, so do not reorder or retype fields.
    /// </summary>
    public struct SHPInfo
    {
        /// <summary>
        /// The pointer fields are owned by the native library, and their size follows process
        /// bitness, so the DLL must match the process.
        /// </summary>
        public IntPtr fpSHP;				/* handle to the SHP file (with IO) */
        public IntPtr fpSHX;				/* handle to the SHX file (with IO) */
        public int nShapeType;				/* not needed: SHTUnit.PointZ, etc. */
        public int nFileSize;				/* in bytes */
        public int nRecords;
        public int nMaxRecords;
        public IntPtr panRecOffset;			/* array of file offsets (32 bits) */
        public IntPtr panRecSize;			/* array of file sizes (32 bits) */
        /// <summary>
        /// Fixed inline arrays of 4 doubles in the order X, Y, Z, M. Any array assigned to these
        /// must have exactly 4 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public double[] adBoundsMin;		/* array [4], [X,Y,Z,M] */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public double[] adBoundsMax;		/* array [4], [X,Y,Z,M] */
        public int bUpdated;

    }

    /// <summary>
    /// Layout must match the native shape object. Pointers returned by SHPReadObject refer to
    /// native memory that must be freed with SHPDestroyObject.
    /// </summary>
    public struct ShpObject
    {													/* ====================================================================== */
        /*      Begin SHPObject                                              */
        /* ---------------------------------------------------------------------- */
        public int nSHPType;					/* Shape Type (SHPT_*) */
        public int nShapeId;					/* -1 is unknown/unassigned */
        public int nParts;						/* # of Rings */
        public IntPtr panPartStart;				/* Start Vertex of part/Ring */
        public IntPtr panPartType;				/* SHPP_RING if not SHPT_MULTIPATCH */
        public int nVertices;					/* # of vertices, 0 if no geometry */
        /// <summary>
        /// Each coordinate array holds nVertices doubles in native memory and is read through the
        /// IntPtr, not copied.
        /// </summary>
        public IntPtr padfX;					/* X Vertex coordinates (nVertices) (can be NULL to read just the object) */
        public IntPtr padfY;					/* Y Vertex coordinates (nVertices) (can be NULL to read just the object) */
        public IntPtr padfZ;					/* Z Vertex coordinates (nVertices) (can be NULL to read just the object) */
        public IntPtr padfM;					/* M Vertex coordinates (nVertices) (can be NULL to read just the object and when SHP doesn't contain M values) */
        public double dfXMin;					/* 2D Bounding Box : Minimum X (Easting) */
        public double dfYMin;					/* 2D Bounding Box : Minimum Y (Northing) */
        public double dfZMin;					/* 2D Bounding Box : Minimum Z */
        public double dfMMin;					/* 2D Bounding Box : Minimum M */
        public double dfXMax;					/* 2D Bounding Box : Maximum X (Easting) */
        public double dfYMax;					/* 2D Bounding Box : Maximum Y (Northing) */
        public double dfZMax;					/* 2D Bounding Box : Maximum Z */
        public double dfMMax;					/* 2D Bounding Box : Maximum M */
        public int bMeasureIsUsed; // Using INT instead of BOOL in SHP API structures for compatibility with InterOp marshaling
        public int bFastModeReadObject;

    };

    /// <summary>
    /// Quadtree node mirror. Subnode slots are fixed at 4, matching MAX_SUBNODE.
    /// </summary>
    public struct SHPTreeNode
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public double[] adfBoundsMin;	/* Min corner coordinate */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public double[] adfBoundsMax;	/* Max corner coordinate */
        public int nShapeCount;			/* Number of shapes in this node.  If > 0 then */
        public IntPtr panShapeIds;		/* List of shape ids of this node. */
        public IntPtr papsShapeObj;	/* Cached shape objects.  This is an array of */
        public int nSubNodes;			/* Number of subnodes */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public IntPtr[] apsSubNode;	/* Subnodes */
    };

    /// <summary>
    /// Tree root wrapper. hSHP is the shape file handle the tree indexes.
    /// </summary>
    public struct SHpTree
    {
        public IntPtr hSHP;
        public int nMaxDepth;
        public int nDimension;
        public IntPtr psRoot;
    };
}
