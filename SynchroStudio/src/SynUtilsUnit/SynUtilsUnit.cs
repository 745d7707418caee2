using System;

namespace SynUtilsUnit
{
public class SynUtilsUnitUnit
{

/// <summary>
/// Returns true when the two values differ by at most amt, so a difference exactly equal to amt
/// counts as equal. If the difference is NaN, the &gt; test is false and the result is true.
/// </summary>
public static bool Compare(double d1, double d2, double amt)
{
  bool result = false;
  if (Math.Abs((d1 - d2)) > amt)
  {
    result = false;
  }
  else
  {
    result = true;
  }

  return result;
}

/// <remarks>
///  Function Polar(ByVal p1 As TPointInfo, ByVal ang As Double, ByVal dist As Integer) As TPointInfo
/// </remarks>
public static SynchroStudioCore.Common.SupportClasses.PointInfo Polar(SynchroStudioCore.Common.SupportClasses.PointInfo p1, double ang, int dist)
{
  // Offsets p1 by dist along the angle ang, in degrees. Each offset is rounded with
  // MidpointRounding.ToEven, so an exact half goes to the even integer before it is added and
  // truncated to int.
  SynchroStudioCore.Common.SupportClasses.PointInfo result = new SynchroStudioCore.Common.SupportClasses.PointInfo();
  result.x = ((int) (p1.x + Math.Round(Convert.ToDouble((Math.Cos(Convert.ToDouble(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.DegToRad(ang))) * dist)), MidpointRounding.ToEven)));
  result.y = ((int) (p1.y + Math.Round(Convert.ToDouble((Math.Sin(Convert.ToDouble(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.DegToRad(ang))) * dist)), MidpointRounding.ToEven)));
  return result;
}

/// <remarks>
///   Function GetSpecialFolderPath(ByVal folder As Integer) As String
/// </remarks>
public static string GetSpecialFolderPath(int folder)
{
  string result = string.Empty;
  char[] linkIn = new char[260 + 1]; // for more then 12 chars it does not work so changing 128 to 260 which is board
  System.Text.StringBuilder path = new System.Text.StringBuilder(linkIn.Length);
  // A nonzero result from SHGetFolderPath yields an empty string rather than a partial path.
  if ((SynchroStudio.Common.SupportClasses.External.SHGetFolderPath(((IntPtr) (0)), folder, ((IntPtr) (0)), ((uint) (0)), path) == 0))
  {
    result = path.ToString();
  }
  else
  {
    result = string.Empty;
  }

  return result;
}
}
}
