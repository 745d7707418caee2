using System.IO;
using System.IO.Compression;
using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudioCore.Common.Constants
{
    public static class CommonInterfacesInit
    {
        public static IMainView MainView { get; set; }
        //Gets a reference to a stream that compressed with the old style compression
        public static System.Func<System.IO.Stream, System.IO.Stream> CreateSYNDecompressionStream { get; set; } = (
            delegate (System.IO.Stream dataStream)
             {
                 // This is only the default and can be replaced. GZipStream built this way owns
                 // dataStream, so disposing the result also closes the source.
                 return new GZipStream(dataStream, CompressionMode.Decompress);
             }
        );
    }
}
