using System;
using System.Linq;

using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Structs
{
  /// <summary>
  /// Pairs the raw record values with the points expanded from them for drawing.
  /// </summary>
  public struct TPedInfo
      {
        // Raw data from the animation database record
        public Int16 mPedInfoTag;
        public Int16 size, id, node, speed, frame;
        // Expanded data needed for drawing
        public PointInfoF[] pts;
      }
  }
