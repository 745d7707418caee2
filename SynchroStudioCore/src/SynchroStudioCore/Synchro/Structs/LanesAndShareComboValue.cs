/*
 * Describes a lane group by its direction, lane count and left and right sharing flags, and
 * compares values by all four.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct LanesAndShareComboValue
    {
        public int LanesNumber { get; set; }

        public bool RightShared { get; set; }

        public bool LeftShared { get; set; }

        public SynchroStudioCore.Common.SupportClasses.DirectionEnum Direction { get; set; }

        /// <summary>
        /// Objects of any other type, including null, are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LanesAndShareComboValue)
            {
                var liasc = (LanesAndShareComboValue)obj;
                return Direction == liasc.Direction && LanesNumber == liasc.LanesNumber
                    && RightShared == liasc.RightShared && LeftShared == liasc.LeftShared;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Both sharing flags XOR in 1. So left-only and right-only values with the same
            // direction and count hash alike, while Equals still tells them apart.
            return (byte)Direction ^ LanesNumber ^ (RightShared ? 1 : 0) ^ (LeftShared ? 1 : 0);
        }

        /// <summary>
        /// One left-turn lane shared on the right.
        /// </summary>
        public static LanesAndShareComboValue CreateSharedLeftRight()
        {
            return new LanesAndShareComboValue() { Direction = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, RightShared = true, LeftShared = false, LanesNumber = 1 };
        }
    }
}
