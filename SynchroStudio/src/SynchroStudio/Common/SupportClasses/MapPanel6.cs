/*
 * Holds map cursors and constants in static members, built once by the static constructor. That
 * constructor loads two cursor files from the application's pack resources and fills cursorTable,
 * which is indexed by cursor code. crAddLink and crMove are two such codes, selecting Cursors.Hand
 * and Cursors.UpArrow. zeroPt keeps its default value.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System.Windows.Input;

namespace SynchroStudio.Common.SupportClasses
{
    public class MapPanel6Unit
    {

        public static readonly Cursor[] cursorTable;

        public static readonly int crAddLink = 21;
        public static int DBCount { get; set; } = 0;
        public static Cursor hcur { get; set; } = null;
        public static readonly int crMove = 22;
        public static readonly PointInfo zeroPt;

        static MapPanel6Unit()
        {
            Cursor cursor201 = new Cursor(System.Windows.Application.GetResourceStream(new System.Uri("pack://application:,,,/Cursors/cur201.cur")).Stream);
            hcur = new Cursor(System.Windows.Application.GetResourceStream(new System.Uri("pack://application:,,,/Cursors/cur202.cur")).Stream);
            // The table holds 26 entries for codes 0 to 25, and code 0 maps to null. Reassigning
            // hcur later leaves the entries stored here unchanged.
            cursorTable = new Cursor[] {
              null,
              hcur,
              hcur,
              cursor201,
              cursor201,
              cursor201,
              hcur,
              cursor201,
              hcur,
              Cursors.Cross,
              Cursors.Cross,
              Cursors.Cross,
              Cursors.Cross,
              Cursors.Hand,
              Cursors.Hand,
              Cursors.Hand,
              Cursors.Cross,
              Cursors.SizeAll,
              Cursors.SizeAll,
              Cursors.SizeAll,
              Cursors.Hand,
              Cursors.Hand,
              Cursors.UpArrow,
              Cursors.UpArrow,
              Cursors.Cross,
              Cursors.Cross
            };
        }
    }
}
