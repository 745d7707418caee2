#region Usings

using System;
using System.Collections.Generic;
using System.Data;

#endregion

namespace SynchroStudioCore.Common.SupportClasses
{
	/// <summary>
	/// This class takes in a type and converts it to a SqlDbType.
	/// </summary>
	public static class SqlDbTypeHelper
	{
		/// <summary>
		/// Constructor to instantiate the .NET type to SqlDbType map.
		/// </summary>
		static SqlDbTypeHelper()
		{
			// Runs once, before the first use of the class. The map is written only here.
			typeMap = new Dictionary<Type, SqlDbType>();

			typeMap[typeof(string)] = SqlDbType.NVarChar;
			typeMap[typeof(char[])] = SqlDbType.NVarChar;
			typeMap[typeof(byte)] = SqlDbType.TinyInt;
			typeMap[typeof(short)] = SqlDbType.SmallInt;
			typeMap[typeof(int)] = SqlDbType.Int;
			typeMap[typeof(long)] = SqlDbType.BigInt;
			typeMap[typeof(byte[])] = SqlDbType.Image;
			typeMap[typeof(bool)] = SqlDbType.Bit;
			typeMap[typeof(DateTime)] = SqlDbType.DateTime2;
			typeMap[typeof(DateTimeOffset)] = SqlDbType.DateTimeOffset;
			// Money holds four decimal places, fewer than a decimal can carry.
			typeMap[typeof(decimal)] = SqlDbType.Money;
			typeMap[typeof(float)] = SqlDbType.Real;
			typeMap[typeof(double)] = SqlDbType.Float;
			typeMap[typeof(TimeSpan)] = SqlDbType.Time;
		}

		/// <summary>
		/// Gets the converted value of the .NET type to the correct SqlDbType type.
		/// </summary>
		/// <param name="giveType">The .NET type.</param>
		/// <returns>
		/// <see cref="SqlDbType"/> type of the .NET type.
		/// </returns>
		public static SqlDbType GetDbType(Type giveType)
		{
			// allow nullable types to be handled
			giveType = Nullable.GetUnderlyingType(giveType) ?? giveType;

			// int? maps the same as int. Any type not in the map, including enums, throws
			// ArgumentException.
			if (typeMap.ContainsKey(giveType))
			{
				return typeMap[giveType];
			}

			throw new ArgumentException($"{giveType.FullName} is not a supported .NET class");
		}
		/// <summary>
		/// Gets the converted value of the .NET type to the correct SqlDbType type.
		/// </summary>
		/// <typeparam name="T">The .NET type.</typeparam>
		/// <returns>
		/// <see cref="SqlDbType"/> type of the .NET type.
		/// </returns>
		public static SqlDbType GetDbType<T>()
		{
			return GetDbType(typeof(T));
		}

		/// <summary>
		/// Check to see if the field is null or not. If not, return as a generic type.
		/// </summary>
		/// <typeparam name="T">Generic type to convert to.</typeparam>
		/// <param name="dbNullableField"></param>
		/// <returns>The converted value of the database field or default.</returns>
		public static T ValueOrDefault<T>(this object dbNullableField)
		{
			// DBNull gives default(T). A plain null reaches ChangeType, which returns null for a
			// reference T and throws InvalidCastException for a value T. A Nullable T also throws
			// there.
			if (dbNullableField is DBNull)
			{
				// if the value is DBNull, return the default
				return default(T);
			}
			// otherwise, convert the value to the desired output type
			return (T)Convert.ChangeType(dbNullableField, typeof(T));
		}


		/// <summary>
		/// A Dictionary of the converted .NET type to the SqlDbType type. 
		/// </summary>
		private static Dictionary<Type, SqlDbType> typeMap;
	}
}
