/*
 * Declares, in the version-12 core namespace, an internal delegate taking a buffered DXF file and
 * a size, and a set of model flags.
 */
using System;
using System.Windows; // System.Windows.Rect
using AdditionalClasses.Legacy; // Needs to reference the x64 version in SyrolioInterfaces
using AddClassPnt = AdditionalClasses.W32.Gdiplus.Point;
using log4net;
using SynchroStudio.Models.V11.Scenario;
using SynchroStudio.Synchro.UndoManager;
using SynchroStudio.Utils.DXF;
using SynchroStudio.Utils.GraphHelp;


namespace SynchroStudio.Models.V12.Core
{
    /// <summary>
    /// Internal, so only code within this assembly can use it.
    /// </summary>
    internal delegate void Create2Func(DXFUnit.DBufferedFile bf, int size);

    [Flags]
    public enum EFlagsEnum
    {
        efRecalc,
        efForceOut,
        efNoRecalc,
        efNoUpdate,
        efNoFlows,
        efInUndo
    }

}
