using SynchroStudioCore.Synchro.Structs;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using LogManager = log4net.LogManager;
using log4net;

namespace SynchroStudio.Synchro;

/// <summary>
/// MD5 over strings and files through THashAlgMD5Engine. The digest is 128 bits, which is 16 bytes.
/// </summary>
public class THashAlgMD5 : THashAlg
{
    internal THashAlgMD5Engine md5Engine;
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    public THashAlgMD5()
    {
        md5Engine = new THashAlgMD5Engine();
        fDigestSize = 128;
        fDigestTitle = "MD5";
    }

    /// <summary>
    /// Calculates the hash of the given string
    /// </summary>
    /// <param name="theString"></param>
    /// <returns></returns>
    public override byte[] HashString(string theString)
    {
        MD5_CTX ctx;
        ctx = default;
        // The returned array is 64 bytes long; callers read only the first DigestSize()/8 = 16
        // bytes.
        byte[] inithash = new byte[64];
        long hashsize = 0;
        byte[] hashstring = new byte[0];
        long j = 0;

        // need to do this to avoid index range errors
        hashsize = (uint)theString.Length;
        Array.Resize(ref hashstring, (int)hashsize);

        // convert the system string into a byte array so we can calculate the hash
        for (j = 1; j <= (long)hashsize; j++)
            hashstring[(int)j - 1] = unchecked((byte)theString[(int)j - 1]);

        md5Engine.MD5Init(ref ctx);
        md5Engine.MD5Update(ref ctx, hashstring, (uint)hashsize);
        md5Engine.MD5Final(ref inithash, ref ctx);

        return inithash;
    }

    /// <summary>
    /// Calculates the hash of the given file stream
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="digest"></param>
    /// <returns></returns>
    public override bool HashFile(string filename, ref byte[] digest)
    {
        var result = false;
        MD5_CTX ctx;
        ctx = default;
        int bytesRead = 0;
        byte[] dataBuffer = new byte[1024];

        result = false;

        try
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    md5Engine.MD5Init(ref ctx);

                    // read the data from the file and update the checksum engine
                    bytesRead = fs.Read(dataBuffer, 0, (dataBuffer.Length - 5) * Marshal.SizeOf(dataBuffer.GetType().GetElementType()));
                    while (bytesRead > 0)
                    {
                        md5Engine.MD5Update(ref ctx, dataBuffer, (uint)bytesRead);
                        bytesRead = fs.Read(dataBuffer, 0, (dataBuffer.Length - 5) * Marshal.SizeOf(dataBuffer.GetType().GetElementType()));
                    }
                    md5Engine.MD5Final(ref digest, ref ctx);
                    // This returns true only when every read and MD5Final complete. Open or engine
                    // errors are logged, not thrown, and the caller sees false.
                    result = true;
                }
                catch (Exception e)
                {
                    _log.Error("checksum engine exception: " + e.Message);
                }
            }
        } // end of using statement)
        catch (Exception e)
        {
            _log.Error("Using statement failed on FileStream for: " + filename + " Exception " + e.Message);
        }

        return result;
    }

    /// <summary>
    /// Returns true if the target file has the same hash as the stored signature
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool Compare(string target)
    {
        byte[] inHash = new byte[64];
        byte ch = 0;
        int i = 0;
        bool result = true;
        // The result of HashFile is not checked; the loop compares whatever inHash holds.
        HashFile(target, ref inHash);
        //compare hash
        for (i = 0; i <= 15 && result != false; i++)
        {
            byte c = SynHashAlgMD5UnitUnit.sig__[i];
            ch = inHash[i];
            if (c != ch)
                result = false;
        } // end for i

        return result;
    }
}
