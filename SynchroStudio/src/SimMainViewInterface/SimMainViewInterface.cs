/*
 * Declares an interface with a fixed Guid that extends IMainView with map-extent lookup, a screen
 * point, a scale factor and a child check; MapPanel1FindExts can hand values back through its ref
 * parameters.
 */
using CommonEnumerations;
using linecalc6;
using MainViewInterface;
using System.Runtime.InteropServices;
using System.Windows;

namespace SimMainViewInterface
{

    [Guid("090EB2FD-27A6-4224-BCE8-9BFDFC3F53B8")]
    public interface ISimMainView : IMainView
    {
        void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView);
        Point GetScreenPoint10();
        int GetScaleFactor();
        bool IsChild(eObType ot, int id, bool bDel);
    }
}
