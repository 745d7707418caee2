using System;

namespace SynchroStudio.Common.UI.Controls
{
    /// <summary>
    /// Defines directions for selected cell to be moved (typically, you want to specify the "OR" set of
    /// allowed directions).
    /// </summary>
    [Flags]
    public enum CellMoveSelectionDirection
    {
        None = 0b0000,
        Up = 0b0001,
        Down = 0b0010,
        Left = 0b0100,
        Right = 0b1000,
        /// <summary>
        /// Vertical is 0b0011 and Horizontal 0b1100, so All comes to 0b1111.
        /// </summary>
        Vertical = Up | Down,
        Horizontal = Left | Right,
        All = Vertical | Horizontal
    }
}
