using System;
using System.Runtime.InteropServices;

namespace ShpAPI129
{
    public enum DBFFieldType { FTString, FTInteger, FTDouble, FTInvalid };

    // DBF file handle
    public struct DbfInfo
    {
        public IntPtr fp;				/* IO handle to parse */
        public int nRecords;			/* number of records */
        public int nRecordLength;		/* length of a record */
        public int nHeaderLength;		/* length of the header */
        public int nFields;			/* number of fields */
        /// <summary>
        /// These are native arrays reached only through IntPtr. Read them with Marshal calls, using
        /// nFields as the element count.
        /// </summary>
        public IntPtr panFieldOffset;	/* array of field offsets, all 32-bit unsigned */
        public IntPtr panFieldSize;	/* array of field sizes,   all 32-bit unsigned */
        public IntPtr panFieldDecimals;/* array of field decimal places */
        /// <summary>
        /// LPStr marshals each string as a pointer to ANSI text, so the struct size does not depend
        /// on the text length.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pachFieldType;	/* array of field types - all user to char */
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszHeader;		/* field types (Ruby chars) */
        public int nCurrentRecord;				/* if -1 there isn't any current record. */
        /// <summary>
        /// This and the other b-prefixed ints are C-style flags: zero is false, any other value is
        /// true.
        /// </summary>
        public int bCurrentRecordModified;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszCurrentRecord;
        public int nWorkFieldLength;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszWorkField;
        public int bNoHeader;
        public int bUpdated;
    };
}
