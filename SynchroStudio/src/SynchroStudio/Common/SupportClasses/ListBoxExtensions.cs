/*
 * Maps between a ListBox's multi-selection and an int bitmask in which bit n stands for item n, so
 * mask 5 selects items 0 and 2. FillMSList clears the selection first. Only the first 32 items
 * take part, and item 31 uses the sign bit.
 */
using System.Windows.Controls;

namespace SynchroStudio.Common.SupportClasses
{

    public static class ListBoxExtensions
    {

        public static void FillMSList(this ListBox lst, int i)
        {

            // Fill the MultiSelect list by setting/clearing the selected list items
            lst.SelectedItems.Clear();
            for (int i1 = 0; i1 <= lst.Items.Count - 1; i1++)
            {
                if (i1 > 31)
                    break;
                if ((i & (1 << i1)) != 0)
                    lst.SelectedItems.Add(lst.Items[i1]);
            }
        }

        public static int RetrieveMSList(this ListBox lst)
        {
            int i = 0;

            // Retrieve the MultiSelect list into the integer
            for (int cnt = 0; cnt <= lst.Items.Count - 1; cnt++)
            {
                if (cnt > 31)
                    break;
                if (lst.SelectedItems.Contains(lst.Items[cnt]))
                    i |= 1 << cnt;
            }
            return i;
        }
    }
}
