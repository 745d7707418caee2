/*
 * Holds small value types for the DXF code: a length-tracked string wrapper, a singly linked list
 * node, and a variant that stores an integer, a double or a string and converts between them on
 * read. DString treats null and empty input alike, reporting length zero and returning an empty
 * string. SIM_ListItem appends itself to the tail of a SIM_List by updating that list's first and
 * last pointers. DVariant's getters switch on the stored type tag, so a setter or a direct field
 * write plus a tag must come first.
 */
using System;


namespace DXFUnit {
    public class DString : DHeapUnit.TDisposalObject
    {
        /// <summary>
        /// Stored length; Data() checks it rather than pData, so a null pData still yields an empty
        /// string when this is zero.
        /// </summary>
        internal Int16 nLen;
        internal string pData = string.Empty;
        public DString(DHeapUnit.TDisposalHeap heap, string str) { SetStr(heap, str); }

        public string Data()
        {
            string Data = string.Empty;

            if (nLen == 0)
            {
                Data = string.Empty;
            }
            else
            {
                Data = pData;
            }
            return Data;
        }

        public Int16 length()
        {
            return nLen;
        }

        /// <summary>
        /// The heap argument is not used here; null and empty input both leave pData null and nLen
        /// zero.
        /// </summary>
        public void SetStr(DHeapUnit.TDisposalHeap heap, string str)
        {
            if (str == null)
            {
                pData = null;
                nLen = 0;
                return;
            }
            // The length is cast to Int16, so only strings up to 32767 characters keep an accurate
            // count.
            nLen = (Int16)str.Length;
            if (nLen == 0)
            {
                pData = null;
                nLen = 0;
                return;
            }
            pData = str;
        }

        /// <summary>
        /// Makes a placeholder of a_nLen NUL characters rather than keeping any existing text; zero
        /// clears the data instead.
        /// </summary>
        public void SetLength(DHeapUnit.TDisposalHeap heap, int a_nLen)
        {
            nLen = (Int16)a_nLen;
            if (nLen == 0)
            {
                pData = null;
            }
            else
            {
                pData = new string('\0', nLen);
            }
        }
    }

    public class SIM_ListItem : DHeapUnit.TDisposalObject
    {
        protected SIM_ListItem pNext;
        public SIM_ListItem() { }

        /// <summary>
        /// Links this item after the list's current last item, or makes it both first and last when
        /// the list is empty; this item's own pNext is left as it was.
        /// </summary>
        public void AddSelfToList(ref SIM_List el)
        {
            {
                if (this != null)
                {
                    if (el.mLastListItem != null)
                    {
                        el.mLastListItem.pNext = this;
                        el.mLastListItem = this;
                    }
                    else
                    {
                        el.mFirstListItem = this;
                        el.mLastListItem = this;
                    };
                };
            };
        }
        public SIM_ListItem GetNext() { return pNext; }
    }

    public class DVariant
    {
        public Int32 nInt;
        public double dFloat;
        public string szBuffer = string.Empty;
        public eType mVariantType;

        public DVariant() { }

        /// <summary>
        /// Only changes the tag: szBuffer must already hold the text, since it is read in place by
        /// the getters.
        /// </summary>
        public void SetString() { mVariantType = eType.VarString; }

        public void SetInt(Int32 a_nInt)
        {
            nInt = a_nInt;
            mVariantType = eType.VarInt;
        }

        public void SetDouble(double a_dFloat)
        {
            dFloat = a_dFloat;
            mVariantType = eType.VarFloat;
        }

        /// <summary>
        /// Returns 0 when the tag matches none of the three cases.
        /// </summary>
        public Int32 GetInt()
        {
            Int32 GetInt = 0;
            GetInt = 0;
            switch (mVariantType)
            {
                case eType.VarString:
                    {
                        GetInt = linecalc6.linecalc6Unit.dVal(szBuffer);
                        break;
                    }

                case eType.VarInt:
                    {
                        GetInt = nInt;
                        break;
                    }

                case eType.VarFloat:
                    {
                        // Banker's rounding: 2.5 becomes 2 and 3.5 becomes 4.
                        GetInt = (int)Math.Round(dFloat, MidpointRounding.ToEven);
                        break;
                    }
            }
            return GetInt;
        }

        /// <summary>
        /// The integer case ignores nPrec and returns nInt unchanged.
        /// </summary>
        public Int32 GetIntWithPrecision(int nPrec)
        {
            Int32 GetIntWithPrecision = 0;
            GetIntWithPrecision = 0;
            switch (mVariantType)
            {
                case eType.VarString:
                    {
                        // Side effect: this overwrites nInt with the parsed fixed-point value, so
                        // a later GetInt on a re-tagged variant sees it.
                        StringToFixed(nPrec);
                        GetIntWithPrecision = nInt;
                        break;
                    }

                case eType.VarInt:
                    {
                        GetIntWithPrecision = nInt;
                        break;
                    }

                case eType.VarFloat:
                    {
                        // With a positive precision the double is first multiplied by the
                        // s_Power10 entry for nPrec and then rounded to even; zero or less rounds
                        // the raw value.
                        if (nPrec > 0)
                        {
                            GetIntWithPrecision = (int)Math.Round(
                                Convert.ToDouble(DXFUnitUnit.s_Power10[nPrec] * dFloat), MidpointRounding.ToEven);
                        }
                        else
                        {
                            GetIntWithPrecision = (int)Math.Round(dFloat, MidpointRounding.ToEven);
                        }

                        break;
                    }
            }
            return GetIntWithPrecision;
        }

        public double GetDouble()
        {
            double GetDouble = 0.0;
            double d = 0d;
            GetDouble = 0.0;
            switch (mVariantType)
            {
                case eType.VarString:
                    {
                        d = 0.0;
                        // A failed parse, using the current culture, gives 0.0 instead of
                        // throwing.
                        if (Convert.ToInt32(!(double.TryParse(Convert.ToString(szBuffer), out d))) != 0)
                        {
                            d = 0.0;
                        }

                        GetDouble = d;
                        break;
                    }

                case eType.VarInt:
                    {
                        GetDouble = Convert.ToDouble(nInt);
                        break;
                    }

                case eType.VarFloat:
                    {
                        GetDouble = dFloat;
                        break;
                    }
            }
            return GetDouble;
        }

        public void StringToFixed(int nPrec)
        {
            nInt = linecalc6.linecalc6Unit.GetLong(szBuffer, nPrec, 0, 0, false);
        }

        public string pchr() { return szBuffer; }
    }
}
