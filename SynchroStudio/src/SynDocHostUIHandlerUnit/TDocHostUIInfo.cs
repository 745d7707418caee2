/*
 * Filled through GetHostInfo; cbSize carries its byte size, while pchHostCss and pchHostNS are
 * native pointers.
 */
using System;
using AdditionalClasses;

namespace SynDocHostUIHandlerUnit
{
    public struct TDocHostUIInfo
    {
        public UInt32 cbSize;
        public int dwFlags;
        public int dwDoubleClick;
        public IntPtr pchHostCss;
        public IntPtr pchHostNS;
    }
}
