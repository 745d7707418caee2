using System;

namespace SynchroStudio.Synchro;

/// <summary>
/// Base for hash engines. Subclasses set fDigestSize in bits and fDigestTitle in their
/// constructors; the defaults here give size 0 and a placeholder title.
/// </summary>
public abstract class THashAlg
{
    protected int fDigestSize;
    public abstract byte[] HashString(string theString);
    public abstract bool HashFile(string filename, ref byte[] digest);

    protected string fDigestTitle = string.Empty;
        public THashAlg()
    {

        // Although this class is abstract, since the constructor is not declared as
        // abstract, every time we construct a derived class, we first call this!
        fDigestTitle = "<<UNDEFINED>>";
        fDigestSize = 0;
    }

    /// <summary>
    /// Format the hash for display
    /// </summary>
    /// <param name="theHash"></param>
    /// <returns></returns>
    public virtual string HashToDisplay(byte[] theHash)
    {
        int i = 0;
        string s = String.Empty;
        s = string.Empty;
        // Reads DigestSize()/8 bytes, so theHash must be at least that long. A 128-bit digest
        // gives 16 bytes and 32 hex characters; size 0 gives an empty string.
        for (i = 0; i <= (int)DigestSize() / 8 - 1; i++)
            s += String.Format("{0:X2}", theHash[i]);
        return s;
    }

    /// <summary>
    /// Format the hash as a data string
    /// </summary>
    /// <param name="theHash"></param>
    /// <returns></returns>
    public virtual string HashToDataString(byte[] theHash)
    {
        int i = 0;
        string s = String.Empty;
        s = string.Empty;
        for (i = 0; i <= (int)DigestSize() / 8 - 1; i++)
            s += Convert.ToChar(theHash[i]).ToString();
        return s;
    }
    /// <summary>
    /// Clears out the hash to all zeroes
    /// </summary>
    /// <param name="theHash"></param>

    public void ClearHash(ref byte[] theHash)
    {
        int i = 0;
        for (i = 0; i <= theHash.Length - 1; i++)
            theHash[i] = 0;

    }
    /// <summary>
    /// Returns the name of the checksum engine as a string
    /// </summary>
    public virtual string Title()
    {
        return fDigestTitle;
    }

    /// <summary>
    /// Returns the number of bits in the checksum (for example, if this is a 128 bit check sum, returns 128)
    /// </summary>
    public virtual int DigestSize()
    {
        return fDigestSize;
    }
}
