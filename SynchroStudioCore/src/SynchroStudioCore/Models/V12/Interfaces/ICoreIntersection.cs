/*
 * Declares clearing and name queries for an intersection.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreIntersection
    {
        void clear();

        /// <summary>
        /// All three names are ref parameters, so each must be assigned at the call site and may be
        /// overwritten.
        /// </summary>
        void Get3Names(ref string nme, ref string nme2, ref string nme3);

        string GetIntName(bool bDisp);
        string GetIntNameEx(bool bNodeNumber);
    }
}
