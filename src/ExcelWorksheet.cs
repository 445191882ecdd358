 /*
  * Holds one sheet's state and ties it to its parent workbook: cells, rows and columns, merged
  * ranges, pictures, page layout, view options and protection. One constructor makes a fresh
  * sheet, taking its default style from the workbook's XF table. The other copies a sheet into a
  * given workbook, and CopyTo builds on it. CopyTo and MoveTo also rely on the workbook's sheet
  * collection to number and register the sheet. DataTable import and export walk the row
  * collection, and HTML export hands the whole sheet to HtmlWriter.
  */
 using System.Drawing;
 using System.Text;
 using System.IO;
 using System;
 using System.Data;
 using System.Collections.Generic;
 using System.Collections;

namespace Docs.Excel
{
    public class ExcelWorksheet
    {
        internal string _Name;
        /// <summary>
        /// This is the sheet's position in its workbook's collection. The collection rewrites it on
        /// add, insert and remove, and each cell carries a copy of it in its WsheetIndex.
        /// </summary>
        internal int WorksheetNumber;
        internal ExcelCellCollection _Cells;
        internal ExcelColumnCollection _Columns;
        internal ExcelRowCollection _Rows;
        internal DBCellCollection DBCells;
        internal ExcelPictureCollection _ExcelPictureList;
        internal Index Index;
        internal Dimension Dimension;
        internal Window2 _Window2;
        internal MergedExcelCellsCollection MergedCells;
        /// <summary>
        /// Only MoveTo reassigns this field. The default style is read through it, and so are the
        /// names, references and slot that MoveTo transfers.
        /// </summary>
        internal ExcelWorkbook ParentWbook;
        internal ColumnInfoCollection ColumnWidths;
        internal List<HyperlinkRecord> HyperlinkList;
        internal List<SHRFMLA> ShrFmlaList;
        internal HorizontalPageBreakCollection _HorizontalPageBreaks;
        internal VerticalPageBreakCollection _VerticalPageBreaks;
        internal ExcelHeaderFooter _Header;
        internal ExcelHeaderFooter _Footer;
        internal List<XmlHyperlink> XmlHyperlinkList;
        internal WorksheetOptions _ViewOptions;
        internal ExcelWorksheetProtection _ProtectedSheet;
        internal byte[] commentsBuffer;
        internal byte[] vmlBuffer;
        internal List<GenericBiff> note;
        internal WorksheetStyle style;
        /// <summary>
        /// Its fileName is set only while WriteHTML(string, Encoding) is running.
        /// </summary>
        internal ConvertingOptions convertingOption;

        internal ExcelWorksheet(string Name, ExcelWorkbook parentWorkbook)
        {
            ParentWbook = parentWorkbook;
            _Name = Name;
            _ExcelPictureList = new ExcelPictureCollection(this);
            MergedCells = new MergedExcelCellsCollection();
            DBCells = new DBCellCollection();
            ColumnWidths = new ColumnInfoCollection(this);
            HyperlinkList = new List<HyperlinkRecord>();
            ShrFmlaList = new List<SHRFMLA>();
            _VerticalPageBreaks = new VerticalPageBreakCollection();
            _HorizontalPageBreaks = new HorizontalPageBreakCollection();
            _Header = new ExcelHeaderFooter(this, true);
            _Footer = new ExcelHeaderFooter(this, false);
            // The setter stores the value through ColumnWidths, which is created above, so this
            // line must come after it. The DefColWidth width is multiplied by 8 and cast to short.
            DefaultColumnWidth = (short)(new DefColWidth().Width * 8);
            Dimension = new Dimension(0, 0, 0, 0);
            _Window2 = new Window2(this);
            _Rows = new ExcelRowCollection(this);
            _Cells = new ExcelCellCollection(this);
            _Columns = new ExcelColumnCollection(this);
            _ViewOptions = new WorksheetOptions(this);
            _ProtectedSheet = new ExcelWorksheetProtection();
            // This uses ParentWbook, which is assigned first. The workbook's XF table must have an
            // entry at index 15.
            style = new WorksheetStyle(ParentWbook.XfTable[15], this);
            commentsBuffer = new byte[0];
            vmlBuffer = new byte[0];
            note = new List<GenericBiff>();
            convertingOption = new ConvertingOptions();
        }
        /// <summary>
        /// CopyTo uses this constructor. Layout, options, notes and rows are rebuilt as new objects
        /// owned by this sheet. DBCells, the hyperlink list and the shared-formula list start
        /// empty. WorksheetNumber stays 0 until the collection's Add sets it. ParentWbook is
        /// assigned first so the members built with this sheet can reach the target workbook.
        /// </summary>
        internal ExcelWorksheet(ExcelWorksheet prototip, ExcelWorkbook workbook)
        {
            ParentWbook = workbook;
            _Name = prototip._Name;
            style = new WorksheetStyle(prototip.style, this);
            _ExcelPictureList = new ExcelPictureCollection(this, prototip._ExcelPictureList);
            MergedCells = new MergedExcelCellsCollection(prototip.MergedCells);
            DBCells = new DBCellCollection();
            ColumnWidths = new ColumnInfoCollection(this, prototip.ColumnWidths);
            HyperlinkList = new List<HyperlinkRecord>();
            ShrFmlaList = new List<SHRFMLA>();
            _VerticalPageBreaks = new VerticalPageBreakCollection(prototip._VerticalPageBreaks.pageBreaks);
            _HorizontalPageBreaks = new HorizontalPageBreakCollection(prototip._HorizontalPageBreaks.pageBreaks);
            _Header = new ExcelHeaderFooter(this, prototip._Header);
            _Footer = new ExcelHeaderFooter(this, prototip._Footer);
            Dimension = new Dimension(prototip.Dimension.FirstRow, prototip.Dimension.LastRow, prototip.Dimension.FirstColumn, prototip.Dimension.LastColumn);
            _Window2 = new Window2(this, prototip._Window2);
            _Rows = new ExcelRowCollection(this);
            _Cells = new ExcelCellCollection(this);
            _Columns = new ExcelColumnCollection(this);
            _ViewOptions = new WorksheetOptions(this, prototip._ViewOptions);
            _ProtectedSheet = new ExcelWorksheetProtection(prototip._ProtectedSheet);
            // These are the same array objects as the source sheet's, not copies, so writing into
            // one changes both sheets.
            commentsBuffer = prototip.commentsBuffer;
            vmlBuffer = prototip.vmlBuffer;
            note = new List<GenericBiff>();
            for (int i = 0; i < prototip.note.Count; i++)
            {
                note.Add(new GenericBiff(prototip.note[i]));
            }
            // Of the source sheet's converting options, only snippet is carried over.
            convertingOption = new ConvertingOptions();
            convertingOption.snippet = prototip.convertingOption.snippet;
            // Each row is rebuilt with this sheet as its owner, so the copied cells belong to the
            // new sheet.
            ExcelRow[] rows = prototip._Rows.GetRows();
            for (int i = 0; i < rows.Length; i++)
            {
                _Rows.Add(new ExcelRow(rows[i], this));
            }

        }

        /// <summary>
        /// Writes from row 0, column 0 with no header row. It renames the sheet after the table and
        /// parses the values.
        /// </summary>
        public void ReadFromDataTable(DataTable DTable)
        {
            ReadFromDataTable(0, 0, DTable, false, true, true);
        }
        public void ReadFromDataTable(int StartRowIndex, int StartColumnIndex, DataTable DTable, bool namedColumns, bool namedDataTable, bool parseValues)
        {
            //Name of DataTable reads to Name of page
            if (DTable.TableName != "")
            {
                // The sheet is renamed only when the table name is non-empty and namedDataTable is
                // set.
                if (namedDataTable)
                    Name = DTable.TableName;
            }
            int FirstColumnIndex = StartColumnIndex;
            int rowCount = DTable.Rows.Count;
            int colCount = DTable.Columns.Count;
            //Writing names of columns if it isn't equal index
            if (namedColumns == true)
            {
                // Column names go into the start row, and an empty name leaves its cell untouched.
                // The start row then moves down one, so the data begins below the header.
                for (int i = 0; i < colCount; i++)
                    if (DTable.Columns[i].ColumnName != string.Empty)
                        Rows[StartRowIndex].Cells[StartColumnIndex + i].Value = DTable.Columns[i].ColumnName;
                StartRowIndex++;
            }
            DataRow[] drArray = new DataRow[rowCount];
            drArray = DTable.Select();
            //Writing cell values; Select leaves out the rows marked deleted, which Rows.Count counts
            for (int i = 0; i < drArray.Length; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    // A null field writes nothing, but StartColumnIndex still advances below. So
                    // the cell stays empty and the later values keep their columns instead of
                    // shifting left.
                    if (!drArray[i].IsNull(j))
                    {
                        if (parseValues)
                        {
                            // Values of these numeric types and DateTime are stored as they are.
                            // Anything else, such as string, decimal or bool, goes through
                            // Convert.ToString with the current culture and then through
                            // ParseValue. For example, a decimal 3.5 arrives as the text "3.5"
                            // before it is parsed.
                            if (drArray[i][j] is double || drArray[i][j] is float || drArray[i][j] is byte || drArray[i][j] is short || drArray[i][j] is int || drArray[i][j] is long || drArray[i][j] is DateTime)
                                Rows[StartRowIndex][StartColumnIndex].Value = drArray[i][j];
                            else
                                Rows[StartRowIndex][StartColumnIndex].ParseValue(Convert.ToString(drArray[i][j]));
                        }
                        else
                            Rows[StartRowIndex][StartColumnIndex].Value = drArray[i][j];
                    }
                    StartColumnIndex++;
                }
                // Go back to the first column and down one row for the next DataRow.
                StartColumnIndex = FirstColumnIndex;
                StartRowIndex++;
                //if trial version - then only 65 rows
                if (i >= 64) break;
            }
        }

        /// <summary>
        /// Both bounds are inclusive. The table's columns are named ColumnIndexToName(1), (2) and
        /// so on by position within the range, whatever FirstColumnIndex is. Every value is stored
        /// as text.
        /// </summary>
        public DataTable WriteToDataTable(int FirstRowIndex, int FirstColumnIndex, int LastRowIndex, int LastColumnIndex)
        {
            DataTable DTable = new DataTable(this.Name);
            //Creating columns on DataTable
            int colCount = LastColumnIndex - FirstColumnIndex + 1;
            string name = string.Empty;

            for (int i = 0; i < colCount; i++)
            {
                name = ExcelColumn.ColumnIndexToName(i + 1);
                DTable.Columns.Add(name);
            }
            
            //Writing data to DataTable
            ExcelRow[] rows = _Rows.GetRows(); 

            // Only rows that exist are visited, so a sheet row with no ExcelRow gives no DataRow.
            // As a result, table row i need not be sheet row FirstRowIndex + i. A row that exists
            // but has no cell in range still adds a row of nulls.
            if (rows.Length > 0)
            {
                string[] strDataRow;
                BasicExcelCell[] cells;
                int rowsLength = rows.Length;
                for (int i = 0; i < rowsLength; i++)
                {
                    // The break when Index passes LastRowIndex, and the column break inside, both
                    // need GetRows and GetCells to return their entries in ascending index order.
                    if (rows[i].Index >= FirstRowIndex && rows[i].Index <= LastRowIndex)
                    {
                        strDataRow = new string[colCount];
                        cells = rows[i].GetCells();
                        for (int j = 0, cellsLength = cells.Length; j < cellsLength; j++)
                        {
                            if (cells[j]._CellIndex.ColumnIndex > LastColumnIndex)
                                break;
                            else if (cells[j]._CellIndex.ColumnIndex >= FirstColumnIndex)
                            {
                                int CellColumn = cells[j]._CellIndex.ColumnIndex;
                                // Rich text takes precedence over the formatted value. Slots for
                                // columns with no cell stay null.
                                if (cells[j].RichString.Count > 0)
                                    strDataRow[CellColumn - FirstColumnIndex] = cells[j].RichString.ToString();
                                else
                                    strDataRow[CellColumn - FirstColumnIndex] = cells[j].ValueWithFormat();
                            }
                        }
                        // immediate add to the table to save all the boring transmission to a separate array
                        DTable.Rows.Add(strDataRow);
                    }
                    else if (rows[i].Index > LastRowIndex)
                        break;
                }
            }

            return DTable;

        }

        public DataTable WriteToDataTable(int FirstRowIndex, int FirstColumnIndex)
        {
            // LastRow and LastColumnIndex are reduced by one so they can serve as the inclusive
            // last row and last column.
            return WriteToDataTable(FirstRowIndex, FirstColumnIndex, _Rows.LastRow - 1, _Rows.LastColumnIndex - 1);
        }

        public DataTable WriteToDataTable()
        {
            return WriteToDataTable(0, 0, _Rows.LastRow - 1, _Rows.LastColumnIndex - 1);
        }

        public void WriteHTML(string fileName)
        {
            // Encoding.Default is the platform's default encoding, which differs between runtimes
            // and machines.
            WriteHTML(fileName,Encoding.Default);
        }

        public void WriteHTML(string fileName,Encoding encoding)
        {
            // fileName is set only for the length of this call and is reset to empty afterwards.
            // So a WriteHTML call that returns a string or stream sees an empty file name.
            convertingOption.fileName = fileName;
            FileStream fs = File.Create(fileName);
            StreamWriter sw = new StreamWriter(fs, encoding);
            // The whole page is built as one string before anything is written. StreamWriter may
            // put the encoding's preamble at the start of the file.
            sw.Write(WriteHTML());
            sw.Flush();
            fs.Close();
            convertingOption.fileName = string.Empty;
        }

        public MemoryStream WriteHTML(Encoding encoding)
        {
            // GetBytes adds no preamble. The stream covers exactly those bytes and starts at
            // position 0.
            return new MemoryStream(encoding.GetBytes(WriteHTML()));
        }

        public string WriteHTML()
        {
            // Every other WriteHTML overload ends here.
            return HtmlWriter.Write(this);
        }

        public void CopyTo(ExcelWorkbook targetWorkbook)
        {
            CopyTo(targetWorkbook, _Name);
        }

        /// <summary>
        /// The name is set on the copy before the copy is added, so the collection's Add can still
        /// turn a name already in use into name(1). The source sheet and its workbook are left
        /// unchanged.
        /// </summary>
        public void CopyTo(ExcelWorkbook targetWorkbook, string worksheetName)
        {
            ExcelWorksheet worksheet = new ExcelWorksheet(this, targetWorkbook);
            worksheet._Name = worksheetName;
            targetWorkbook._Worksheets.Add(worksheet);
            // The copied formulas are linked to the cells they read, as after reading a file.
            targetWorkbook.RecountFormulas();
        }

        public void MoveTo(ExcelWorkbook targetWorkbook)
        {
            MoveTo(targetWorkbook, _Name);
        }

        public void MoveTo(ExcelWorkbook targetWorkbook, string worksheetName)
        {

            // This is captured before Add, which overwrites WorksheetNumber with the sheet's
            // position in the target. The old number is needed to find this sheet's names, its
            // references and its slot in the source workbook.
            int thisWorksheetIndex = WorksheetNumber;
            _Name = worksheetName;
            targetWorkbook._Worksheets.Add(this);
            //move defined names
            CellName oneName;
            // After RemoveAt, i-- keeps the loop on the entry that slid into the removed slot.
            // Note that entries are read with GetCellName(i + 1), while RemoveAt takes i.
            for (int i = 0; i < ParentWbook.defineCellNameList.Count; i++)
            {
                oneName = ParentWbook.defineCellNameList.GetCellName(i + 1);
                if (oneName.worksheetInd == thisWorksheetIndex)
                {
                    // The copy keeps the name and its corners but takes the new WorksheetNumber
                    // that Add set.
                    targetWorkbook.defineCellNameList.Add(new CellName(oneName.name,
                        new ExcelCellAddress(oneName.topLeft.RowIndex, oneName.topLeft.ColumnIndex, WorksheetNumber),
                        new ExcelCellAddress(oneName.bottomRight.RowIndex, oneName.bottomRight.ColumnIndex, WorksheetNumber)));
                    ParentWbook.defineCellNameList.RemoveAt(i--);
                }
            }
            //move 3D: the references to this sheet, found by its number here, take its number there
            RefStructures oneNode;
            // Matching entries are added to the target with the new number at both ends. The
            // source's own entries stay in its list.
            for (short i = 0; i < ParentWbook._3DRefs.CountOfExternSheetRec; i++)
            {
                oneNode = ParentWbook._3DRefs.GetExternSheet(i);
                if (oneNode.IndFirstSheet >= thisWorksheetIndex &&
                   oneNode.IndLastSheet <= thisWorksheetIndex)
                {
                    targetWorkbook._3DRefs.Add(new RefStructures(oneNode.IndSupBookRec, (short)WorksheetNumber, (short)WorksheetNumber));
                }
            }
            // Each picture's image is registered in the target's image list and gets that list's
            // index, replacing its index into the source list.
            for (int i = 0; i < _ExcelPictureList.Count; i++)
                _ExcelPictureList[i]._ImageIndex = targetWorkbook.imageList.AddImage(_ExcelPictureList[i].Image);
            // Removal uses the old number and the old ParentWbook, so ParentWbook is replaced only
            // afterwards. Remove also renumbers the source's later sheets and handles references
            // to this sheet.
            ParentWbook._Worksheets.Remove(thisWorksheetIndex);
            //replase parentWorkbook
            ParentWbook = targetWorkbook;
        }

        public ExcelStyle Style
        {
            get
            {
                return style;
            }
        }
        public string Name
        {
            get
            {
                return _Name;
            }
            // Setting Name directly skips the duplicate-name renaming that the collection's Add
            // applies.
            set
            {
                _Name = value;
            }
        }

        public ExcelCellCollection Cells
        {
            get
            {
                return _Cells;
            }
        }

        public ExcelRowCollection Rows
        {
            get
            {
                return _Rows;
            }
        }

        public ExcelColumnCollection Columns
        {
            get
            {
                return _Columns;
            }
        }

        public int DefaultColumnWidth
        {
            get
            {
                return ColumnWidths.DefColumnWidth;
            }
            // The value is stored as a short, so a value outside the short range wraps when it is
            // cast.
            set
            {
                ColumnWidths.DefColumnWidth = (short)value;
            }
        }

        public ExcelHeaderFooter Header
        {
            get
            {
                return _Header;
            }
            set
            {
                _Header = value;
            }
        }
        public ExcelHeaderFooter Footer
        {
            get
            {
                return _Footer;
            }
            set
            {
                _Footer = value;
            }
        }

        public HorizontalPageBreakCollection HorizontalPageBreaks
        {
            get
            {
                return _HorizontalPageBreaks;
            }
            set
            {
                _HorizontalPageBreaks = value;
            }
        }
        public VerticalPageBreakCollection VerticalPageBreaks
        {
            get
            {
                return _VerticalPageBreaks;
            }
            set
            {
                _VerticalPageBreaks = value;
            }
        }

        public ExcelPictureCollection Pictures
        {
            get
            {
                return _ExcelPictureList;
            }
        }

        public WorksheetOptions ViewOptions
        {
            get
            {
                return _ViewOptions;
            }
        }

        public ExcelWorksheetProtection Protection
        {
            get
            {
                return _ProtectedSheet;
            }
        }

        public ConvertingOptions ConvertingOptions
        {
            get
            {
                return convertingOption;
            }
        }

    }
}
