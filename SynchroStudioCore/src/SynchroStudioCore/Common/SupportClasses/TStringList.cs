/*
 * Keeps a list of strings, each paired with an optional object, by inheriting everything from
 * TStrings. Every public override here calls straight through to the base implementation, so
 * storage, parsing, sorting and duplicate handling all come from TStrings. The constructor also
 * sets NameValueSeparator to '=', which the base name/value helpers use to split entries. The
 * fields and private helpers declared here have the same names as the base class's private ones
 * but are separate from them. The base members work only on the base class's own private list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class TStringList : TStrings
    {
        /// <summary>
        /// This list is distinct from the private list in TStrings that all the delegated members
        /// read and write; the private helpers below operate on this one.
        /// </summary>
        List<Note> stringlist;
        List<KeyValuePair<string, string>> values;
        List<KeyValuePair<int, string>> names;
        List<KeyValuePair<int, object>> objects;
        
        //delimitedText = "test1,test2,test3,test4,test5,test6"; -----this string is broken up and processed until
        //we end up with a list of "test" objects in stringlist. QuoteChar is the "" around a full entry, StrictDelimiter
        //tells whether to or not to insert quotechar's, Delimiter is a char that determines the list
        //separator. 
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// The base constructor runs first and already assigns Delimiter, StrictDelimiter and
        /// QuoteChar. Each of those setters, and NameValueSeparator, serialises and re-parses the
        /// base list through DelimitedText, which leaves a fresh, empty list empty. Setting
        /// NameValueSeparator to '=' here lets entries such as "key=value" be split into name and
        /// value; a plain TStrings leaves it at '\0'.
        /// </summary>
        public TStringList():base()
        {
			//delimitedText = "test1,test2,test3,test4,test5,test6"; -----this string is broken up and processed until
			//we end up with a list of "test" objects in stringlist. QuoteChar is the "" around a full entry, StrictDelimiter
			//tells whether to or not to insert quotechar's, Delimiter is a char that determines the list
			//separator. 
			stringlist = new List<Note>();
            Delimiter = ',';
            StrictDelimiter = true;
            QuoteChar = '"';
            NameValueSeparator = '=';
            values = new List<KeyValuePair<string, string>>();
            names = new List<KeyValuePair<int, string>>();
            objects = new List<KeyValuePair<int, object>>();
        }

        ~TStringList()
        {
        }

        public override void Delete(int i)
        {
            base.Delete(i);
        }

        /// <summary>
        /// The base Find sets i to 0 and returns false when no entry matches exactly.
        /// </summary>
        public override bool Find(string str, ref int i)
        {
            return base.Find(str, ref i);
        }

        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// The base Add appends the entry, re-sorts when Sorted is true and applies Duplicates, so
        /// the returned index is where the entry ended up, not necessarily the last slot.
        /// </summary>
        public override int Add(string str, object obj = null)
        {
            return base.Add(str, obj);
        }

        /// <summary>
        /// Calls base.Add directly rather than base.AddObject; the result is the same, because the
        /// base AddObject only forwards to Add.
        /// </summary>
        public override int AddObject(string str, object obj)
        {
            return base.Add(str,obj);
        }

        public override int IndexOf(string str)
        {
            return base.IndexOf(str);
        }

        public override void SaveToFile(string filename)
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

        public override void SaveToStream(ref System.IO.MemoryStream st)
        {
            base.SaveToStream(ref st);
        }

        public override void LoadFromStream(ref System.IO.MemoryStream st)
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

        /// <summary>
        /// After the base Assign, this object shares the given TStringList's base list instance, so
        /// changes made through either one are seen by both.
        /// </summary>
        public override void Assign(object obj)
        {
            base.Assign(obj);
        }

        public override int IndexOfName(string str)
        {
            return base.IndexOfName(str);
        }
    
        /// <summary>
        /// Sorts this class's own list ascending with string.CompareTo by swapping any later,
        /// smaller entry into slot i. For example c,a,b becomes a,c,b and then a,b,c.
        /// </summary>
        private void bubbleSort()
        {
            Note dummy = new Note("",null);
            for (int i = 0; i < stringlist.Count - 1; i++)
            {
                for (int j = i + 1; j < stringlist.Count; j++)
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
        /// With dupIgnore the list is rebuilt, keeping the first of each group that NotesComparer
        /// treats as equal. dupError rebuilds it the same way and then throws if anything was
        /// dropped, so the list is already deduplicated when the exception leaves. dupAccept leaves
        /// the list untouched.
        /// </summary>
        private void duplicate()
        {
            int original_count = stringlist.Count();
            if (Duplicates == Duplicate.dupIgnore)
            {
                stringlist = stringlist.Distinct(new NotesComparer()).ToList();
            }
            else if(Duplicates == Duplicate.dupError){
                stringlist = stringlist.Distinct(new NotesComparer()).ToList();
                if (original_count != stringlist.Count())
                    throw new System.InvalidOperationException("TStringList has duplicate members!");
            }
        }

        /// <summary>
        /// Builds a delimited string from this class's own list: an entry is wrapped in QuoteChar
        /// when it contains Delimiter, QuoteChar or a space, and the entries are then joined.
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
                        index = _strings[i].Substring(index + 2).IndexOf(QuoteChar);
                        if (index != -1)
                            _strings[i] = _strings[i].Insert(index, QuoteChar.ToString());
                    }
                    else
                        index = -1;
                }

                index = _strings[i].IndexOf(QuoteChar);
                if (index != -1)
                    _strings[i] = _strings[i].Insert(i, QuoteChar.ToString());
                if (_strings[i].IndexOfAny(new char[] { Delimiter, QuoteChar, ' ' }) != -1)
                    _strings[i] = QuoteChar.ToString() + _strings[i] + QuoteChar.ToString();

                // Strict mode joins entries with the bare delimiter; otherwise each delimiter gets
                // a space on either side.
                if (StrictDelimiter == true)
                {
                    retVal += _strings[i] + Delimiter.ToString();
                }
                else
                {
                    retVal += _strings[i] + " " + Delimiter.ToString() + " ";
                }
            }
            // Drops the single trailing separator, which is one character in strict mode and three
            // otherwise. For example, entries a and b give "a,b," → "a,b" or "a , b , " → "a , b",
            // and an empty list stays "".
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
    }
}
