// The array sizes of the HCM engine structs (MarshalAs SizeConst), named by their value as the structs
// use them: NUM_5 characters of an approach or movement record name, NUM_8 movements of an approach,
// NUM_10 approaches and lanes of a node, NUM_18 movements of a node.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public static class Globals
    {
        public const int NUM_5 = 5;
        public const int NUM_8 = 8;
        public const int NUM_10 = 10;
        public const int NUM_18 = 18;
    }

    /// <summary>
    /// Consts_HCM takes its values from Globals, so a size changed in Globals changes here too.
    /// </summary>
    public static class Consts_HCM
    {
        public const int NUM_5 = Globals.NUM_5;
        public const int NUM_10 = Globals.NUM_10;
    }
}
