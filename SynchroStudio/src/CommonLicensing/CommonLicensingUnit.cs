/*
 * Decides whether support is still valid from a support end date cached, encrypted, in the current
 * user's registry. When AppRegAPI reports the remaining days, the end date (today plus those days)
 * is encrypted and stored. When the server can't be reached, the stored value is used, and if none
 * can be read, today's date is stored instead. Support counts as valid only while the decrypted
 * date lies after the current time.
 */
using AdditionalClasses;
using AppRegAPI;
using CommonConstants;
using CommonEncrypt;
using CommonNet;
using CommonSystem;
using System;
using static AdditionalClasses.StringExtentions;
using static AdditionalClasses.Registrys;
using static CommonConstants.CommonConstantsUnit;
using CommonDate;


namespace CommonLicensing
{
    public class CommonLicensingUnit
    {
        public static bool GetIsSupportValid()
        {
            bool result = false;
            string Sizes_s = string.Empty;
            string DateStr = string.Empty;
            int remainingDays = 0;
            byte[] EncryptedDateStr;

            EncryptedDateStr = new byte[0];

            remainingDays = AppRegAPI.AppRegAPI.GetRemainingSupportDays();

            if (remainingDays != CommonConstantsUnit.SERVER_NOT_FOUND)
            {
                DateTime now;

                now = DateTime.Now;
                // For example, 30 remaining days stores a date 30 days ahead, and the method
                // returns true until that date passes.
                now = now.AddDays(remainingDays);
                EncryptedDateStr = CommonEncryptUnit.AnsiStringToEncryptedBytes( now.ToString(GetDateFormat("MM/dd/yyyy")));
                CommonSystemUnit.WriteBytesToReg(ref EncryptedDateStr, (ulong)Registrys.HKEY_CURRENT_USER, @"Software\App32\Prosize", "Size2");
            }
            else if (!CommonSystemUnit.ReadBytesFromReg(ref EncryptedDateStr, (ulong)Registrys.HKEY_CURRENT_USER, @"Software\App32\Prosize", "Size2"))

            {
                DateTime now;

                now = DateTime.Now;
                EncryptedDateStr = CommonEncryptUnit.AnsiStringToEncryptedBytes(now.ToString(GetDateFormat("MM/dd/yyyy")));
                CommonSystemUnit.WriteBytesToReg(ref EncryptedDateStr, (ulong)Registrys.HKEY_CURRENT_USER, @"Software\App32\Prosize", "Size2");
            }

            // If there are no bytes, the date falls back to DateTime.MinValue, which makes the
            // result false.
            if (EncryptedDateStr.Length == 0)
                DateStr = DateTime.MinValue.ToString("MM/dd/yyyy");
            else
                DateStr = CommonEncryptUnit.EncryptedBytesToAnsiString(EncryptedDateStr);

            result = CommonDateUnit.StandardStringToDate(DateStr) > DateTime.Now;

            return result;
        }
    }
}
