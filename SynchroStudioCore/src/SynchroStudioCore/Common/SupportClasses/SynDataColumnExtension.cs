#region Usings

using System.Data;

#endregion

namespace SynchroStudioCore.Common.SupportClasses
{
	/// <summary>
	/// Extends the <see cref="DataColumn"/> class in .NET.
	/// </summary>
	public class SynDataColumnExtension : DataColumn
	{
		/// <summary>
		/// Gets or sets index of the column. Should match the field index in the database output.
		/// </summary>
		public int Tag { get; set; }
		/// <summary>
		/// Display format of the converted output to get the same syntax as the Delphi version.
		/// </summary>
		public string DisplayFormat { get; set; }
		/// <summary>
		/// Constructor for the extended datacolumn.
		/// </summary>
		/// <param name="columnName">The name of the column.</param>
		/// <param name="dataType"></param>
		public SynDataColumnExtension(string columnName, System.Type dataType)
			: base(columnName, dataType)
		{

		}
	}
}
