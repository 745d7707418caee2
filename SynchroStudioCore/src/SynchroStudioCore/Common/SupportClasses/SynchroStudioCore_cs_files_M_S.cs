/*
 * Holds two enumerations, three point structs and a table of message strings. The point structs
 * define the element layouts that LineInfo, LineInfoF and RectInfo overlay at fixed offsets, so
 * their field types and order decide those overlays. RTLConsts keeps message and dialog-caption
 * text as compile-time constants, and the entries containing {0} take one argument through
 * string.Format.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.SupportClasses {
    public enum Method {
        Rate, Equation
    }

    /// <summary>
    /// The members have no explicit values, so they number from 0 (NET_CHANGED_DELETED_NODE) to 12
    /// (NET_CHANGED_SCENARIO_HEADER) in declaration order. Inserting a member shifts every later
    /// value.
    /// </summary>
    [Flags]
    public enum NetworkChangeEnumsSetEnum {
        NET_CHANGED_DELETED_NODE,
        NET_CHANGED_NEW_OR_OLD,
        NET_CHANGED_ATTACHED_DXF,
        NET_CHANGED_NET_SETTINGS,
        NET_CHANGED_MAP_SETTINGS,
        NET_CHANGED_ZOOM,
        NET_CHANGED_UNITS,
        NET_CHANGED_TS_SCALE,
        NET_CHANGED_BMP,
        NET_CHANGED_DET_TEMP,
        NET_DONT_SET_DIRTY,
        NET_CHANGED_ACTIVE_SCENARIO,
        NET_CHANGED_SCENARIO_HEADER
    }
}

namespace SynchroStudioCore.Common.SupportClasses {
    /// <summary>
    /// Three 4-byte ints make 12 bytes in x, y, z order. LineInfo and RectInfo place this struct at
    /// offsets 0 and 12 over their own int fields, so adding or reordering fields here would
    /// misalign those overlays.
    /// </summary>
    public struct PointInfo {
        public int x;
        public int y;
        public int z;
    }

    public struct PointInfo2D {
        public int x;
        public int y;
    }

    /// <summary>
    /// The double version is 24 bytes, and LineInfoF overlays it at offsets 0 and 24 in the same
    /// way.
    /// </summary>
    public struct PointInfoF {
        public double x;
        public double y;
        public double z;
    }
    public static class RTLConsts {
        /// <summary>
        /// string.Format fills the {0} placeholder, so SClassNotFound with the argument "Foo" gives
        /// "Class Foo not found".
        /// </summary>
        public const string SClassNotFound = "Class {0} not found";
        public const string SDuplicateName = "A component named {0} already exists";
        public const string SInvalidName = "\"\"{0}\"\" is not a valid component name";
        /// <summary>
        /// The d specifier needs an integral argument. An index of 3 gives "List index out of
        /// bounds (3)", while a double argument makes string.Format throw a FormatException.
        /// </summary>
        public const string SListIndexError = "List index out of bounds ({0:d})";
        public const string SNoTimers = "No timers available";
        public const string SIndexOutOfRange = "Grid index out of range";
        public const string SFixedColTooBig = "Fixed column count must be less than column count";
        public const string SFixedRowTooBig = "Fixed row count must be less than row count";
        public const string STooManyDeleted = "Too many rows or columns deleted";
        public const string SInvalidStringGridOp = "Cannot insert or delete rows from grid";
        public const string SGridTooLarge = "Grid too large for operation";
        public const string SPutObjectError = "PutObject to undefined item";
        /// <summary>
        /// The SMsgDlg entries are fixed captions with no placeholders, so they are used as they
        /// stand.
        /// </summary>
        public const string SMsgDlgWarning = "Warning";
        public const string SMsgDlgError = "Error";
        public const string SMsgDlgInformation = "Information";
        public const string SMsgDlgConfirm = "Confirm";
        public const string SMsgDlgYes = "Yes";
        public const string SMsgDlgNo = "No";
        public const string SMsgDlgOK = "OK";
        public const string SMsgDlgCancel = "Cancel";
        public const string SMsgDlgClose = "Close";
        public const string SMsgDlgHelp = "Help";
        public const string SMsgDlgHelpNone = "No help available";
        public const string SMsgDlgHelpHelp = "Help";
        public const string SMsgDlgAbort = "Abort";
        public const string SMsgDlgRetry = "Retry";
        public const string SMsgDlgIgnore = "Ignore";
        public const string SMsgDlgAll = "All";
        public const string SMsgDlgNoToAll = "No to All";
        public const string SMsgDlgYesToAll = "Yes to All";
    }
}
