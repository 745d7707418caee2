/*
 * Pairs an arbitrary object with a string, like a list item.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TStrItem
    {
        public object FObject;
        public string FString;
    }
}
