/*
 * Reads and writes a file through one 64000-byte in-memory buffer, so that callers can read raw
 * bytes, length-prefixed ASCII strings, 16-bit integers and CR/LF-terminated lines. OpenRead or
 * OpenWrite must be called first. They set the mode that Close later checks, and Close or Dispose
 * must run after writing, or bytes still in the buffer never reach the disk. Reading refills the
 * buffer through ReadChunk, and writing flushes it through WriteChunk. Both track the file offset
 * of the buffer's first byte so that Tell and Seek can convert between file positions and buffer
 * positions.
 */
#region Imports

using DXFUnit;
using SynchroStudioCore.Models;
using System;
using System.IO;
using System.Text;

#endregion Imports

namespace SynchroStudioCore.Common.SupportClasses
{
    public class DBufferedFile : IDisposable
    {
        #region Declarations

        /// <summary>
        /// Set by Read and ReadLine once a request can't be met in full from the buffer, even after
        /// a refill; nothing clears it except the Open methods.
        /// </summary>
        internal bool bEOF;
        internal bool bWrite;
        internal FileStream hF;
        /// <summary>
        /// File offset of pBuffer[0]; Tell and Seek use it to convert between file and buffer
        /// positions.
        /// </summary>
        internal int lBufStart;
        /// <summary>
        /// Count of valid bytes in pBuffer while reading; writing doesn't use it.
        /// </summary>
        internal int nBufRead;
        internal int nBufSize;
        /// <summary>
        /// Cursor into pBuffer: the next byte to read, or in write mode the count of bytes waiting
        /// to be flushed.
        /// </summary>
        internal int nCurPt;
        internal byte[] pBuffer;
        private SynchroProjectModel _synchroProjectModel;

        #endregion Declarations

        #region Constructors

        public DBufferedFile(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;

            hF = null;
            bWrite = false;
            pBuffer = new byte[64000];
            nBufSize = 64000;
            nBufRead = 0;
            nCurPt = 0;
            lBufStart = 0;
            bEOF = false;
        }

        #endregion Constructors

        #region IDisposable implementation

        private bool disposedValue = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposedValue flag makes repeated Dispose calls do nothing. Close flushes any
        /// pending write data before the stream is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.Close();   // Close the filestream.
                    if (pBuffer != null) pBuffer = null;    // This frees the memory drawn for the buffer.
                }

                this.disposedValue = true;
            }
        }
        #endregion IDisposable implementation


        #region Public Methods

        /// <summary>
        /// FileMode.Create truncates an existing file. Only IOException is turned into -1; other
        /// exception types propagate to the caller.
        /// </summary>
        public int OpenWrite(string szFile)
        {
            try
            {
                hF = new FileStream(szFile, FileMode.Create);
            }
            catch (IOException)
            {
                return -1;
            }
            bWrite = true; nBufRead = 0; nCurPt = 0; lBufStart = 0; bEOF = false; return 0;
        }

        /// <summary>
        /// FileShare.Read lets other readers open the file at the same time. The old buffer
        /// contents are ignored because nBufRead is reset to 0.
        /// </summary>
        public int OpenRead(string szFile)
        {
            try
            {
                hF = new FileStream(szFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return -1;
            }

            bEOF = false; bWrite = false; nBufRead = 0; nCurPt = 0; lBufStart = 0; return 0;
        }

        /// <summary>
        /// pBufferOut is replaced by a new array of the returned length. A request equal to or
        /// larger than what is left still sets bEOF, even when the bytes are returned. Example:
        /// with 5 bytes left after a refill, a request for 8 returns 5 and sets bEOF.
        /// </summary>
        public int Read(ref byte[] pBufferOut, int nBytes)
        {
            if (nBytes >= nBufRead - nCurPt)
            {
                ReadChunk();
            }

            if (nBytes >= nBufRead - nCurPt)
            {
                bEOF = true;
                if (nBufRead - nCurPt == 0)
                {
                    return 0;
                }
                else
                {
                    bEOF = true;
                    nBytes = nBufRead - nCurPt;
                }
            }

            pBufferOut = new byte[nBytes];
            Array.Copy(pBuffer, nCurPt, pBufferOut, 0, nBytes);
            nCurPt = nCurPt + nBytes;
            return nBytes;
        }

        /// <summary>
        /// When the bytes don't fit in the free space, the pending bytes are flushed first, so the
        /// copy starts at offset 0.
        /// </summary>
        public int Write(byte[] pBufferIn, int nBytes)
        {
            if (nBytes > nBufSize - nCurPt)
            {
                WriteChunk();
            }

            Array.Copy(pBufferIn, 0, pBuffer, nCurPt, nBytes);

            nCurPt = nCurPt + nBytes;
            return nBytes;
        }

        /// <summary>
        /// MarshalHelper.StructToBytes supplies the raw bytes, which are buffered like any other
        /// Write.
        /// </summary>
        public int WriteStruct<T>(T strct) where T : struct
        {
            int nBytes = 0;
            var buffer = MarshalHelper.StructToBytes(strct);

            Write(buffer, buffer.Length);
            return nBytes;
        }

        /// <summary>
        /// Writes a 2-byte length prefix through WriteSmallInt, then the ASCII bytes. The returned
        /// count excludes the prefix.
        /// </summary>
        public int WriteStr(string str)
        {
            var nBytes = 0;

            WriteSmallInt(str.Length);

            if (str.Length > 0)
            {
                nBytes = Write(System.Text.Encoding.ASCII.GetBytes(str), str.Length);
            }
            else
            {
                nBytes = 0;
            }

            return nBytes;
        }

        /// <summary>
        /// The prefix and the count of bytes written come from nLen rather than from str.Length.
        /// </summary>
        public int WriteString(string str, int nLen)
        {
            var nBytes = 0;

            WriteSmallInt(nLen);

            if (nLen > 0)
            {
                nBytes = Write(System.Text.Encoding.ASCII.GetBytes(str), nLen);
            }
            else
            {
                nBytes = 0;
            }

            return nBytes;
        }

        /// <summary>
        /// Pairs with WriteStr and WriteString. The 2-byte prefix is decoded with the same
        /// BitConverter byte order as WriteSmallInt. When the length is 0 or negative, str is left
        /// unchanged.
        /// </summary>
        public int ReadString(ref string str)
        {
            var pBuf = new byte[2];

            Read(ref pBuf, 2);
            var nLen = BitConverter.ToInt16(pBuf, 0);

            if (nLen > 0)
            {
                Read(ref pBuf, nLen);
                str = System.Text.Encoding.ASCII.GetString(pBuf);
            }
            return nLen;
        }

        public int ReadDString(ref DString str)
        {
            short nLen = 0;
            byte[] pBuf = null;

            Read(ref pBuf, 2);
            nLen = BitConverter.ToInt16(pBuf, 0);

            if (nLen > 0)
            {
                str.SetLength(nLen);
                Read(ref pBuf, nLen);
                str.pData = System.Text.Encoding.ASCII.GetString(pBuf);
            }
            else
            {
                str.SetStr(string.Empty);
            }
            return nLen;
        }

        /// <summary>
        /// Returns the count of bytes read, not the value. The 16-bit value is sign-extended into
        /// Int.
        /// </summary>
        public int ReadSmallInt(ref int Int)
        {
            byte[] pBuf = null;
            int Bytes = 0;

            Bytes = Read(ref pBuf, 2);
            Int = BitConverter.ToInt16(pBuf, 0);
            return Bytes;
        }

        public int WriteSmallInt(int Int)
        {
            short tInt = 0;

            // Clamping keeps the value inside short range, so 40000 is stored as 32000.
            if (Int > 32000) Int = 32000;
            if (Int < -32000) Int = -32000;

            tInt = (short)Int;

            return Write(BitConverter.GetBytes(tInt), 2);
        }

        /// <summary>
        /// Returns the line length without its terminator. Lines are searched for at most half the
        /// buffer (32000 bytes) ahead, so a refill is done first when fewer than 32002 unread bytes
        /// remain.
        /// </summary>
        public int ReadLine(ref string str)
        {
            int? nEOL = null;
            int nMaxReadAhead = 0;

            nMaxReadAhead = nBufSize / 2;

            if (nMaxReadAhead + 2 > nBufRead - nCurPt)
            {
                ReadChunk();
            }

            nEOL = DXFUnitUnit.FindEndLine(pBuffer, nCurPt, nMaxReadAhead - 1);
            // The result is used as an absolute index into pBuffer, so it must lie before nBufRead
            // to point at real data.
            if (nEOL.HasValue && nEOL < nBufRead)
            {
                nMaxReadAhead = nEOL.Value - nCurPt;
                str = System.Text.Encoding.ASCII.GetString(pBuffer, nCurPt, nMaxReadAhead);
                nCurPt = nEOL.Value + 1;
                // For "AB\r\nC" with nCurPt 0 and nEOL 2, str becomes "AB". nCurPt moves to 3, and
                // because the LF follows the CR it moves to 4.
                if (pBuffer[nEOL.Value] == (byte)13 && pBuffer[nEOL.Value + 1] == 10)
                    nCurPt++;
            }
            else
            {
                // With no terminator found, the rest of the buffer, or at most half the buffer, is
                // returned as the final line and bEOF is set.
                if (nBufRead - nCurPt < nMaxReadAhead - 1)
                    nMaxReadAhead = nBufRead - nCurPt;
                str = System.Text.Encoding.ASCII.GetString(pBuffer, nCurPt, nMaxReadAhead);
                nCurPt = nCurPt + nMaxReadAhead;
                bEOF = true;
            }
            return nMaxReadAhead;
        }

        /// <summary>
        /// The return value counts only the data bytes, not the appended CR/LF.
        /// </summary>
        public int WriteLine(byte[] pBufferIn, int nBytes)
        {
            Write(pBufferIn, nBytes);
            Write(new[] { (byte)13, (byte)10 }, 2);

            return nBytes;
        }

        /// <summary>
        /// Unlike WriteLine, the returned count includes the 2 terminator bytes.
        /// </summary>
        public int WriteLineStr(string str)
        {
            Write(System.Text.Encoding.ASCII.GetBytes(str), str.Length);
            Write(new[] { (byte)13, (byte)10 }, 2);

            return str.Length + 2;
        }

        /// <summary>
        /// lBufStart advances by the bytes flushed, so Tell still reports the true file position
        /// after the buffer resets.
        /// </summary>
        public bool WriteChunk()
        {
            hF.Write(pBuffer, 0, nCurPt);
            lBufStart = lBufStart + nCurPt;
            nCurPt = 0;

            return true;
        }

        /// <summary>
        /// Before topping up, consumed bytes are shifted out, but up to 1000 already-read bytes are
        /// kept so Seek can step back cheaply. Example: nCurPt 63990 and nBufRead 64000 shift by
        /// 62990, leaving nCurPt 1000, nBufRead 1010 and room to read 62990 more bytes.
        /// </summary>
        public bool ReadChunk()
        {
            var pToBuf = new byte[0];
            var nMoveUp = 0;

            if (nBufRead > 0)
            {
                nMoveUp = nCurPt - 1000;
                if (nMoveUp < 0)
                {
                    nMoveUp = nCurPt;
                }

                if (nMoveUp > 0)
                {
                    Array.Copy(pBuffer, nMoveUp, pBuffer, 0, nBufRead - nMoveUp);
                    nBufRead -= nMoveUp;
                    nCurPt -= nMoveUp;
                    lBufStart += nMoveUp;
                }
            }

            pToBuf = new byte[nBufSize - nBufRead];
            var tmpSp = nBufRead;
            nBufRead += hF.Read(pToBuf, 0, nBufSize - nBufRead);
            // The whole temporary array is copied even when the stream returned fewer bytes. Only
            // nBufRead marks how many of them are valid.
            Array.Copy(pToBuf, 0, pBuffer, tmpSp, pToBuf.Length);

            return true;
        }

        public int Tell()
        {
            return lBufStart + nCurPt;
        }

        /// <summary>
        /// A target inside the loaded data is reached by moving the cursor alone, with a 500-byte
        /// margin before the end. Example: with lBufStart 1000 and nBufRead 64000, positions 1000
        /// to 64500 stay in the buffer; any other position repositions the stream and refills from
        /// there.
        /// </summary>
        public void Seek(int lPos)
        {
            if (lPos >= lBufStart && lPos <= (lBufStart + nBufRead) - 500)
            {
                nCurPt = lPos - lBufStart;
            }
            else
            {
                lBufStart = lPos;
                nCurPt = 0;
                nBufRead = 0;
                hF.Seek(lPos, SeekOrigin.Begin);
                ReadChunk();
            }
        }

        public bool IsEOF()
        {
            return bEOF;
        }

        /// <summary>
        /// The flush happens only in write mode, and only while the stream is still open, so a
        /// second Close writes nothing.
        /// </summary>
        public bool Close()
        {
            if (bWrite && hF != null)
            {
                WriteChunk();
            }
            if (hF != null)
            {
                hF.Close();
                hF = null;
            }

            return true;
        }

        /// <summary>
        /// Empty names and "noname.sav" write nothing. Otherwise a fixed list of section headers is
        /// written, each with a "0" line, followed by an "EOF" line. Any exception is reported as
        /// critical through CommonExceptions instead of being thrown.
        /// </summary>
        public void WriteLegacyRecords(string Filename, string OrigName)
        {
            var szExtnShort = string.Empty;
            var szExtnLong = string.Empty;

            if (Filename == string.Empty || Filename == "noname.sav")
                return;

            szExtnShort = Path.GetExtension(Filename);

            try      // Catch Exceptions
            {
                if (szExtnShort == ".sav")
                {
                    szExtnLong = ".syn";
                    Filename = Path.ChangeExtension(Filename, szExtnLong);
                }

                if (OrigName == string.Empty)
                {
                    OrigName = Filename;
                }
                this.WriteLineStr("[Network]");
                this.WriteLineStr("0");
                this.WriteLineStr("[NetworkProperty]");
                this.WriteLineStr("0");
                this.WriteLineStr("[Alternative]");
                this.WriteLineStr("0");
                this.WriteLineStr("[Point]");
                this.WriteLineStr("0");
                this.WriteLineStr("[Intersection]");
                this.WriteLineStr("0");
                this.WriteLineStr("[IntersectionProperty]");
                this.WriteLineStr("0");
                this.WriteLineStr("[Node]");
                this.WriteLineStr("0");
                this.WriteLineStr("[NodeProperty]");
                this.WriteLineStr("0");
                this.WriteLineStr("[Crosswalk]");
                this.WriteLineStr("0");
                this.WriteLineStr("[CrosswalkProperty]");
                this.WriteLineStr("0");
                this.WriteLineStr("[Approach]");
                this.WriteLineStr("0");
                this.WriteLineStr("[ApproachProperty]");
                this.WriteLineStr("0");
                this.WriteLineStr("EOF");
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, e.Message, "DBufferedFile.WriteLegacyRecords", TExceptionLevel.elCritical, "Main");
            }
        }

        #endregion Public Methods
    }
}
