/*
 * String list with optional attached objects: the public overrides forward to TStrings, while the
 * private helpers sort the local list of Note entries, remove duplicates from it and build
 * delimited text out of it. The constructor sets comma-separated, strict, double-quoted text with
 * '=' between names and values. Note pairs a string with an object, and NotesComparer treats two
 * notes as equal when their strings are equal.
 */
using System;
using System. Collections. Generic;
using System. IO;
using System. Linq;

namespace AdditionalClasses
{
    public class TStringList : TStrings
    {
        List<Note> stringlist;

        List<KeyValuePair<string, string>> values;

        List<KeyValuePair<int, string>> names;

        List<KeyValuePair<int, object>> objects;


        public bool CaseSensitive { get; set; }

        public TStringList()
        {
            stringlist = new List<Note>();
            base.Delimiter = ',';
            base.StrictDelimiter = true;
            base.QuoteChar = '"'; 
            values = new List<KeyValuePair<string, string>>();
            names = new List<KeyValuePair<int, string>>();
            objects = new List<KeyValuePair<int, object>>();
            base.NameValueSeparator = '=';
		}

        ~TStringList()
        {
            
        }

        public override void Delete(int i)
        {
            base.Delete(i);
        }

        public override bool Find(string str, ref int i)
        {
            return base.Find(str, ref i);
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override int Add(string str, object obj = null)
        {
            // The obj argument is not passed on, so entries added here carry null, and AddObject
            // is the overload that stores an object.
            return base.Add(str, null);
        }

        public override int AddObject(string str, object obj)
        {
            return base.Add(str,obj);
        }

        public override int IndexOf(string str)
        {
            return base.IndexOf(str);
        }

        public override  void SaveToFile(string filename)
        {
            base.SaveToFile(filename);
        }

        public override void CustomSort(Comparison<Note> comp)
        {
            base.CustomSort(comp);
        }

        public override void LoadFromFile(string filename)
        {
            base.LoadFromFile(filename);
         
        }

        public override void SaveToStream(ref MemoryStream st)
        {
           base.SaveToStream(ref st);
        }

        public override void LoadFromStream(ref MemoryStream st)
        {
           base.LoadFromStream(ref st);
        }

        public override string Get(int i)
        {
            return base.Get(i);
        }

        public override void Insert(int i, string str)
        {
            base.Insert(i, str);
        }

        public override int GetCount()
        {
           return base.GetCount();
        }

        public override object GetObject(int i)
        {
            return base.GetObject(i);
        }

        public override void Put(int i, string str)
        {
            base.Put(i, str);
        }

        public override void PutObject(int i, object obj)
        {
            base.PutObject(i, obj);
        }

        public override void Move(int CurIndex, int NewIndex)
        {
            base.Move(CurIndex, NewIndex);
        }

        public override void Assign(object obj)
        {
            base.Assign(obj);
        }

        public override int IndexOfName(string str)
        {
            return base.IndexOfName(str);
        }

        void bubbleSort()
        {
            Note tmp_note = new Note("", null);
            // Exchange sort: each position i is compared with every later j and swapped when
            // larger, so after pass i the smallest remaining string sits at i. CompareTo is
            // culture-sensitive, unlike the ordinal helpers in StringExtentions, and a null str
            // throws.
            for(int i=0; i<stringlist.Count-1; i++)
            {
                for(int j=i+1; j<stringlist.Count; j++)
                {
                    if(stringlist[i].str.CompareTo(stringlist[j].str) > 0)
                    {
                        tmp_note = stringlist[i];
                        stringlist[i] = stringlist[j];
                        stringlist[j] = tmp_note;

                    }
                }
            }
        }

        void duplicate()
        {
			    int countCheck = stringlist.Count();
			    // Distinct keeps the first note for each string. dupIgnore drops later copies
			    // silently, while dupError drops them too and then throws if the count fell, so
			    // the list is already deduplicated when the exception is raised. Any other setting
			    // leaves the list as it is.
			    if(Duplicates == TStrings.Duplicate.dupIgnore)
			    {
                    stringlist = stringlist.Distinct(new NotesComparer()).ToList();
			    }
			    else if(Duplicates == TStrings.Duplicate.dupError)
			    {
                    stringlist = stringlist.Distinct(new NotesComparer()).ToList();
                    if (countCheck != stringlist.Count())
                        throw new System.InvalidOperationException("TStringList has duplicate members!");
			    }
        }

        string updateDelimitedText()
        {
                string Result = string.Empty;

                string[] _s = new string[stringlist.Count];

                for(int i = 0; i < stringlist.Count; i++)
                {
                    _s[i] = stringlist[i].str;

                    int isIndex = -2;

                    while(isIndex != -1)
                    {
                        if((_s[i].IndexOf(QuoteChar)) != -1)
                        {
                            isIndex = _s[i].Substring(isIndex + 2).IndexOf(QuoteChar);

                            if (isIndex != -1)
                            {
                                _s[i] = _s[i].Insert(isIndex, QuoteChar.ToString());
                            }
                        }
                        else
                        {
                            isIndex = -1;
                        }

                    }

                    isIndex = _s[i].IndexOf(QuoteChar);
                    if(isIndex != -1)
                    {
                        _s[i] = _s[i].Insert(i,QuoteChar.ToString());
		            }

                    // Items that contain the delimiter, the quote character or a space are wrapped
                    // in quotes.
                    if (_s[i].IndexOfAny(new char[] { Delimiter, QuoteChar, ' ' }) != -1)
                    {
                        _s[i] = QuoteChar.ToString() + _s[i] + QuoteChar.ToString();
                    }

			        // Strict mode joins items with the bare delimiter and otherwise with " , ",
			        // and the trailing separator of 1 or 3 characters is trimmed afterwards. For
			        // example, the items a and b c give a,"b c" in strict mode and a , "b c"
			        // otherwise.
			        if(StrictDelimiter == true)
                    {
				        Result += _s[i] + Delimiter.ToString();
			        }
			        else
			        {
				        Result += _s[i] + " " + Delimiter.ToString() + " ";
			        }
                }

                if(String.IsNullOrEmpty(Result) == false)
                {
			        if(StrictDelimiter == true)
                    {
                        Result = Result.Substring(0, Result.Length - 1);
			        }
			        else
			        {
				        Result = Result.Substring(0, Result.Length - 3);
			        }
                }
				return Result;
        }
    }

    /// <summary>
    /// Note is a value type, so the swaps in bubbleSort copy its string and object references
    /// rather than moving shared entries.
    /// </summary>
    public struct Note{

        public Note(string _str, object _obj)
        {
            this.str = _str;
            this.obj = _obj;
		}
        public string str;
        public object obj;
    }

    public class NotesComparer : IEqualityComparer<Note>
    {
        public bool Equals(Note x, Note y)
        {
            if (x.str == y.str)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Every note hashes to 0, so Distinct compares each new note with every kept one using
        /// Equals. That comparison is ordinal on str and ignores obj.
        /// </summary>
        public int GetHashCode(Note product)
        {
            return 0;
        }
    }
}
