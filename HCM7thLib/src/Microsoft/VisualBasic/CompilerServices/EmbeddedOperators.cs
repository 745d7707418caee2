/*
 * Compares two strings and returns only -1, 0 or 1, treating a null string as equal to an empty
 * one. TextCompare chooses a culture-aware comparison that ignores case, kana type and width;
 * otherwise the comparison is ordinal.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace Microsoft.VisualBasic.CompilerServices
{
    [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class EmbeddedOperators
    {
        /// <summary>
        /// The private constructor means the class is used only through its static method.
        /// </summary>
        private EmbeddedOperators()
        {
        }

        public static int CompareString(string Left, string Right, bool TextCompare)
        {
            int result;
            // The same reference, including both being null, is equal without any further checks.
            bool flag = object.ReferenceEquals(Left, Right);
            if (flag)
            {
                result = 0;
            }
            else
            {
                bool flag2 = Left == null;
                if (flag2)
                {
                    // Right cannot be null here because two nulls were already caught above. A
                    // null Left equals an empty Right and sorts before any other string.
                    bool flag3 = Right.Length == 0;
                    if (flag3)
                    {
                        result = 0;
                        return result;
                    }
                    result = -1;
                    return result;
                }
                else
                {
                    bool flag4 = Right == null;
                    if (flag4)
                    {
                        // This mirrors the null-Left case: a null Right equals an empty Left and
                        // sorts before any other Left.
                        bool flag5 = Left.Length == 0;
                        if (flag5)
                        {
                            result = 0;
                            return result;
                        }
                        result = 1;
                        return result;
                    }
                    else
                    {
                        int flag6;
                        if (TextCompare)
                        {
                            // The current thread culture is read at each call, so text results can
                            // differ between cultures.
                            System.Globalization.CompareOptions options = System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreKanaType | System.Globalization.CompareOptions.IgnoreWidth;
                            flag6 = System.Globalization.CultureInfo.CurrentCulture.CompareInfo.Compare(Left, Right, options);
                        }
                        else
                        {
                            flag6 = string.CompareOrdinal(Left, Right);
                        }
                        // Raw results are reduced to their sign. For example, if
                        // CompareOrdinal("a", "c") gives -2, the method returns -1.
                        bool flag7 = flag6 == 0;
                        if (flag7)
                        {
                            result = 0;
                        }
                        else
                        {
                            bool flag8 = flag6 > 0;
                            if (flag8)
                            {
                                result = 1;
                            }
                            else
                            {
                                result = -1;
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
