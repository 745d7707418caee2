/*
 * Note pairs a string with any object. NotesComparer treats two notes as equal when their strings
 * match, ignoring obj.
 */
using System.Collections.Generic;

namespace SynchroStudioCore.Common.SupportClasses
{
    public struct Note
    {
        public string str;
        public object obj;

        public Note(string _str,object _obj)
        {
            this.str = _str;
            this.obj = _obj;
        }
    }

    public class NotesComparer : IEqualityComparer<Note>
    {
        public bool Equals(Note x, Note y)
        {
            if (x.str == y.str)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every note hashes to 0, so hashed collections decide equality by the string comparison
        /// alone.
        /// </summary>
        public int GetHashCode(Note product)
        {
            return 0;
        }
    }
}
