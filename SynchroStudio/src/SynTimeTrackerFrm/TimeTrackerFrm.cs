/*
 * One user's time-tracking entry: name, operation, date-time held as text, and two int second
 * counts.
 */
using System;

namespace SynTimeTrackerFrm
{
  // Public surface to Common Classes

  public struct SIM_TimeTrackerUser
  {
    public string mUserName;
    public string mOperation;
    public string mDateTime;
    public Int32 mSessionSeconds;
    public Int32 mTotalSeconds;

  }

}
