using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    // The scheduler's second history (TScheduler.m3DHistoryManager): the slices recorded for the 3D file, kept in
    // the scenario's .s3d file (THistoryManager.OpenHistoryFile/CloseHistoryFile treat it apart).
    public class T3dHistoryManager : THistoryManager
    {
        public T3dHistoryManager(CoreProject a_project) : base(a_project)
        {
        }

        /// <summary>
        /// Only the file extension differs from the base history manager; all record handling is
        /// inherited unchanged.
        /// </summary>
        public override string FileExtension()
        {
            return ".s3d";
        }
    }
}
