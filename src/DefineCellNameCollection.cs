/*
 * Keeps the workbook's defined names in order, looked up by name, by 1-based index or by sheet and
 * corners. ReplaceIndOfSheet keeps sheet indexes in step when sheets are inserted or removed.
 * PreparingToWrite must run before WriteTo: it replaces each name's externSheetInd with an
 * extern-sheet index, creating SUPBOOK and extern-sheet entries in the workbook's 3D reference
 * table as needed.
 */
using System;
using System.Collections.Generic;

/*
An array of all defined names in the workbook.
The records shall be written with their definition following or preceeding them.
*/

namespace Docs.Excel
{
    class DefineCellNameCollection
    {
        private ExcelWorkbook parentWorkbook;
        private List<CellName> cellNameList;
       
        internal DefineCellNameCollection(ExcelWorkbook workbook)
        {
            cellNameList = new List<CellName>();
            parentWorkbook = workbook;   
        }
  
        /// <summary>
        /// Both branches append the name as given; duplicates are not checked.
        /// </summary>
        internal void Add(CellName cellName)
        {
            if (cellName.name == "_xlnm._FilterDatabase" || cellName.name == "_xlnm.Print_Titles")
            {
                cellNameList.Add(cellName);
            }
            else 
            {
                cellNameList.Add(cellName);
            }
        }

        /// <summary>
        /// Only the first name that matches is removed; an unknown name changes nothing.
        /// </summary>
        internal void Remove(string name)
        {
            for (int i = 0; i < cellNameList.Count; ++i)
            {
                if (cellNameList[i].name == name)
                {
                    cellNameList.RemoveAt(i);
                    return;
                }
            }
        }

        internal void RemoveAt(int index)
        {
            cellNameList.RemoveAt(index);
        }

        internal bool HasCellName(string cellName)
        {
            foreach (CellName name in cellNameList)
            {
                if (name.name == cellName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first match and throws when no name matches.
        /// </summary>
        internal CellName GetCellName(string cellName)
        {
            foreach (CellName name in cellNameList)
            {
                if (name.name == cellName)
                {
                    return name;
                }
            }
            throw new ExcelException("Not found cell with specified address.");
        }

        /// <summary>
        /// The index is 1-based, the same as GetIndex returns: index 1 is the first name.
        /// </summary>
        internal CellName GetCellName(int index)
        {
            return cellNameList[index - 1];
        }

        internal CellName GetCellName(int worksheetIndex, ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
        {
            foreach (CellName name in cellNameList)
            {
                if (name.topLeft.WsheetIndex == worksheetIndex && name.topLeft == topLeft && name.bottomRight == bottomRight)
                {
                    return name;
                }
            }

            throw new ExcelException("Not found cell with specified address.");
        }

        /// <summary>
        /// Returns -1 when the name is absent.
        /// </summary>
        internal int GetIndex(string cellName)
        {
            for (int i = 0; i < cellNameList.Count; ++i)
            {
                if (cellNameList[i].name == cellName)
                {
                    return i + 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// After a sheet is removed, the names on the sheets past it move back one sheet; after a
        /// sheet is inserted (IsAdd), the names from its place on move on one sheet.
        /// </summary>
        internal void ReplaceIndOfSheet(int index, bool IsAdd)
        {
            // With names on sheets 0, 2 and 3, removing sheet 1 moves them to 0, 1 and 2.
            // Inserting at sheet 2 instead gives 0, 3 and 4. A name on the removed sheet itself
            // stays unchanged. Each moved name is rebuilt with the code-built constructor, so its
            // externSheetInd becomes the new sheet index and hidden is copied over.
            int shift = IsAdd ? 1 : -1;
            for (int i = 0; i < cellNameList.Count; ++i)
            {
                CellName n = cellNameList[i];
                if (n.worksheetInd > index || (IsAdd && n.worksheetInd == index))
                {
                    CellName moved = new CellName(n.name, new ExcelCellAddress(n.topLeft.RowIndex, n.topLeft.ColumnIndex, n.worksheetInd + shift),
                        new ExcelCellAddress(n.bottomRight.RowIndex, n.bottomRight.ColumnIndex, n.worksheetInd + shift));
                    moved.hidden = n.hidden;
                    cellNameList[i] = moved;
                }
            }
        }

        internal void RemovePrintArea()
        {
            for (int i = 0; i < cellNameList.Count; ++i)
            {
                if (cellNameList[i].name == "Print_Area")
                {
                    // Stepping i back rechecks the name that moved into slot i, so consecutive
                    // Print_Area entries are all removed.
                    cellNameList.RemoveAt(i--);
                }
            }
        }

        internal void PreparingToWrite()
        {
            for (int i = 0; i < cellNameList.Count; ++i)
            {
                // Each name's sheet is taken from its top-left corner.
                cellNameList[i] = cellNameList[i].SetExternSheetInd(CreateSupbookAndRefStruct((short)cellNameList[i].topLeft.WsheetIndex));
            }
        }

        /// <summary>
        /// It looks for an internal SUPBOOK whose sheet count equals the workbook's current count,
        /// adding one if none matches. It then looks for an extern-sheet entry for that book
        /// covering exactly sheetInd to sheetInd, adding one if none matches. It returns that
        /// entry's index, so several names on the same sheet share one entry.
        /// </summary>
        private short CreateSupbookAndRefStruct(short sheetInd)
        {
            short supBookRec = 0;
            bool found = false;
            _3DRefCollection _3DRefs = parentWorkbook._3DRefs;

            if (_3DRefs.CountOfSupBookBlock == 0)
            {
                supBookRec = (short)_3DRefs.Add(new Supbook(parentWorkbook._Worksheets.Count));
            }
            else
            {
                for (short i = 0; i < _3DRefs.CountOfSupBookBlock; ++i)
                {
                    if (_3DRefs.GetSupBook(i).NumberOfSheets == parentWorkbook._Worksheets.Count && _3DRefs.GetSupBook(i).OwnWorkbook == Supbook.INTERNAL_REFERENCES)
                    {
                        supBookRec = i;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    supBookRec = (short)_3DRefs.Add(new Supbook(parentWorkbook._Worksheets.Count));
                }
            }

            short refExternSheetRec = 0;
            found = false;
            if (_3DRefs.CountOfExternSheetRec == 0)
            {
                refExternSheetRec = (short)_3DRefs.Add(new RefStructures(supBookRec, sheetInd, sheetInd));
            }
            else
            {
                RefStructures r;
                for (short i = 0; i < _3DRefs.CountOfExternSheetRec; ++i)
                {
                    r = _3DRefs.GetExternSheet(i);
                    if (r.IndSupBookRec == supBookRec && r.IndFirstSheet == sheetInd && r.IndLastSheet == sheetInd)
                    {
                        refExternSheetRec = i;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    refExternSheetRec = (short)_3DRefs.Add(new RefStructures(supBookRec, sheetInd, sheetInd));
                }
            }

            return refExternSheetRec;
        }

        /// <summary>
        /// Names are written in list order, which is the order behind the 1-based indexes above.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            for (int i = 0; i < cellNameList.Count; ++i)
            {
                cellNameList[i].WriteTo(writer);
            }
        }

        public int Count
        {
            get
            {
                return cellNameList.Count;
            }
        }

    }
}
