/*
 * Holds a development's ID, name and description as a small value type.
 */
namespace SynchroStudioCore.Synchro.DataModels.TIA.Structs
{
    public struct DevelopmentShortData
    {
        public long developmentID;
        public string developmentName;
        public string developmentDescription;
    }
}
