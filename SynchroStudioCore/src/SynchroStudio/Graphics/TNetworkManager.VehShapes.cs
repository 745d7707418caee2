using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SynchroStudio.Graphics
{
    // The network manager's line reader of the vehicle shape files (TVehicleShape.ReadFromFile).
    public partial class TNetworkManager
    {
        // Reads the next text line of strm into str: its words (separated by blanks, tabs or commas) from str[0] on, the
        // other entries empty. At the end of the stream every entry is empty.
        public static void parseLine(ref string[] str, Stream strm)
        {
            var line = new StringBuilder();
            int b;
            // Each byte becomes one char, so a multi-byte character turns into several chars. '\r'
            // is dropped so CRLF and LF files read alike, and the stream is left just past the
            // '\n'.
            while ((b = strm.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            var words = new List<string>();
            foreach (string word in line.ToString().Split(new[] { ' ', '\t', ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                words.Add(word);
            // The length of str decides how many words are kept; words beyond it are dropped.
            for (int i = 0; i < str.Length; i++)
                str[i] = i < words.Count ? words[i] : string.Empty;
        }
    }
}
