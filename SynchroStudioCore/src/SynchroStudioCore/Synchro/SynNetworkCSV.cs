using SynCombinedFileUnit;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro
{
    // The combined UTDF (.csv) file of a Synchro network, as the project opens it (SynProject.LoadFile).
    public partial class SynNetwork
    {
        // The UTDF version of the last combined file read ([Network] section, TNetworkFile).
        public int mUTDFVersion;

        // Reads (or merges into this network) the sections of a combined UTDF file; the value is the file's UTDF version.
        public Result<int> LoadCSVFile(string aFileName, bool bMerge)
        {
            // The UTDF version is read only after the using block has disposed the reader. A
            // failed read returns before that, so the version is never reported for a file that
            // could not be read.
            using (var file = new TCombinedFile(this))
            {
                if (!file.ReadFile(aFileName, bMerge))
                {
                    return Result.Fail<int>($"File '{aFileName}' could not be read.");
                }
            }
            return Result.Ok(mUTDFVersion);
        }
    }
}
