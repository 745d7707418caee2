/*
 * Every profiling hook here has an empty body, so no timing is recorded; EndProfile only
 * constructs a Process object without starting it.
 */
using System.Diagnostics;

namespace SynchroStudio.Synchro;

/// <summary>
/// Placeholder for method execution profiling.
/// </summary>
public class TProfile
{
    public TProfile()
    {
    }
    public void BeginProfile()
    {
    }

    public void EndProfile()
    {
        new Process();
    }

    public void EnterFunction(string nme, int ind)
    {
    }

    public void ExitFunction(string nme, int ind)
    {
    }

    public void FlagFunction(string nme, int ind)
    {
    }
}
