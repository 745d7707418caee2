/*
 * Builds one new T per row of the DataTable by copying each public property's same-named column
 * into it. Each cell is converted to the property's type, and DBNull becomes null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SynchroStudioCore.Common
{
    public static class ConversionHelper
    {
        public static List<T> DataTableToList<T>(this DataTable table) where T : new()
        {
            var retVal = new List<T>();
            // Nullable types are unwrapped here because Convert.ChangeType cannot target
            // Nullable<T>. An int? property gets its value converted to int.
            var properties = typeof(T).GetProperties()
                .Select(propertyInfo => new
                {
                    PropertyInfo = propertyInfo,
                    Type = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType
                }).ToList();

            foreach (DataRow row in table.Rows.Cast<DataRow>())
            {
                var obj = new T();
                foreach (var typeInfo in properties)
                {
                    // DataRow's string indexer throws ArgumentException when the table has no
                    // column named like the property.
                    var value = row[typeInfo.PropertyInfo.Name];
                    var safeValue = value != null && !DBNull.Value.Equals(value) ? Convert.ChangeType(value, typeInfo.Type) : null;
                    typeInfo.PropertyInfo.SetValue(obj, safeValue, null);
                }

                retVal.Add(obj);
            }

            return retVal;
        }
    }
}
