using System;
using AdditionalClasses;

namespace SynDocHostUIHandlerUnit
{
    public struct TDocHostUIInfo
    {
        public UInt64 cbSize;
        public int dwFlags;
        public int dwDoubleClick;
        public Char pchHostCss;
        public Char pchHostNS;
    }
}
