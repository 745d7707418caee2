/*
 * Defines a plain pair of double width and height values.
 */
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common
{
    public struct SynchroSize
    {
        public double Width;
        public double Height;
    }
}
