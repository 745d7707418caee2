/*
 * Reads and writes DXF group-code/value pairs over a DBufferedFile, in either text or binary form.
 * In text form each code and each value is one line. In binary form codes are 2-byte ints and
 * values are raw ints, doubles or NUL-terminated strings. OpenRead detects the binary header and
 * sets bBinary, OpenWriteB writes that header, and every Read and Write method then branches on
 * bBinary. ReadVariantGroup and WriteGroup map a group code to its value type so entity
 * ProcessData and DXFWrite methods can work group by group, and ReadCode remembers where each code
 * started so Backup can rewind one group.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary> DXF file management for DXF text and binary files. </summary>
    public class DDXFFile : IDisposable
    {
		/// <summary>
		/// Set by OpenRead when the binary header is found and by OpenWriteB; selects the encoding
		/// for every read and write.
		/// </summary>
		internal bool bBinary;
		internal bool bOpen;
		internal bool bWrite;
		/// <summary>
		/// File position before the last group code read by ReadCode; Backup seeks back to it.
		/// </summary>
		internal int lPrevPos;
        internal DBufferedFile hF;
		public DDXFFile()
		{
            this.hF = new DBufferedFile(SynchroDesktopSession.ProjectModel);
            this.bBinary = false;
	        this.bWrite = false;
	        this.bOpen = false;
        }
		// Dispose


        #region IDisposable Support
        private bool disposedValue;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing closes the file if it is open and then disposes the buffered file; later calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    Close();
                    this.hF.Dispose();
                }

                this.disposedValue = true;
            }
        }
        #endregion

        // Open

        public int OpenWrite(string szFile)
        {
            if (hF.OpenWrite(szFile) == -1) return (-1);
            // Text mode: bBinary is cleared so writes produce one line per code and per value.
            bWrite = true; bBinary = false; bOpen = true; return (0);
        }
        public int OpenRead(string szFile)
        {
            string szBuffer = string.Empty;
            if (hF.OpenRead(szFile) == -1) return (-1);
            // The first line decides the format: after the binary sentinel line two more bytes are
            // read to reach the first group code, matching the 22-byte header OpenWriteB writes.
            hF.ReadLine(ref szBuffer);
            if (szBuffer == "AutoCAD Binary DXF")
            {
                byte[] b = null;
                hF.Read(ref b, 2);
                szBuffer = Encoding.ASCII.GetString(b);
                bBinary = true;
            }
            else hF.Seek(0);
            bOpen = true;
            return (0);
        }
        public int OpenWriteB(string szFile)
        {
            byte[] szBuffer = new byte[261];
            // Exactly 22 bytes of the buffer are written: the sentinel text, a line break and two
            // marker bytes.
            Encoding.ASCII.GetBytes("AutoCAD Binary DXF\r\n\u001a\0").CopyTo(szBuffer, 0);
            if (hF.OpenWrite(szFile) == -1) return (-1);
            hF.Write(szBuffer, 22);
            bBinary = true; bWrite = true; bOpen = true; return (0);
        }
        // Read
        public int ReadCode()
        {
            string szBuffer = string.Empty;
            if (bBinary)
            {
                // The start position is saved before reading so Backup can return to this code;
                // binary codes are two bytes, text codes a whole line.
                lPrevPos = hF.Tell();
                byte[] b = null;
                hF.Read(ref b, 2);
                return BitConverter.ToInt16(b, 0);
            }
            else
            {
                lPrevPos = hF.Tell();
                hF.ReadLine(ref szBuffer);
                return (linecalc6Unit.dVal(szBuffer));
            }
        }
        public void ReadInt(DVariant varn)
        {
            if (bBinary)
            {
                int value = 0;
                IntPtr hr = (IntPtr)hF.ReadSmallInt(ref value);
                // On a failed or short read varn is left unchanged; binary values go in as ints,
                // while text values stay as the read line through SetString.
                if (hr == External.HFILE_ERROR || (uint)(int)hr < 2) return;
                varn.SetInt(value);
            }
            else
            {
                hF.ReadLine(ref varn.szBuffer);
                varn.SetString();
            }
        }
        public void ReadLong(DVariant varn)
        {
            if (bBinary)
            {
                byte[] b = null;
                IntPtr hr = (IntPtr)hF.Read(ref b, 4);
                int value = BitConverter.ToInt32(b, 0);
                // Fewer than four bytes read leaves varn with its old value.
                if (hr == External.HFILE_ERROR || (uint)(int)hr < 4) return;
                varn.SetInt(value);
            }
            else
            {
                hF.ReadLine(ref varn.szBuffer);
                varn.SetString();
            }
        }
        public void ReadFloat(DVariant varn)
        {
            if (bBinary)
            {
                byte[] b = null;
                IntPtr hr = (IntPtr)hF.Read(ref b, Marshal.SizeOf(typeof(Double)));
                double value = BitConverter.ToDouble(b, 0);
                // A short read of the 8-byte double also leaves varn unchanged.
                if (hr == External.HFILE_ERROR || (uint)(int)hr < Marshal.SizeOf(typeof(Double))) return;
                varn.SetDouble(value);
            }
            else
            {
                hF.ReadLine(ref varn.szBuffer);
                varn.SetString();
            }
        }
        public void ReadString(DVariant varn)
        {
            string str = string.Empty;
            if (bBinary)
            {
                // Binary strings are NUL-terminated, so up to 255 bytes are read ahead, cut at the
                // first NUL and the file repositioned just past it; e.g. LINE followed by a NUL
                // moves the position 5 bytes from where it started.
                int nOldPos = hF.Tell();
                byte[] b = null;
                int lRd = hF.Read(ref b, 255);
                // Nothing read leaves varn unchanged.
                if (lRd == -1 || lRd < 1) return;
                str = Encoding.ASCII.GetString(b, 0, Math.Min(lRd, b.Length));
                int nEnd = str.IndexOf('\0');
                if (nEnd >= 0) str = str.Substring(0, nEnd);
                nOldPos += str.Length + 1;
                hF.Seek(nOldPos);
                varn.szBuffer = str;
                varn.SetString();
            }
            else
            {
                hF.ReadLine(ref varn.szBuffer);
                varn.SetString();
            }
        }
        public void ReadBinary(DVariant varn)
        {
            if (bBinary)
            {
                byte[] b = null;
                IntPtr hr = (IntPtr)hF.Read(ref b, 1);
                // Binary chunks carry a one-byte length before their data; only that many
                // characters of the following string are kept, and varn is untouched if fewer
                // arrive.
                byte btLen = b[0];
                string str = string.Empty;
                if (hr == External.HFILE_ERROR || (uint)(int)hr < 1) return;
                hr = (IntPtr)hF.ReadString(ref str);
                if (hr == External.HFILE_ERROR || (uint)(int)hr < btLen) return;
                varn.szBuffer = Convert.ToString(str).Substring(0, btLen);
                varn.SetString();
            }
            else
            {
                // In text mode a binary chunk is read as an ordinary line.
                ReadString(varn);
                varn.SetString();
            }
        }
        public int ReadVariantGroup(DVariant varn)
        {
            // Reads one group code and then its value with the reader its code range calls for,
            // e.g. 10 reads a double, 70 a 2-byte int, 90 a 4-byte int and 8 a string. Code 1004
            // is tested before the 1000–1005 string range so it is read as a binary chunk, and any
            // unlisted code falls back to a string. Returns the code, or -1 when it is negative.
            int nGroup = ReadCode();
            if (nGroup < 0) return (-1);
            if (nGroup < 10) ReadString(varn);
            else if (nGroup < 59) ReadFloat(varn);
            else if (nGroup <= 79) ReadInt(varn);
            else if (nGroup <= 99) ReadLong(varn);
            else if (nGroup >= 100 && nGroup <= 109) ReadString(varn);
            else if (nGroup >= 140 && nGroup <= 147) ReadFloat(varn);
            else if (nGroup >= 170 && nGroup <= 179) ReadInt(varn);
            else if (nGroup >= 210 && nGroup <= 239) ReadFloat(varn);
            else if (nGroup == 999) ReadString(varn);
            else if (nGroup == 1004) ReadBinary(varn);
            else if (nGroup >= 1000 && nGroup <= 1005) ReadString(varn);
            else if (nGroup >= 1010 && nGroup <= 1049) ReadFloat(varn);
            else if (nGroup == 1070) ReadInt(varn);
            else if (nGroup == 1071) ReadLong(varn);
            else ReadString(varn);
            return (nGroup);
        }
        public void Backup()
        {
            // Only meaningful after ReadCode; DBlock uses it so the entity reader sees again the
            // zero group that started the block.
            hF.Seek(lPrevPos);
        }
        // Write
        public int WriteCode(int nCode)
        {
            string szBuffer;

            if (bBinary)
            {
                // Binary codes are 2-byte ints; a short write returns -1, while text writes always
                // report 0.
                IntPtr ret = (IntPtr)hF.WriteSmallInt(nCode);
                if (ret == External.HFILE_ERROR || (uint)(int)ret < 2) return (-1);
            }
            else
            {
                szBuffer = linecalc6Unit.dStr(nCode);
                hF.WriteLine(Encoding.ASCII.GetBytes(szBuffer), szBuffer.Length);
            }
            return (0);
        }
        public int WriteInt(int nInt)
        {
            if (bBinary)
            {
                // In binary the value is cast to a 16-bit short, so only values from -32768 to
                // 32767 keep their meaning; WriteLong writes full 4-byte ints.
                IntPtr ret = (IntPtr)hF.Write(BitConverter.GetBytes((short)nInt), 2);
                if (ret == External.HFILE_ERROR || (uint)(int)ret < 2) return (-1);
            }
            else
            {
                string szBuffer = linecalc6Unit.dStr(nInt);
                hF.WriteLine(Encoding.ASCII.GetBytes(szBuffer), szBuffer.Length);
            }
            return (0);
        }
        public int WriteFloat(double dFloat)
        {
            string szBuffer;
            if (bBinary)
            {
                IntPtr ret = (IntPtr)hF.Write(BitConverter.GetBytes(dFloat), 8);
        		if (ret == External.HFILE_ERROR || (uint)(int)ret < 8) return (-1);
		        return (0);
            }
            // Invariant culture keeps the decimal separator a period whatever the machine locale,
            // so 2.5 is never written as 2,5.
            szBuffer = string.Format(CultureInfo.InvariantCulture, "{0}", dFloat);
            hF.WriteLine(Encoding.ASCII.GetBytes(szBuffer), szBuffer.Length);
            return (0);
        }
        public int WriteString(string szStr)
        {
            if (bBinary)
            {
                // Binary strings get a NUL terminator, which ReadString relies on to find their
                // end.
                int ret = hF.Write(Encoding.ASCII.GetBytes(szStr + "\0"), szStr.Length + 1);
                if (ret == -1 || ret < szStr.Length + 1) return (-1);
		        return (0);
            }
            hF.WriteLine(Encoding.ASCII.GetBytes(szStr), szStr.Length);
            return (0);
        }
        public int WriteBinary(string szStr, int nLen)
        {
            int lRet = 0;
            string szBuffer = string.Empty;
            byte cLen;
            if (bBinary)
            {
                // Convert.ToByte throws for lengths outside 0–255, since the length is stored in
                // one byte ahead of the data; binary mode returns the byte count, text mode the 0
                // or -1 from WriteString.
                cLen = System.Convert.ToByte(nLen);
                IntPtr ret = (IntPtr)hF.Write(new byte[] { cLen }, 1);
                if (ret == External.HFILE_ERROR || (uint)(int)ret < 1) return (-1);
                ret = (IntPtr)hF.Write(Encoding.ASCII.GetBytes(szStr), (int)cLen);
        		if (ret == External.HFILE_ERROR || (uint)(int)ret < cLen) return (-1);
		        lRet = (int)cLen;
            }
            else lRet = WriteString(szStr);
            return (lRet);
        }
        public int WriteLong(int nInt)
        {
            if (bBinary)
            {
                IntPtr ret = (IntPtr)hF.Write(BitConverter.GetBytes(nInt), 4);
		        if (ret == External.HFILE_ERROR || (uint)(int)ret < 4) return (-1);
            }
            else
            {
                string szBuffer = linecalc6Unit.dStr(nInt);
                hF.WriteLine(Encoding.ASCII.GetBytes(szBuffer), szBuffer.Length);
            }
            return (0);
        }
        public int WriteGroup(int nGroup, DVariant varn)
        {
            // Writes the code and then the value in the form its range calls for, using the same
            // ranges as ReadVariantGroup for most codes. Code 999 is skipped entirely and returns
            // 0; otherwise the code is returned, or -1 when it is negative.
            if (nGroup == 999)
            {
                return (0);
            }
            WriteCode(nGroup);
            if (nGroup < 0) return (-1);
            if (nGroup < 10) WriteString(varn.szBuffer);
            else if (nGroup < 59) WriteFloat(varn.GetDouble());
            else if (nGroup <= 79) WriteInt(varn.GetInt());
            else if (nGroup <= 99) WriteLong(varn.GetInt());
            else if (nGroup >= 100 && nGroup <= 109) WriteString(varn.szBuffer);
            else if (nGroup >= 140 && nGroup <= 147) WriteFloat(varn.GetDouble());
            else if (nGroup >= 170 && nGroup <= 179) WriteInt(varn.GetInt());
            else if (nGroup >= 210 && nGroup <= 230) WriteFloat(varn.GetDouble());
            else if (nGroup == 1004) WriteBinary(varn.szBuffer, varn.szBuffer.Length);
            else if (nGroup >= 1000 && nGroup <= 1005) WriteString(varn.szBuffer);
            else if (nGroup >= 1010 && nGroup <= 1049) WriteFloat(varn.GetDouble());
            else if (nGroup == 1070) WriteInt(varn.GetInt());
            else if (nGroup == 1071) WriteLong(varn.GetInt());
            return (nGroup);
        }
        public bool IsEOF() { return hF.IsEOF(); }
        public bool IsBinary() { return bBinary; }
        // Close
        public bool Close()
        {
            // Only an open file is disposed, so Close can be called more than once; Dispose calls
            // it before disposing hF itself.
            if (bOpen)
            {
                this.hF.Dispose();
                this.bOpen = false;
            }
            return (true);
        }

    }
}
