/*
 * Pairs a string with an associated object; both are null by default.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public struct TStrItem
    {
        public String FString;
        public Object FObject;
    }
}
