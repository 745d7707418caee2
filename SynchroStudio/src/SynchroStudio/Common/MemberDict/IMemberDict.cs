/*
 * Looks up one reflected member by field name; the result may be null.
 */
using System.Reflection;

namespace SynchroStudio.Common.MemberDict
{
    internal interface IMemberDict
    {
        MemberInfo? GetSingleMember(string fieldName);
    }
}
