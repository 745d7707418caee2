using System;
using AdditionalClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    // GetIsSupportValid, as the older copy of this unit has it (common-licensing/.../CommonLicensingUnit.cs,
    // namespace CommonLicensing, which stays out of the build): the support end date that the licence library
    // reports is kept encrypted in the registry; support is valid while that date lies ahead. When the licence
    // server cannot be reached, the date saved last counts (none saved: today, so support is not valid).
    public partial class CommonLicensingUnit
    {
        public static bool GetIsSupportValid()
        {
            bool result = false;
            string DateStr = string.Empty;
            int remainingDays = 0;
            byte[] EncryptedDateStr;

            EncryptedDateStr = new byte[0];

            // Equal to SERVER_NOT_FOUND when the server cannot be reached. Any other value
            // refreshes the saved end date.
            remainingDays = AppRegAPI.GetRemainingSupportDays();

            if (remainingDays != CommonConstants.SERVER_NOT_FOUND)
            {
                DateTime now;

                now = DateTime.Now;
                // The end date is today plus the remaining days. The saved string holds the day
                // only, so the time of day is lost.
                now = now.AddDays(remainingDays);
                EncryptedDateStr = CommonEncryptUnit.AnsiStringToEncryptedBytes(now.ToString("MM/dd/yyyy".GetDateFormat()));
                CommonSystemUnit.WriteBytesToReg(ref EncryptedDateStr, (ulong)Registrys.HKEY_CURRENT_USER, @"Software\App32\Prosize", "Size2");
            }
            else if (!CommonSystemUnit.ReadBytesFromReg(ref EncryptedDateStr, (ulong)Registrys.HKEY_CURRENT_USER, @"Software\App32\Prosize", "Size2"))
            {
                DateTime now;

                now = DateTime.Now;
                // Saving today's date means that later offline checks compare against today rather
                // than finding nothing.
                EncryptedDateStr = CommonEncryptUnit.AnsiStringToEncryptedBytes(now.ToString("MM/dd/yyyy".GetDateFormat()));
                CommonSystemUnit.WriteBytesToReg(ref EncryptedDateStr, (ulong)Registrys.HKEY_CURRENT_USER, @"Software\App32\Prosize", "Size2");
            }

            if (EncryptedDateStr.Length == 0)
                DateStr = DateTime.MinValue.ToString("MM/dd/yyyy");
            else
                DateStr = CommonEncryptUnit.EncryptedBytesToAnsiString(EncryptedDateStr);

            // The date must be strictly later than now. With 0 remaining days the saved day is
            // today, which does not pass once the day has begun.
            result = CommonDateUnit.StandardStringToDate(DateStr) > DateTime.Now;

            return result;
        }
    }
}
