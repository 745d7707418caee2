/*
 * Declares a class with no members beyond a parameterless constructor.
 */
namespace SynchroStudio.Common.SupportClasses
{
    public class LiveBackgroundControlUnit
    {
        public LiveBackgroundControlUnit() { }
    }
}
