/*
 * Keeps rows unique by RowName. Add and Insert both route through InsertItem, so a second row with
 * a known name is merged into the existing one instead of being stored.
 */
namespace VGrid
{
    public class VerticalRowsCollection : System.Collections.ObjectModel.ObservableCollection<VerticalRow>
    {
        protected override void InsertItem(int index, VerticalRow item)
        {
            var existingRowIndex = IndexOf(item.RowName);
            if (existingRowIndex > -1)
            {

                // A duplicate only fills in a missing CellTemplate. Either way, no item is added.
                if (Items[existingRowIndex].CellTemplate != null) return;
                Items[existingRowIndex].CellTemplate = item.CellTemplate;
            }
            else base.InsertItem(index, item);
        }

        /// <summary>
        /// Linear scan that returns -1 when no row has that name.
        /// </summary>
        private int IndexOf(string rowName)
        {
            for(var i = 0; i < Items.Count; i++)
            {
                if (Items[i].RowName == rowName) return i;
            }
            return -1;
        }
    }
}
