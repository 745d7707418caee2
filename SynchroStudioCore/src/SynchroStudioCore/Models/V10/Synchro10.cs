/*
 * Declares an exception type that adds nothing beyond a parameterless constructor.
 */
using System;
using System.Xml.XPath;

namespace SynchroStudioCore.Models.V10
{
    public class EFileOpenError : Exception
    {
        public EFileOpenError() : base() { }
    }
}
