/*
 * Wraps a string with a separately stored short length. SetStr and SetLength keep the two in step,
 * turning null or empty input into length 0 with null data, and Data returns an empty string
 * whenever the length is 0, so callers never see that null.
 */
using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class DString
    {
        internal short nLen = 0;
        internal string pData = string.Empty;

        public DString(String str)
        {
            SetStr(str);
        }

        public String Data()
        {
            String dData = string.Empty;
            if (nLen == 0)
            {
                dData = string.Empty;
            }
            else
            {
                dData = pData;
            }
            return dData;
        }

        public short length()
        {
            return nLen;
        }

        public void SetStr(String str)
        {
            if (str == null)
            {
                pData = null;
                nLen = 0;
                return;
            }

            // The cast wraps lengths over 32767, e.g. 40000 becomes -25536.
            nLen = (short)str.Length;
            if (nLen == 0)
            {
                pData = null;
                nLen = 0;
                return;
            }

            pData = str;
        }

        public void SetLength(int a_nLen)
        {
            nLen = (short)a_nLen;
            if (nLen == 0)
            {
                pData = null;
                return;
            }

            // Replaces any text with nLen null characters; a negative length makes this throw.
            pData = new string('\0', nLen);
        }
    };
}
