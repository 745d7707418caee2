using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    // A field of a data row read as a value of type T (declared nowhere as an extension; the ATMS manage view calls it on
    // its DataRow fields): DBNull or null give T's default, any other value is converted to T. The data module's
    // SqlDbTypeHelper.ValueOrDefault (013) does the same as a plain static method.
    public static class DbFieldExtensions
    {
        public static T ValueOrDefault<T>(this object dbNullableField)
        {
            if (dbNullableField == null || dbNullableField is DBNull)
            {
                return default(T);
            }
            return (T)Convert.ChangeType(dbNullableField, typeof(T));
        }
    }
}
