using System;
using System.Linq;

using Syrolio.Synchro;
using linecalc6;
using GrapHelpUnit;
using LineCalcFloatUnit;

namespace SynVehShapesUnit
{
  public struct TDrawInfo
  {
    public bool bVisible;       // inside the view
    public LineInfoF li;
    public PointInfoF[] pts;
    public int frntSta;         // front sta
    public int bkSta;           // back sta
    public int color;           // car color temp
    public int id;              // car id if >0 else bus stop
    public bool bLeft;          // lead this lane
    public bool bRight;         // lead next lane
    public bool bBreak;         // car changing state?
  }

  public struct TPedInfo
      {
        // Raw data from the animation database record
        public Int16 mPedInfoTag;
        public Int16 size, id, node, speed, frame;
        // Expanded data needed for drawing
        public PointInfoF[] pts;
      }
  }
