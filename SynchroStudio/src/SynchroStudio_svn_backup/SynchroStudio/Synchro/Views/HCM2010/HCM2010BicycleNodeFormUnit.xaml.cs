/*
 * Declares an empty class with no fields, methods or behavior.
 */
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public class HCM2010BicycleNodeFormUnit
    {
    }
}
