using SynchroStudioCore.Models.V10;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core {
    // d'Alloc("Block8")
    internal delegate void Create2Func(DBufferedFile bf, int size);
}
