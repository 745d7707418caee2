/*
 * Turns the scene writer's header, data and string output into records appended to a
 * THistoryManager. Each override converts its input to bytes and passes them to AddRecord0 with an
 * explicit length. Records therefore land in the same order in which the base writer calls these
 * methods.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;

public class DImageHistory : SimSceneFile , IDisposable
{
	internal THistoryManager hist = new THistoryManager();
    public DImageHistory() : base()
	{
	}

	//--------- overrides -------
	// All we do here is append the data to the history item list
	protected override void WriteHeader(char c, int sze)
	{
		// Both values are narrowed to short, so a size above 32767 wraps; for example, 40000 is
		// stored as -25536.
		id.objectType = (short)c;
		id.size       = (short)sze;
        byte[] b = MarshalHelper.StructToBytes<TImageData>(id);
		hist.AddRecord0(b, Marshal.SizeOf(typeof(TImageData)));
	}
	protected override void WriteData(byte[] buffer, int sze)
	{
		hist.AddRecord0(buffer, sze);
	}
	/// <summary>
	/// Uses the given history manager in place of the one made by the field initializer, and starts
	/// nLays and nStyles at zero.
	/// </summary>
	public DImageHistory(THistoryManager a_hist)
	{
		hist = a_hist;
		nLays = 0;
		nStyles = 0;
	}
	protected override void WriteString(String str)
	{
		// A string is stored as a two-byte length followed by one ASCII byte per character; an
		// empty string writes only the length.
		short sw = (short)str.Length;
		hist.AddRecord0(BitConverter.GetBytes(sw), 2);

		if (str.Length > 0) 
		{
            byte[] b = Encoding.ASCII.GetBytes(str);
			hist.AddRecord0(b, str.Length);
		}
	}
}
