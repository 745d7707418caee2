/*
 * Static helpers for fixed-format output and lookups. writeStr, SetChar and MemPasString put text
 * into a file, a character array and a byte buffer. Each uses ASCII bytes and fixed or
 * length-prefixed layouts. GetG turns a numeric direction into an eDataDir through a six-entry
 * table. GetArrivalType grades a lane group's progression factor into an arrival type from 1 to 6.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.IO;
using System.Text;

namespace SynchroStudioCore.Synchro.Models
{
    public class SynHCSModel
    {
        // Writes the given string to a binary file as ASCII
        public static void writeStr(ref FileStream f, string str)
        {
            // Each call writes exactly one CRLF-terminated line.
            str += "\r\n";
            Byte[] info = Encoding.ASCII.GetBytes(str);
            f.Write(info, 0, info.Length);
        }

        // Pads or truncates the string to the given length and copies it into a C array.
        public static void SetChar(ref char[] pc, string str, int l, char fill)
        {
            if (str.Length < l)
            {
                str += GrapHelpUnitUnit.FillString(fill, l - str.Length);
            }
            else if (str.Length > l)
            {
                str = str.SafeSubstring(0, l);
            }

            string dest = string.Empty;
            DelphiFunctions.StrMove(ref dest, str, l);
            // Copies into pc starting at index 1, so pc needs at least l + 1 elements, and element
            // 0 is left untouched.
            Array.Copy(Encoding.ASCII.GetBytes(dest), 0, pc, 1, l);
        }

        /// <summary>
        /// Converts an Aras numeric direction into a data direction
        /// </summary>
        public static eDataDir GetG(int d, int[] dirs)
        {
            eDataDir result = eDataDir.dNB;
            int i = 0;

            // Any code not found in the table yields dD2.
            result = eDataDir.dD2;
            for (i = 0; i <= 5; i++)
            {
                if (dirs[i] == d)
                {
                    // The matching index is cast directly, so the table order follows the enum
                    // order. If a code appears twice, the last match wins.
                    result = (eDataDir)i;
                }
            }
            return result;
        }

        public static int GetArrivalType(TSLaneGroup lngrp)
        {
            int aResult = 0;
            // The factor is recomputed before grading, so the result reflects the lane group's
            // current data.
            lngrp.CalcHCM_PF();
            // A lower factor gives a higher type: 0.8 gives 4, 1.0 gives 3 and 1.5 gives 1.
            if (Math.Abs(lngrp.HCM_PF) < 0.22)
            {
                aResult = 6;
            }
            else if (Math.Abs(lngrp.HCM_PF) < 0.5)
            {
                aResult = 5;
            }
            else if (Math.Abs(lngrp.HCM_PF) < 0.9)
            {
                aResult = 4;
            }
            else if (Math.Abs(lngrp.HCM_PF) < 1.1)
            {
                aResult = 3;
            }
            else if (Math.Abs(lngrp.HCM_PF) < 1.45)
            {
                aResult = 2;
            }
            else
            {
                aResult = 1;
            }
            return aResult;
        }

        public static void MemPasString(ref byte[] pc, string str, ref int pointer)
        {
            Byte l = 0;
            l = (Byte)str.Length;
            // Writes a one-byte length prefix, then the characters. pointer then moves past both,
            // so successive calls pack strings back to back.
            pc[pointer] = l;
            Array.Copy(Encoding.ASCII.GetBytes(str), 0, pc, pointer + 1, l);
            pointer = pointer + 1 + l;
        }
    }
}
