/*
 * Keeps an ordered list of strings, each paired with an optional object in a Note, and converts it
 * to and from line text, comma text, custom delimited text, files and memory streams. Entries live
 * in a private list rather than the inherited List<Note> storage; Count, the indexer, Add, Insert,
 * Remove, RemoveAt and GetEnumerator declared here hide the inherited ones and act on that private
 * list, and Clear empties both. Changing Delimiter, QuoteChar, StrictDelimiter or
 * NameValueSeparator serialises the list with updateDelimitedText and immediately re-parses it
 * through the DelimitedText setter, so entries come back with null objects. Sorted and Duplicates
 * take effect when set and again in Add(string, object), LoadFromFile and LoadFromStream; the
 * other inserting members leave order and duplicates alone. Values, Names and ValueFromIndex split
 * each entry at its first NameValueSeparator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class TStrings : List<Note>
    {
        //handles some aspects of csv, comma text, delimited text, etc formats.
        List<Note> stringlist;
        /// <summary>
        /// Scratch field that the CommaText getter rebuilds on every read and the setter overwrites
        /// with the raw input.
        /// </summary>
        private string commatext;
        private string text;
        private char delimiter;
        private char namevalueseparator;
        private char quotechar;
        private bool strictdelimiter;
        private bool sorted;
        private Note note;

        public enum Duplicate
        {
            dupAccept = 0,
            dupError = 1,
            dupIgnore = 2
        };
        /// <summary>
        /// Defaults to dupAccept (0), so no entries are filtered until Duplicates is set.
        /// </summary>
        private Duplicate duplicates;

        /// <summary>
        /// Set by SaveToStream and read by LoadFromStream. LoadFromStream splits on this marker and
        /// reads in chunks of Bufferlength bytes, so both must hold the values from the matching
        /// save, or be assigned by hand, before loading.
        /// </summary>
        private string streamdelimiter;
        private int bufferlength;

        List<KeyValuePair<string, string>> values;
        List<KeyValuePair<int, string>> names;
        /// <summary>
        /// Refilled by the Objects getter on every read; the same instance is returned each time.
        /// </summary>
        List<KeyValuePair<int, object>> objects;
        private string delimitedtext;
        /// <summary>
        /// Mirrors the private list's length: Add(Note), Clear and RemoveAt adjust it, and Count
        /// recomputes it from the list on every read.
        /// </summary>
        int _count;

        /// <summary>
        /// NameValueSeparator is not set here, so a plain TStrings splits names at '\0' until a
        /// caller or subclass assigns it; TStringList assigns '='.
        /// </summary>
        public TStrings()
        {
            _count = 0;
            stringlist = new List<Note>();
            // Each of these setters serialises and re-parses the list. On the still-empty list
            // this only produces and parses an empty string, even though QuoteChar is still '\0'
            // at this point.
            Delimiter = ',';
            StrictDelimiter = true;
            QuoteChar = '"';
            values = new List<KeyValuePair<string, string>>();
            names = new List<KeyValuePair<int, string>>();
            objects = new List<KeyValuePair<int, object>>();
        }

        ~TStrings()
        {

        }

        Note N
        {
            //corresponds to the element of a stringlist
            get { return note; }
            set { note = value; }
        }

        public int Bufferlength
        {
            get { return bufferlength; }
            set { bufferlength = value; }
        }

        public string Streamdelimiter
        {
            get { return streamdelimiter; }
            set { streamdelimiter = value; }
        }

        /// <summary>
        /// Each read creates a new IndexedProperty around GetValue and SetValue, so a key lookup
        /// goes to the first entry whose text before the separator equals the key.
        /// </summary>
        public IndexedProperty<string, string> Values
        {
            get { return new IndexedProperty<string, string>(GetValue, SetValue); }
        }

        /// <summary>
        /// Same pattern by position, through GetValueFromIndex and SetValueFromIndex.
        /// </summary>
        public IndexedProperty<int, string> ValueFromIndex
        {
            get { return new IndexedProperty<int, string>(GetValueFromIndex, SetValueFromIndex); }
        }

        /// <summary>
        /// Reads go through GetName, which returns the text before the first separator, or the
        /// whole entry when it has none.
        /// </summary>
        public IndexedProperty<int, string> Names
        {
            get { return new IndexedProperty<int, string>(GetName, SetName); }
        }

        public List<KeyValuePair<int, object>> Objects
        {
            //return a key value pair table
            get
            {
                // The shared objects list is cleared and refilled from the private list on each
                // read, pairing each entry's position with its obj. A reference kept from an
                // earlier read therefore changes on the next read.
                objects.Clear();
                int i = 0;
                foreach (Note note in stringlist)
                {
                    objects.Add(new KeyValuePair<int, object>(i, note.obj));
                    i++;
                }
                return objects; 
            }
            set { }

        }

        /// <summary>
        /// Gets or sets how duplicate entries are handled
        /// </summary>
        public Duplicate Duplicates
        {
            get { return duplicates; }
            set
            {
                // The new mode applies at once: dupIgnore drops existing duplicates, dupError
                // throws if any exist (after dropping them), and dupAccept changes nothing.
                duplicates = value;
                duplicate();
            }
        }
        
        public string CommaText
        {
            get {
                // Always uses ',' and '"' regardless of Delimiter and QuoteChar, and does not
                // quote an entry just because it contains spaces. Example: entries a, b,c and say
                // "hi" give a,"b,c","say ""hi""".
                commatext = string.Empty;
                foreach (Note note in stringlist)
                {
                    if (note.str.IndexOfAny(new char[] { ',', '"' }) == -1)
                    {
                        commatext = commatext + note.str + ','; //append delimiter
                    }
                    else if (note.str.IndexOf("\"") == -1)
                    {
                        //if note has no internal quotes ,add the quotechars outside and end with a delim
                        commatext = commatext + "\"" + note.str + "\"" + ',';
                    }
                    else
                    {
                        // Inner quotes are doubled so that the setter's parser can tell them from
                        // the closing quote.
                        string internal_string_replaced_quotechar = note.str.Replace("\"", "\"\"");
                        commatext = commatext + "\"" + internal_string_replaced_quotechar + "\"" + ',';
                    }

                }
                // An empty list yields "".
                if (commatext.Length == 0) return commatext;
                // Both branches remove the single trailing comma.
                if (commatext[commatext.Length - 1] == ',' && commatext[commatext.Length - 2] == '"')
                {
                    //if we end with delimiter - string is over, fix it
                    commatext = commatext.Substring(0, commatext.Length - 1);
                }
                else
                {
                    //simply remove the delimiter that is tacked onto the end
                     commatext = commatext.Substring(0, commatext.Length -1);
                }
                return commatext;

            }
            set
            {
                //acting on a trusted string value. place a reference to it into the stringlist
                stringlist.Clear();
                // Parses the input in two passes. The first pass extracts quoted sections left to
                // right: at each closing quote, the text after the first remaining quote is stored
                // under the key 2 × that quote's position, and the whole section is cut out of
                // var_copy before scanning restarts at 0. The second pass splits whatever is left
                // on ',' and '"'.
                commatext = value;
                int dq_count = 0, j = 0, i2;
                string temp_string = string.Empty;

                string var_copy = commatext;
                List<string> temp_string_list = new List<string>();
                List<int> temp_keys = new List<int>();
                Dictionary<int, string> no_spaces = new Dictionary<int, string>();

                //start pushing into the StringList
                //first remove any quote char-enclosed copied values;
                while (j < var_copy.Length)
                {
                    // Spaces are dropped only in this state; plain unquoted text keeps its spaces,
                    // so a b stays the single entry "a b".
                    if (var_copy[j] == ' ' && dq_count % 2 == 0 && dq_count != 0)
                        var_copy = var_copy.Remove(j, 1);
                    else if (var_copy[j] == '"')
                    {
                        if (j > 0)
                        {
                            // This is the second quote of a doubled pair. It is counted and
                            // skipped, so "" inside a quoted section does not end it.
                            if (var_copy[j] == '"' && var_copy[j - 1] == '"')
                            {
                                dq_count++;
                                j++;
                            }
                            else if (var_copy[j] == '"' && var_copy[j - 1] != '"' && dq_count % 2 != 0)
                            {
                                //one quote only in the data is harmless
                                if (j != var_copy.Length - 1)
                                {
                                    // A quote followed by another quote inside a section starts an
                                    // escaped pair rather than closing the section.
                                    if (var_copy[j + 1] == '"')
                                    {
                                        dq_count++;
                                        j++;
                                    }
                                    else
                                    {
                                        // i2 is the first quote still left in var_copy. For a,"b
                                        // c",d the section b c is stored under key 4, and var_copy
                                        // becomes a,,d.
                                        i2 = var_copy.IndexOf('"');
                                        temp_string = var_copy.Substring(i2 + 1, j - i2 - 1);
                                        temp_string_list.Add(temp_string);
                                        temp_keys.Add(2 * i2);
                                        var_copy = var_copy.Remove(i2, j - i2 + 1);
                                        dq_count = 0;
                                        j = 0;
                                    }

                                }
                                else
                                {
                                    //we are on the last char in the string - that means all the data was
                                    //wrapped in the quote char. 
                                    i2 = var_copy.IndexOf('"');
                                    temp_string = var_copy.Substring(i2 + 1, j - i2 - 1);
                                    temp_string_list.Add(temp_string);
                                    temp_keys.Add(2 * i2);
                                    var_copy = var_copy.Remove(i2, j - i2 + 1);
                                    dq_count = 0;
                                    j = 0;
                                }
                            }
                            else
                            {
                                dq_count++;
                                j++;
                            }
                        }
                        else
                        {
                            if (var_copy[j] == '"') dq_count++;
                            j++;
                        }

                    }
                    else
                        j++;
                }//end while loop

                var split = var_copy.Split(new char[] { ',', '"' }, StringSplitOptions.RemoveEmptyEntries);
                int pos = 0;
                foreach (string s in split)
                {
                    pos = var_copy.IndexOf(s, pos);
                    // Unquoted pieces get odd keys, 2 × position + 1, measured in the shortened
                    // var_copy. A piece that follows a removed section therefore lands at or after
                    // that section's start and sorts after its even key. Continuing the example, a
                    // gets key 1 and d, at position 3 in a,,d, gets key 7, giving the order a, b
                    // c, d.
                    temp_keys.Add(2 * pos + 1);
                    pos += s.Length;
                    temp_string_list.Add(s);
                }
                j = 0;
                // Turns each escaped "" back into a single quote. Dictionary.Add throws if two
                // pieces produce the same key.
                for (; j < temp_string_list.Count; j++)
                {
                    //replace "" with "
                    no_spaces.Add(temp_keys[j], temp_string_list[j].Replace("\"\"", "\""));
                }
                //restore the original order of the entries in the text
                no_spaces.OrderBy(c => c.Key);

                // Sorting by key restores the order the entries had in the text; every entry gets
                // a null object.
                foreach (KeyValuePair<int, string> kvp in no_spaces.OrderBy(c => c.Key))
                {
                    stringlist.Add(new Note(kvp.Value, null));
                }
            }
        }

        public char NameValueSeparator
        {
            get { return namevalueseparator; }
            set
            {
                // Each of these four setters rebuilds the list: it serialises the current entries
                // with the new setting and feeds the result to the DelimitedText setter. The
                // entries come back parsed under the new setting, and their objects become null.
                namevalueseparator = value;
                DelimitedText = updateDelimitedText();
            }
        }
        public char Delimiter
        {
            get { return delimiter; }
            set
            {
                delimiter = value;
                DelimitedText = updateDelimitedText();
            }
        }

        public char QuoteChar
        {
            get { return quotechar; }
            set
            {
                quotechar = value;
                DelimitedText = updateDelimitedText();
            }
        }

        public bool StrictDelimiter
        {
            get { return strictdelimiter; }
            set
            {
                // StrictDelimiter only changes the padding in the output; the DelimitedText parser
                // splits on Delimiter and QuoteChar alone.
                strictdelimiter = value;
                DelimitedText = updateDelimitedText();
            }
        }



        public bool Sorted
        {
            get { return sorted; }
            set
            {
                // Setting true sorts immediately; setting false only clears the flag and keeps the
                // current order. While the flag is true, Add(string, object), LoadFromFile and
                // LoadFromStream re-sort the whole list.
                if (value)
                    bubbleSort();
                sorted = value;
            }
        }

        public string DelimitedText
        {
            get
            {
                // Recomputed from the list on every read.
                delimitedtext = updateDelimitedText();
                return delimitedtext;
            }
            set
            {
                // Uses the same quoted-section scan as the CommaText setter, with QuoteChar in
                // place of '"'. Entries are ordered differently, though: each extracted piece is
                // located in the original text and sorted by that position.
                delimitedtext = value;
                stringlist.Clear();
                int dq_count = 0, j = 0, i2;
                string temp_string = string.Empty;

                string var_copy = delimitedtext;
                List<string> temp_string_list = new List<string>();
                Dictionary<int, string> no_spaces = new Dictionary<int, string>();

                //start pushing into the StringList
                //first remove any quote char-enclosed copied values;
                while (j < var_copy.Length)
                {
                    if (var_copy[j] == ' ' && dq_count % 2 == 0 && dq_count != 0)
                        var_copy = var_copy.Remove(j, 1);
                    else if (var_copy[j] == QuoteChar)
                    {
                        if (j > 0)
                        {
                            if (var_copy[j] == QuoteChar && var_copy[j - 1] == QuoteChar)
                            {
                                dq_count++;
                                j++;
                            }
                            else if (var_copy[j] == QuoteChar && var_copy[j - 1] != QuoteChar && dq_count % 2 != 0)
                            {
                                //one quote only in the data is harmless
                                if (j != var_copy.Length - 1)
                                {
                                    if (var_copy[j + 1] == QuoteChar)
                                    {
                                        dq_count++;
                                        j++;
                                    }
                                    else
                                    {
                                        i2 = var_copy.IndexOf(QuoteChar);
                                        temp_string = var_copy.Substring(i2 + 1, j - i2 - 1);
                                        temp_string_list.Add(temp_string);
                                        var_copy = var_copy.Remove(i2, j - i2 + 1);
                                        dq_count = 0;
                                        j = 0;
                                    }

                                }
                                else
                                {
                                    //we are on the last char in the string - that means all the data was
                                    //wrapped in the quote char. 
                                    i2 = var_copy.IndexOf(QuoteChar);
                                    temp_string = var_copy.Substring(i2 + 1, j - i2 - 1);
                                    temp_string_list.Add(temp_string);
                                    var_copy = var_copy.Remove(i2, j - i2 + 1);
                                    dq_count = 0;
                                    j = 0;
                                }
                            }
                            else
                            {
                                dq_count++;
                                j++;
                            }
                        }
                        else
                        {
                            dq_count++;
                            j++;
                        }

                    }
                    else
                        j++;
                }//end while loop

                // Removing empty entries means empty fields, such as the middle one in a,,b,
                // produce no entry.
                var split = var_copy.Split(new char[] { Delimiter, QuoteChar }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in split)
                {
                    temp_string_list.Add(s);
                }
                
                foreach (string s in temp_string_list)
                {
                    // A piece's key is its first position in the original text that is not already
                    // taken, so repeated text still gets distinct keys; for x,x the first x gets 0
                    // and the second gets 2. For a,"b c",d the pieces b c, a and d map to 3, 0 and
                    // 8, restoring a, b c, d. Quoted pieces still hold their doubled quote pairs
                    // here, so they match the original text before the pairs are collapsed.
                    i2 = delimitedtext.IndexOf(s);
                    while (i2 != -1 && no_spaces.ContainsKey(i2))
                        i2 = delimitedtext.IndexOf(s, i2 + 1);
                    no_spaces.Add(i2, s.Replace(QuoteChar.ToString() + QuoteChar.ToString(), QuoteChar.ToString()));
                }

                //restore the original order of the entries in the text
                foreach (KeyValuePair<int, string> kvp in no_spaces.OrderBy(c => c.Key))
                {
                    stringlist.Add(new Note(kvp.Value, null));
                }
            }
        }

        public string Text
        {
            get
            {
                // Entries are joined with CRLF and the last CRLF is removed, so a and b give
                // "a\r\nb" and an empty list gives "".
                text = string.Empty;
                foreach (Note note in stringlist)
                {
                    text = text + note.str + "\r\n"; //newline only
                }
                text = text.Length >= 2 ? text.Substring(0, text.Length - 2) : text;
                return text;
            }
            set
            {
                text = value;
                stringlist.Clear();
                // Splits only on CRLF and drops empty pieces, so blank lines are lost and a bare
                // LF stays inside an entry; all objects become null.
                string[] split = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in split)
                {
                    stringlist.Add(new Note(s, null));
                }
            }
        }

        public int Count
        {
            get { 
                _count = stringlist.Count();
                return _count; 
            }
        }

        /// <summary>
        /// Appends the given Note as it is and returns its index, which is the old count. Unlike
        /// Add(string, object), it neither sorts nor checks for duplicates.
        /// </summary>
        public int Add(Note value)
        {
            _count = stringlist.Count();
            if (_count <= stringlist.Count())
            {
                stringlist.Add(value);
                _count++;
                return _count - 1;
            }
            else
            {
                return -1;
            }
        }

        public virtual void Clear()
        {
            _count = 0;
            stringlist.Clear();
            // Clears the inherited List<Note> storage as well as the private list.
            base.Clear();
        }

        public bool Contains(Note value)
        {
            bool retVal = false;
            for (int i = 0; i < Count; i++)
            {
                // An entry matches when its obj is the same reference (== on object) and its str
                // is equal; the scan stops at the first match.
                if (stringlist[i].obj == value.obj &&
                    stringlist[i].str == value.str)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        public int IndexOf(Note value)
        {
            int index = -1;
            for (int i = 0; i < Count; i++)
            {
                // Same match rule as Contains; returns -1 when nothing matches.
                if (stringlist[i].obj == value.obj &&
                    stringlist[i].str == value.str)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public void Insert(int index, Note value)
        {
            // Only indexes 0 to Count - 1 are accepted; any other index, including Count itself,
            // leaves the list unchanged. The list first grows by one, then each slot from the end
            // down to index + 1 takes its left neighbour. Inserting x at 1 into a,b,c goes a,b,c,x
            // → a,b,c,c → a,b,b,c → a,x,b,c.
            if (index < Count && index >= 0)
            {
                stringlist.Add(value);
                for (int i = Count - 1; i > index; i--)
                {
                    stringlist[i] = stringlist[i - 1];
                }
                stringlist[index] = value;
            }
        }

        public bool IsFixedSize {  get { return true; } }
        public bool IsReadOnly { get { return false; } }

        public void Remove(Note value)
        {
            // When the Note is not found, IndexOf returns -1 and RemoveAt ignores it, so removing
            // an absent value does nothing.
            RemoveAt(IndexOf(value));
        }
        public void RemoveAt(int index)
        {
            // Out-of-range indexes are ignored. Otherwise the later entries shift left by one and
            // the now-duplicated last slot is dropped.
            if (index >= 0 && index < Count)
            {
                for (int i = index; i < Count - 1; i++)
                {
                    stringlist[i] = stringlist[i + 1];
                }
                stringlist.RemoveAt(stringlist.Count - 1);
                _count--;
            }
        }

        /// <summary>
        /// Hides the List&lt;Note&gt; indexer with a string indexer: reads go through Get, and
        /// writes go through Put, which keeps the entry's object.
        /// </summary>
        public string this[int index]
        {
            get { return Get(index); }
            set { Put(index, value); }
        }

        public void CopyTo(Array array, int index)
        {
            int j = index;
            for (int i = 0; i < Count; i++)
            {
                // Stores the Note elements themselves, starting at array position index.
                // Array.SetValue throws if the array is too short or has an incompatible element
                // type.
                array.SetValue(stringlist[i], j);
                j++;
            }
        }

        /// <summary>
        /// Thread safe register
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the Array.
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates the private list. The return type is non-generic, so items come out typed
            // as object.
            return stringlist.GetEnumerator();
        }
        #region Real virtual lib methods
        public virtual void BeginUpdate()
        {
        }

        public virtual void EndUpdate()
        {
        }

        public virtual void Delete(int i)
        {
            // Unlike RemoveAt, an out-of-range index throws from List.RemoveAt.
            stringlist.RemoveAt(i);
        }

        public virtual bool Find(string str, ref int i)
        {
            // Does a linear search for an exact, case-sensitive match, even when Sorted is true.
            // On a miss, i is reset to 0 and false is returned.
            i = stringlist.IndexOf(stringlist.FirstOrDefault(c => c.str == str));
            if (i < 0)
            {
                i = 0;
                return false;
            }
            else return true;
        }

        public virtual int Add(string str, object obj = null)
        {

            // The new Note is appended, the whole list is re-sorted when Sorted is true, and
            // duplicate() applies the Duplicates mode. The index is looked up afterwards, so it
            // reflects the position after sorting rather than the append position.
            Note noteToAdd = new Note(str, obj);
            stringlist.Add(noteToAdd);
            if (Sorted)
                bubbleSort();
            duplicate();
            return stringlist.IndexOf(noteToAdd);
        }
        
        public virtual int AddObject(string str, object obj)
        {
            // Forwarding to Add means sorting and duplicate handling apply here too.
            return Add(str, obj);
        }

        public virtual int IndexOf(string str)
        {
            return stringlist.IndexOf(stringlist.FirstOrDefault(c => c.str == str));
        }


        public virtual void SaveToFile(string filename)
        {
            // Writes Text, with entries separated by CRLF and no trailing newline. Objects are not
            // saved, and File.WriteAllText replaces any existing file.
            System.IO.File.WriteAllText(filename, Text);
        }

        public virtual void CustomSort(Comparison<Note> comp)
        {
            // List.Sort is not stable, so entries the comparison treats as equal may change
            // places; the Sorted flag is left as it is.
            stringlist.Sort(comp);
        }

        public virtual void LoadFromFile(string filename)
        {
            string file_text = System.IO.File.ReadAllText(filename);
            stringlist.Clear();
            // Parses the file the same way as the Text setter, so blank lines are dropped and
            // objects are null; Sorted and Duplicates are applied afterwards.
            string[] split = file_text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in split)
            {
                stringlist.Add(new Note(s, null));
            }
            if (Sorted)
                bubbleSort();
            duplicate();
        }

        public virtual void SaveToStream(ref System.IO.MemoryStream st)
        {
            //here we put a list of string into a memorystream, each entry followed by a stream delimiter
            //that does not occur in any of the entries
            bool bStreamDelimiterNotFound = true;
            // Starts from a fixed marker and appends another copy of it until no entry contains
            // the result. If one entry contains the marker once, for example, the delimiter
            // becomes the marker twice. The loop ends because the delimiter eventually becomes
            // longer than every entry.
            Streamdelimiter = "BrivotraSystems";
            string temp = string.Empty;
            while (bStreamDelimiterNotFound)
            {
                bStreamDelimiterNotFound = false;
                foreach (Note n in stringlist)
                {
                    if (n.str.IndexOf(Streamdelimiter) != -1)
                    {
                        bStreamDelimiterNotFound = true;
                        break;
                    }
                }
                if (bStreamDelimiterNotFound)
                    Streamdelimiter += "BrivotraSystems";
            }
            foreach (Note n in stringlist)
            {
                // Every entry, including the last, is followed by the delimiter. Empty entries
                // vanish on reload, because LoadFromStream drops empty pieces.
                temp += n.str + Streamdelimiter;
            }
            byte[] b = Encoding.UTF8.GetBytes(temp);
            // Records the byte count of the UTF-8 data, which LoadFromStream uses as its read
            // chunk size.
            Bufferlength = b.Count();
            // st is replaced by a new stream over these bytes, positioned at 0; nothing is written
            // into the caller's previous stream.
            st = new System.IO.MemoryStream(b);
        }

        public virtual void LoadFromStream(ref System.IO.MemoryStream st)
        {
            stringlist.Clear();
            // Reads from the stream's current position to its end in chunks of Bufferlength bytes.
            // With Bufferlength 0 nothing is read, and the list ends up empty.
            byte[] buffer = new byte[Bufferlength];

            using (var memoryStream = new System.IO.MemoryStream())
            {
                int read;
                while ((read = st.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memoryStream.Write(buffer, 0, read);
                }
                buffer = memoryStream.ToArray();
            }
            
            
            
            string bufferstring = System.Text.Encoding.UTF8.GetString(buffer);
            string[] seperators = new string[] { Streamdelimiter };
            // Splitting only works if Streamdelimiter is the marker used when saving; empty pieces
            // are discarded.
            string[] stringarray = bufferstring.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in stringarray)
            {
                stringlist.Add(new Note(s, null));
            }
            if (Sorted)
                bubbleSort();
            duplicate();
        }

        public virtual string Get(int i)
        {
            string retVal = string.Empty;
            // Returns "" for an empty list or for an entry whose text is null or empty. On a
            // non-empty list, an out-of-range index throws.
            if (stringlist.Count > 0 && !string.IsNullOrEmpty(stringlist[i].str))
                retVal = stringlist[i].str;
            return retVal;
        }

        public virtual void Insert(int i, string str)
        {
            // List.Insert accepts i equal to Count, which appends, unlike Insert(int, Note). No
            // sorting or duplicate handling is done.
            stringlist.Insert(i, new Note(str,null));
        }

        public virtual int GetCount()
        {
            return stringlist.Count();;
        }

        public virtual object GetObject(int i)
        {
            return stringlist[i].obj;
        }

        public virtual void Put(int i, string str)
        {
            // Replaces the entry by removing it and inserting a new Note that has the new text and
            // the old object.
            object o = stringlist[i].obj;
            stringlist.RemoveAt(i);
            stringlist.Insert(i, new Note(str, o));
        }

        public virtual void PutObject(int i, object obj)
        {
            // Same remove-and-insert approach, keeping the text and replacing the object.
            string s = stringlist[i].str;
            stringlist.RemoveAt(i);
            stringlist.Insert(i, new Note(s, obj));
        }

        public virtual void Move(int CurIndex, int NewIndex)
        {
            //move Current Index to New Index
            Note temp = stringlist[CurIndex];
            // NewIndex applies after the removal: Move(0, 2) on a,b,c removes a to give b,c and
            // then inserts it at 2, giving b,c,a.
            stringlist.RemoveAt(CurIndex);
            stringlist.Insert(NewIndex, temp);
        }

        /// <summary>
        /// Makes this object use the same list instance as the given TStringList (its TStrings
        /// private list, reached through the cast). Later changes through either object are seen by
        /// both until one of them replaces its list, as duplicate() does. A null argument, or one
        /// that is not a TStringList, makes the cast yield null and the member access throw.
        /// </summary>
        public virtual void Assign(object obj) { stringlist = (obj as TStringList).stringlist; } 

        /// <summary>
        /// Returns the index of the string that begins with (str != "")? str + NameValueSeparator: "" 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public virtual int IndexOfName(string str)
        {
            // Compares GetName of each entry with str, so "k=v" matches k, and an entry without a
            // separator matches when its whole text equals str. Returns the first match, or -1
            // when there is none.
            for (int i = 0; i < stringlist.Count; i++)
            {
                if (GetName(i) == str)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion Real C# lib
        /// <summary>
        /// Sorts ascending in place with the culture-sensitive string.CompareTo, swapping any
        /// later, smaller entry into slot i; c,a,b becomes a,c,b and then a,b,c. The cost is
        /// quadratic, and Add re-runs the sort on every insert while Sorted is true.
        /// </summary>
        private void bubbleSort()
        {
            Note dummy = new Note("", null);
            for (int i = 0; i < stringlist.Count - 1; i++)
            {
                for (int j = i+1; j < stringlist.Count; j++)
                {
                    if (stringlist[i].str.CompareTo(stringlist[j].str) > 0)
                    {
                        dummy = stringlist[i];
                        stringlist[i] = stringlist[j];
                        stringlist[j] = dummy;
                    }
                }
            }
        }

        /// <summary>
        /// dupIgnore keeps the first of each group that NotesComparer treats as equal. dupError
        /// does the same and then throws if anything was dropped, leaving the list already
        /// deduplicated. dupAccept does nothing. Either filtering mode assigns a new list, which
        /// ends any sharing set up by Assign.
        /// </summary>
        private void duplicate()
        {
            int original_count = stringlist.Count();
            if (Duplicates == Duplicate.dupIgnore)
            {
                stringlist = stringlist.Distinct(new NotesComparer()).ToList();
            }
            else if (Duplicates == Duplicate.dupError)
            {
                stringlist = stringlist.Distinct(new NotesComparer()).ToList();
                if (original_count != stringlist.Count())
                    throw new System.InvalidOperationException("TStringList has duplicate members!");
            }
        }

        /// <summary>
        /// Builds the DelimitedText form. Quotes in each entry are doubled, the entry is wrapped in
        /// QuoteChar when it contains Delimiter, QuoteChar or a space, and the entries are joined
        /// with Delimiter. In strict mode, entries a, b c and x"y give a,"b c","x""y".
        /// </summary>
        private string updateDelimitedText()
        {
            string retVal = string.Empty;
            string[] _strings = new string[stringlist.Count];

            for (int i = 0; i < stringlist.Count; i++)
            {
                _strings[i] = stringlist[i].str;
                int index = -2;
                while (index != -1)
                {
                    if (_strings[i].IndexOf(QuoteChar) != -1)
                    {
                        // The loop doubles every quote after the first one. The search starts just
                        // past the first quote, and after each insertion it resumes at index + 2
                        // to skip the pair just made; a"b"c becomes a"b""c.
                        index = _strings[i].IndexOf(QuoteChar, index < 0 ? _strings[i].IndexOf(QuoteChar) + 1 : index + 2);
                        if (index != -1)
                            _strings[i] = _strings[i].Insert(index, QuoteChar.ToString());
                    }
                    else
                        index = -1;
                }

                // The first quote is doubled separately, so a"b"c ends up as a""b""c.
                index = _strings[i].IndexOf(QuoteChar);
                if (index != -1)
                    _strings[i] = _strings[i].Insert(index, QuoteChar.ToString());
                if (_strings[i].IndexOfAny(new char[] { Delimiter, QuoteChar, ' ' }) != -1)
                    _strings[i] = QuoteChar.ToString() + _strings[i] + QuoteChar.ToString();

                // Strict mode joins with the bare delimiter; otherwise the delimiter is written as
                // space, delimiter, space.
                if (StrictDelimiter == true)
                {
                    retVal += _strings[i] + Delimiter.ToString();
                }
                else
                {
                    retVal += _strings[i] + " " + Delimiter.ToString() + " ";
                }
            }
            // Removes the final separator, which is one character in strict mode and three
            // otherwise: "a,b," → "a,b" and "a , b , " → "a , b".
            if (!string.IsNullOrEmpty(retVal))
            {
                if (StrictDelimiter == true)
                {
                    retVal = retVal.Substring(0, retVal.Length - 1);
                }
                else
                {
                    retVal = retVal.Substring(0, retVal.Length - 3);
                }
            }
            return retVal;
        }

        private string GetValue(string key)
        {
            // Finds the first entry whose text before its first separator equals key and returns
            // everything after that separator, so for key k the entry "k=v=w" gives "v=w". Entries
            // without a separator are skipped. When nothing matches, "" is returned, which looks
            // the same as an empty value.
            foreach (Note s in stringlist)
            {
                int seperator_index = s.str.IndexOf(NameValueSeparator);
                if (seperator_index != -1 && s.str.Substring(0, seperator_index) == key)
                {
                    return s.str.Substring(seperator_index+1, s.str.Length - seperator_index-1);
                }
            }
            return "";
        }

        /// <summary>
        /// Will add to the list if not already present since we are relying on the map of stringlist
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void SetValue(string key, string value)
        {
            // Updates the first matching entry in place, keeps its object and writes the modified
            // Note back into its slot. With no match, a new key=value entry with a null object is
            // appended, without sorting or duplicate handling.
            for (int j = 0; j < stringlist.Count; j++)
            {
                Note s = stringlist[j];
                int seperator_index = s.str.IndexOf(NameValueSeparator);
                if (seperator_index != -1 && s.str.Substring(0, seperator_index) == key)
                {
                    s.str = key + NameValueSeparator.ToString() + value;
                    stringlist[j] = s;
                    return;
                }
            }
            stringlist.Add(new Note(key + NameValueSeparator.ToString() + value, null));
        }

        /// <summary>
        /// Get the value from the string value AFTER a separator - if a separator exists, return the substring
        /// from separator to the end - otherwise return the string value from the index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetValueFromIndex(int index)
        {
            // An index outside the list throws from the List indexer.
            Note n = stringlist[index];
            int seperator_index = n.str.IndexOf(NameValueSeparator);
            if (seperator_index != -1)
            {
                return n.str.Substring(seperator_index + 1, n.str.Length - seperator_index - 1);
            }
            else
            {
                return (n.str != null) ? n.str : "";
            }
        }

        private void SetValueFromIndex(int index, string value)
        {
            Note n = stringlist[index];
            // Entries without a separator are left unchanged. Otherwise the name part is kept and
            // only the text after the first separator is replaced.
            int seperator_index = n.str.IndexOf(NameValueSeparator);
            if (seperator_index != -1)
            {
                n.str = n.str.Substring(0, seperator_index) + NameValueSeparator.ToString() + value;
                stringlist[index] = n;
            }
        }


        private string GetName(int index)
        {
            Note n = stringlist[index];
            // Splits at the first separator only, so "k=v=w" gives k.
            int seperator_index = n.str.IndexOf(NameValueSeparator);
            if (seperator_index != -1)
            {
                return n.str.Substring(0, seperator_index);
            }
            else return n.str;

        }

        private void SetName(int index, string name)
        {
        }

        public void AddPair(string str, string value)
        {
            // Appends the name, the separator and the value as one entry with a null object.
            // Sorted and Duplicates are not applied, and existing names are not checked, so a
            // repeated name can coexist with an earlier one; GetValue then returns the first.
            stringlist.Add(new Note(str + NameValueSeparator + value, null));
        }


    }
}
