/*
 * Maps .NET types to SQL Server parameter types through a dictionary filled once by the static
 * constructor, and turns database field values into typed values. GetDbType unwraps Nullable types
 * before the lookup, so int? and int both give Int, and the generic overload only forwards
 * typeof(T). ValueOrDefault returns default(T) for DBNull and otherwise converts with
 * Convert.ChangeType, which throws when the value cannot become T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace AdditionalClasses
{
    public static class SqlDbTypeHelper
    {
        private static Dictionary<Type, SqlDbType> typeMap;

        // Static constructor to populate dictionary once.
        static SqlDbTypeHelper()
        {
            // Create and populate the dictionary.
            typeMap = new Dictionary<Type, SqlDbType>();

            // Keys are matched by exact type, so GetDbType rejects an enum or any type not listed
            // here, such as Guid.
            typeMap[typeof(string)] = SqlDbType.NVarChar;
            typeMap[typeof(char[])] = SqlDbType.NVarChar;
            typeMap[typeof(byte)] = SqlDbType.TinyInt;
            typeMap[typeof(Int16)] = SqlDbType.SmallInt;
            typeMap[typeof(Int32)] = SqlDbType.Int;
            typeMap[typeof(Int64)] = SqlDbType.BigInt;
            typeMap[typeof(byte[])] = SqlDbType.Image;
            typeMap[typeof(Boolean)] = SqlDbType.Bit;
            typeMap[typeof(DateTime)] = SqlDbType.DateTime2;
            typeMap[typeof(DateTimeOffset)] = SqlDbType.DateTimeOffset;
            // decimal maps to Money, so decimal parameters take Money's range and its four decimal
            // places.
            typeMap[typeof(decimal)] = SqlDbType.Money;
            typeMap[typeof(float)] = SqlDbType.Real;
            typeMap[typeof(double)] = SqlDbType.Float;
            typeMap[typeof(TimeSpan)] = SqlDbType.Time;
        }

        public static SqlDbType GetDbType(Type giveType)
        {
            // Allow nullable types to be handled
            giveType = Nullable.GetUnderlyingType(giveType) ?? giveType;

            if (typeMap.ContainsKey(giveType))
            {
                return typeMap[giveType];
            }

            throw new ArgumentException($"{giveType.FullName} is not a supported .NET class");
        }


        public static SqlDbType GetDbType<T>()
        {
            return GetDbType(typeof(T));
        }

        // Received DbField return valu
        public static T ValueOrDefault<T>(object dbNullableField)
        {
            //Any type of DBField
            if(dbNullableField is System.DBNull)
            {
                // Return the default for "T" optional
                return default(T);
            }
            else
            {
                //We received field from Database no Type Mention necessary
                return (T)Convert.ChangeType(dbNullableField, typeof(T));
            }
        }
    }
}
