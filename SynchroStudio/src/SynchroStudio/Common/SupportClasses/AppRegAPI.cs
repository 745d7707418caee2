/*
 * Declares entry points in the native AppReg64.dll, using the cdecl calling convention, for
 * registration checks, the about and registration dialogs, the support link, update checks and the
 * count of remaining support days.
 */
using System.Runtime.InteropServices;

namespace SynchroStudio.Common.SupportClasses
{
    public class AppRegAPI
    {
        /// <summary>
        /// Each import is bound on its first call, so a missing or unloadable AppReg64.dll surfaces
        /// as an exception at that call rather than at startup.
        /// </summary>
        [DllImport("AppReg64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckRegistration(int product, int Build);

        [DllImport("AppReg64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ShowAboutDialog();

        [DllImport("AppReg64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ShowRegistrationInfoDialog();

        [DllImport("AppReg64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void LaunchSupportURL();

        [DllImport("AppReg64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CheckForUpdates(int interactive);

        [DllImport("AppReg64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRemainingSupportDays();
    }
}
