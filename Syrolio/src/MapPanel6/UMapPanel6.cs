/*
 * Holds static state shared by the map panel code: a cursor table built from two embedded .cur
 * resources and standard WPF cursors, two cursor constants, a zero point and two settable values.
 * The static constructor runs before any of these members is first used, so the resource cursors
 * are loaded on that first access.
 */
using linecalc6;
using System;

using System.Windows;
using System.Windows.Controls;

using MapPanel6;

using static linecalc6.linecalc6Unit;
using System.Windows.Input;
using static linecalc6.CLinkList;

namespace MapPanel6
{
    public class MapPanel6Unit
    {
        /// <summary>
        /// Has 26 entries, indices 0 to 25. Entry 0 is null, and entries 1 to 8 reuse the two
        /// cursors loaded from resources.
        /// </summary>
        public static readonly Cursor[] cursorTable;

        public static int DBCount { get; set; } = 0;
        public static ulong lastTime { get; set; } = 0;

        /// <summary>
        /// Both values lie within cursorTable's range; used as indices they select Cursors.Hand and
        /// Cursors.UpArrow.
        /// </summary>
        public static readonly int crAddLink = 21;
        public static readonly int crMove = 22;
        /// <summary>
        /// Set by the static constructor to the cur202 cursor, which also fills several cursorTable
        /// entries; assigning it later does not change the table.
        /// </summary>
        public static Cursor hcur { get; set; } = null;

        /// <summary>
        /// The default PointInfo, with every field at its default value.
        /// </summary>
        public static readonly linecalc6.PointInfo zeroPt = default(linecalc6.PointInfo);

        static MapPanel6Unit()
        {
            Cursor cur201 = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Syrolio;component/Cursors/cur201.cur")).Stream);
            hcur = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Syrolio;component/Cursors/cur202.cur")).Stream);

            cursorTable = new Cursor[] {
                                            null,
                                            hcur,
                                            hcur,
                                            cur201,
                                            cur201,
                                            cur201,
                                            hcur,
                                            cur201,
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
