/*
 * Keeps a TCProject passed in at construction; LoadFile returns a successful Result holding 0
 * whatever file name or read-only flag it is given.
 */
using SynchroStudio.Common;

namespace SynchroStudio.Models
{
    public class FileLoader
    {
        private Models.V12.Core.TCProject project;

        public FileLoader(Models.V12.Core.TCProject aProject)
        {
            this.project = aProject;
        }

        public Result<int> LoadFile(string fname, bool aReadOnly)
        {
            return Result.Ok<int>(0);
        }
    }
}
