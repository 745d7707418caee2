// SafeSubstring comes from StringExtentions in this namespace (no SynchroStudioCore.UnitHelpers namespace exists)
using System;

namespace SynchroStudioCore.Common.SupportClasses
{
	public class RangeEditUnit
	{
		/// <summary>
		/// Formats an integer that holds decs implied decimals. The sign is split off, the digits
		/// are zero-padded to at least decs + 1, and a point goes before the last decs digits. So
		/// (-5, 2) gives "-0.05" and (1234, 1) gives "123.4".
		/// </summary>
		public static string formatDecL(int valu, int decs)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			string result = string.Empty;
			if (valu < 0)
			{
				text = "-";
				valu = -valu;
			}
			else
			{
				text = string.Empty;
			}
			text2 = Convert.ToString(valu);
			if (text2.Length < decs + 1)
			{
				text2 = ("000000".SafeSubstring( 0, (decs + 1) - text2.Length) + text2);
			}
			if (decs > 0)
			{
				text2 = text2.Insert(text2.Length - decs + 1 - 1, ".");
			}
			result = text + text2;
			return result;
		}
	}
}
