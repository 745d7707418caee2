/*
 * Internal contract for looking up one reflection MemberInfo by a field name.
 */
using System.Reflection;

namespace SynchroStudioCore.Common.MemberDict
{
    interface IMemberDict
    {
        MemberInfo GetSingleMember(string fieldName);
    }
}
