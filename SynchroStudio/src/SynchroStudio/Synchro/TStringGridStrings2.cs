/*
 * Presents one row or one column of a TStringGrid2 as a TStrings list. FIndex selects the line: a
 * positive value is row FIndex - 1, a negative value is column -FIndex - 1, and zero means no
 * line, with a count of 0 and empty reads. CalcXY turns a list position into grid coordinates.
 * Get, Put and their object counterparts go through the grid's Cells and Objects, so they create
 * storage and trigger repaints there. The list length follows the grid size, and inserting or
 * removing entries is refused.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro
{
    public class TStringGridStrings2 : TStrings
    {
        internal TStringGrid2 FGrid;
        internal int FIndex;

        public TStringGridStrings2()
        {
        }

        /// <summary>
        /// For example, FIndex 3 (row 2) maps position 5 to X 5, Y 2, and FIndex -3 (column 2) maps
        /// position 5 to X 2, Y 5.
        /// </summary>
        void CalcXY(int Index, ref int X, ref int Y)
        {
            if (FIndex == 0)
            {
                X = -1;
                Y = -1;
            }
            else
            {
                if (FIndex > 0)
                {
                    X = Index;
                    Y = FIndex - 1;
                }
                else
                {
                    X = -FIndex - 1;
                    Y = Index;
                }
            }
        }
        public override string Get(int Index)
        {
            string Result = string.Empty;
            int X = 0;
            int Y = 0;
            CalcXY(Index, ref X, ref Y);
            if (X < 0)
            {
                Result = string.Empty;
            }
            else
            {
                Result = FGrid.Cells[X, Y];
            }
            return Result;
        }
        /// <summary>
        /// A row view has one entry per column and a column view one entry per row.
        /// </summary>
        public override int GetCount()
        {
            int Result = 0;
            if(FIndex == 0)
            {
                Result = 0;
            }
            else if(FIndex > 0)
            {
                Result = FGrid.ColCount;
            }
            else
            {
                Result = FGrid.RowCount;
            }
            return Result;
        }
        public override object GetObject(int Index)
        {
            object Result = new object();
            int TheX = 0;
            int TheY = 0;
            CalcXY(Index, ref TheX, ref TheY);
            if (TheX < 0)
            {
                Result = null;
            }
            else
            {
                Result = FGrid.Objects[TheX, TheY];
            }
            return Result;
        }
        public override void Put(int Index, string S)
        {
            int TheX = 0;
            int TheY = 0;
            CalcXY(Index, ref TheX, ref TheY);
            FGrid.Cells[TheX, TheY] = S;
        }
        public override void PutObject(int Index, object AObject)
        {
            int TheX = 0;
            int TheY = 0;
            CalcXY(Index, ref TheX, ref TheY);
            FGrid.Objects[TheX, TheY] = AObject;
        }
        protected void SetUpdateState(bool Updating)
        {
            FGrid.SetUpdateState(Updating);
        }

        /// <summary>
        /// Never grows the line: S goes into the first empty entry and its position is returned, or
        /// -1 when every entry is filled.
        /// </summary>
        public int Add(string S)
        {
            int R = 0;
            for (R = 0; R <= Count - 1; R++)
            {
                if (this[R] == string.Empty)
                {
                    this[R] = S;
                    return R;
                }
            }
            return -1;
        }

		// Clear
        public override void Clear()
        {
            TStringSparseList Row = default(TStringSparseList);
            int I = 0;
            // A row view blanks the stored row list directly, so a row without storage is left
            // alone and no cell repaint is requested. A column view blanks each cell through the
            // indexer, from the last row upward.
            if(FIndex > 0)
            {
                Row = (TStringSparseList)FGrid.FData[FIndex - 1];
                if (Row != null)
                {
                    for (int i = 0; i < Row.List.Count; i++)
                    {
                        Row.List[i] = string.Empty;
                    }
                }
            }
            else if (FIndex < 0)
            {
                I = Count - 1;
                while (I >= 0)
                {
                    this[I] = string.Empty;
                    I--;
                }
            }
        }
        
        public TStringGridStrings2(TStringGrid2 AGrid, int AIndex)
        {
            FGrid = AGrid;
            FIndex = AIndex;
        }

        public override void Assign(object Source)
        {
            int i = 0;
            int j = 0;
            if ((Source is TStrings))
            {
                BeginUpdate();
                // Copies only as many entries as both lists hold; for example, a 10-item source
                // into a 6-column row view copies 6. Sources that are not TStrings are ignored.
                j = ((TStrings)Source).Count - 1;
                if ((j >= Count))
                    j = Count - 1;
                // EndUpdate runs in finally so the grid leaves update mode even if a copy fails.
                try
                {
                    for (i = 0; i <= j; i++)
                    {
                        Put(i, ((TStrings)Source)[i]);
                        PutObject(i, ((TStrings)Source).Objects[i].Value);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        public void Remove(int Index)
        {
            // The grid's shape is fixed, so removing or inserting entries through a view raises an
            // invalid-operation error.
            SynDelphiCustomGridHelper.InvalidOp("Cannot insert or delete rows from grid");
        }
        public override void Insert(int Index, string S)
        {
            SynDelphiCustomGridHelper.InvalidOp("Cannot insert or delete rows from grid");
        }
    }
}
