 /*
  * Keeps a workbook's sheets in order and keeps every sheet number in step with its list position.
  * That covers each sheet's WorksheetNumber and the WsheetIndex of each of its cells. On insert
  * and remove it also covers the workbook's 3D references and defined names. The public Add makes
  * a new sheet and passes it to the internal Add, which CopyTo and MoveTo also use and which
  * renames duplicates. Lookups work by zero-based position or by exact, case-sensitive name.
  */
 using System.Collections.Generic;

namespace Docs.Excel
{
    public class ExcelWorksheetCollection
    {
        List<ExcelWorksheet> Worksheets;
        ExcelWorkbook ParentWbook;

        internal ExcelWorksheetCollection(ExcelWorkbook Wbook)
        {
            Worksheets = new List<ExcelWorksheet>();
            ParentWbook = Wbook;
        }

        public int Count
        {
            get
            {
                return Worksheets.Count;
            }
        }

        public string[] Names
        {
            get
            {
                // An empty collection throws here instead of returning an empty array.
                if (Worksheets.Count == 0)
                {
                    throw new ExcelWorksheetIndexException("Can't get worksheet names. The worksheet collection is empty.");
                }
                string[] names = new string[Worksheets.Count];
                for (int i = 0; i < Worksheets.Count; ++i)
                {
                    names[i] = Worksheets[i].Name;
                }
                return names;
            }
        }



        public ExcelWorksheet Add(string Name)
        {
            if (Worksheets.Count >= 3)
            {
                throw new ExcelTrialException("It is TRIAL version. Total number of worksheets can not exceed 3 worksheets.");
            }
            ExcelWorksheet retWsheet = new ExcelWorksheet(Name, ParentWbook);
            Add(retWsheet);
            return retWsheet;
        }

        internal void Add(ExcelWorksheet NewWorksheet)
        {
            // A duplicate name gets a counter. If Sales is taken, the new sheet becomes Sales(1).
            // If that is taken too, suffix 2 strips the last three characters, "(1)", and tries
            // Sales(2). Setting i to -1 restarts the scan, so each new candidate is checked
            // against every sheet.
            int suffix = 0;
            string newName = NewWorksheet.Name;

            for (int i = 0; i < Worksheets.Count; i++)
            {
                if (Worksheets[i]._Name == newName)
                {
                    suffix++;
                    if (suffix == 1)
                        newName = newName + '(' + suffix.ToString() + ')';
                    else
                    {
                        newName = newName.Substring(0, newName.Length - (suffix.ToString().Length + 2));
                        newName = newName + '(' + suffix.ToString() + ')';
                    }
                    i = -1;
                }
            }
            // The sheet is appended at the end, so its number is the old Count. A sheet moved in
            // from another workbook drops its old number here.
            NewWorksheet.WorksheetNumber = Worksheets.Count;
            // A copied or moved sheet brings its cells along: they take the new sheet number.
            foreach (ExcelRow r in NewWorksheet._Rows.GetRows())
                foreach (BasicExcelCell c in r.GetCells())
                    c._CellIndex.WsheetIndex = NewWorksheet.WorksheetNumber;
            NewWorksheet._Name = newName;
            Worksheets.Add(NewWorksheet);
        }

        public ExcelWorksheet this[int Index]
        {
            get
            {
                if (Index < 0 || Index >= Worksheets.Count)
                {
                    throw new ExcelWorksheetIndexException("Invalid index of worksheet.");
                }
                return Worksheets[Index];
            }
        }

        public ExcelWorksheet this[string Index]
        {
            get
            {
                // Only an exact, case-sensitive match counts, and the first match wins.
                foreach (ExcelWorksheet ws in Worksheets)
                {
                    if (ws._Name == Index)
                        return ws;
                }
                throw new ExcelWorksheetIndexException("Invalid name of worksheet.");
            }
        }

        internal int GetIndex(string Name)
        {
            // Returns the zero-based position, or -1 when no sheet has the name. Remove(string)
            // passes -1 on to Remove(int), which then throws.
            byte index = 0;
            foreach (ExcelWorksheet es in Worksheets)
            {
                if (es._Name == Name) return index;
                index++;
            }
            return -1;
        }

        internal int GetIndex(ExcelWorksheet Worksheet)
        {
            return GetIndex(Worksheet.Name);
        }

        public void Remove(int Index)
        {
            if ((Index < 0) || (Index > Worksheets.Count - 1))
            {
                throw new ExcelWorksheetIndexException("Incorrect index of worksheet.");
            }
            Worksheets.RemoveAt(Index);
            // References to the removed sheet are marked deleted, and the later sheets and their
            // cells and names take their new numbers, before the test below.
            ParentWbook._3DRefs.ReplaseIndOfSheet(Index, false);
            ParentWbook.defineCellNameList.ReplaceIndOfSheet(Index, false);
            for (int i = Index; i < Worksheets.Count; i++)
            {
                Worksheets[i].WorksheetNumber = i;
                foreach (ExcelRow r in Worksheets[i].Rows.GetRows())
                    foreach (BasicExcelCell c in r.GetCells())
                        c._CellIndex.WsheetIndex = i;
            }
            // All remaining sheets are scanned, earlier ones too, because a formula on any sheet
            // may have read the removed one.
            for (int i = 0; i < Worksheets.Count; i++)
            {
                ExcelRow[] rows = Worksheets[i].Rows.GetRows();
                foreach (ExcelRow r in rows)
                {
                    BasicExcelCell[] cells = r.GetCells();
                    foreach (BasicExcelCell c in cells)
                    {
                        if (c.CellType == TypeOfCells.Formula && FormulaParser.IsRefOnMissingSpreadsheet(c._RPN, Worksheets[i]))
                        {
                            c._RPN = null;//сброс RPN и вывод результата его вычислений
                            c.Value = c._Value;
                        }
                    }
                }
            }
        }

        public void Remove(string Name)
        {
            Remove(GetIndex(Name));
        }

        public void Insert(int Index, string Name)
        {
            // Index may equal Count, which appends the sheet. A name already in use throws here
            // instead of being renamed as Add would do.
            if ((Index > Worksheets.Count) || (Index < 0))
            {
                throw new ExcelWorksheetIndexException("Incorrect index of worksheet.");
            }
            if (GetIndex(Name) != -1)
            {
                throw new ExcelWorksheetIndexException("Incorrect name of worksheet.");
            }
            ExcelWorksheet addedSheet = new ExcelWorksheet(Name, ParentWbook);
            Worksheets.Insert(Index, addedSheet);
            addedSheet.WorksheetNumber = Index;
            // Sheets after the insert point move up by one, and their cells follow. The workbook's
            // references and names are shifted once the list itself is renumbered.
            for (int i = Index + 1; i < Worksheets.Count; i++)
            {
                Worksheets[i].WorksheetNumber = i;
                ExcelRow[] rows = Worksheets[i].Rows.GetRows();
                foreach (ExcelRow r in rows)
                {
                    BasicExcelCell[] cells = r.GetCells();
                    foreach (BasicExcelCell c in cells)
                    {
                        c._CellIndex.WsheetIndex = i;
                    }
                }
            }
            ParentWbook._3DRefs.ReplaseIndOfSheet(Index, true);
            ParentWbook.defineCellNameList.ReplaceIndOfSheet(Index, true);
        }
    }
}
