/*
 * Holds fixed row positions for a roundabout node form: X, Y and Z coordinates, inner and outer
 * radius, and speed, with no other members.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public class HCM2010RoundaboutNodeFormUnit
    {


        public const int RowXCoordinateIndex = 2;
        public const int RowYCoordinateIndex = 3;
        public const int RowZCoordinateIndex = 4; 
        public const int RowInRadiusIndex = 11;
        public const int RowOutRadiusIndex = 12;
        public const int RowSpeedIndex = 14;
    }
}
