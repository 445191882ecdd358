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
        internal int WorksheetNumber;
        internal ExcelCellCollection _Cells;
        internal ExcelColumnCollection _Columns;
        internal ExcelRowCollection _Rows;
        internal DBCellCollection DBCells;
        internal ExcelPictureCollection _ExcelPictureList;
        internal Index Index;
        internal Dimension Dimension;
        internal Window2 _Window2;
        internal MergedExcelCellsCollection MergeredCells;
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
        internal ConvertingOptions convertingOption;

        internal ExcelWorksheet(string Name, ExcelWorkbook parentWorkbook)
        {
            ParentWbook = parentWorkbook;
            _Name = Name;
            _ExcelPictureList = new ExcelPictureCollection(this);
            MergeredCells = new MergedExcelCellsCollection();
            DBCells = new DBCellCollection();
            ColumnWidths = new ColumnInfoCollection(this);
            HyperlinkList = new List<HyperlinkRecord>();
            ShrFmlaList = new List<SHRFMLA>();
            _VerticalPageBreaks = new VerticalPageBreakCollection();
            _HorizontalPageBreaks = new HorizontalPageBreakCollection();
            _Header = new ExcelHeaderFooter(this, true);
            _Footer = new ExcelHeaderFooter(this, false);
            DefaultColumnWidth = (short)(new DefColWidth().Width * 8);
            Dimension = new Dimension(0, 0, 0, 0);
            _Window2 = new Window2(this);
            _Rows = new ExcelRowCollection(this);
            _Cells = new ExcelCellCollection(this);
            _Columns = new ExcelColumnCollection(this);
            _ViewOptions = new WorksheetOptions(this);
            _ProtectedSheet = new ExcelWorksheetProtection();
            style = new WorksheetStyle(ParentWbook.XfTable[15], this);
            commentsBuffer = new byte[0];
            vmlBuffer = new byte[0];
            note = new List<GenericBiff>();
            convertingOption = new ConvertingOptions();
        }
        internal ExcelWorksheet(ExcelWorksheet prototip, ExcelWorkbook workbook)
        {
            ParentWbook = workbook;
            _Name = prototip._Name;
            style = new WorksheetStyle(prototip.style, this);
            _ExcelPictureList = new ExcelPictureCollection(this, prototip._ExcelPictureList);
            MergeredCells = new MergedExcelCellsCollection(prototip.MergeredCells);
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
            commentsBuffer = prototip.commentsBuffer;
            vmlBuffer = prototip.vmlBuffer;
            note = new List<GenericBiff>();
            for (int i = 0; i < prototip.note.Count; i++)
            {
                note.Add(new GenericBiff(prototip.note[i]));
            }
            convertingOption = new ConvertingOptions();
            convertingOption.snippet = prototip.convertingOption.snippet;
            ExcelRow[] rows = prototip._Rows.GetRows();
            for (int i = 0; i < rows.Length; i++)
            {
                _Rows.Add(new ExcelRow(rows[i], this));
            }

        }

        public void ReadFromDataTable(DataTable DTable)
        {
            ReadFromDataTable(0, 0, DTable, false, true, true);
        }
        public void ReadFromDataTable(int StartRowIndex, int StartColumnIndex, DataTable DTable, bool namedColumns, bool namedDataTable, bool parseValues)
        {
            //Name of DataTable reads to Name of page
            if (DTable.TableName != "")
            {
                if (namedDataTable)
                    Name = DTable.TableName;
            }
            int FirstColumnIndex = StartColumnIndex;
            int rowCount = DTable.Rows.Count;
            int colCount = DTable.Columns.Count;
            //Writing names of columns if it isn't equal index
            if (namedColumns == true)
            {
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
                    if (!drArray[i].IsNull(j))
                    {
                        if (parseValues)
                        {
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
                StartColumnIndex = FirstColumnIndex;
                StartRowIndex++;
                //if trial version - then only 65 rows
                if (i >= 64) break;
            }
        }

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

            if (rows.Length > 0)
            {
                string[] strDataRow;
                BasicExcelCell[] cells;
                int rowsLength = rows.Length;
                for (int i = 0; i < rowsLength; i++)
                {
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
            return WriteToDataTable(FirstRowIndex, FirstColumnIndex, _Rows.LastRow - 1, _Rows.LastColumnIndex - 1);
        }

        public DataTable WriteToDataTable()
        {
            return WriteToDataTable(0, 0, _Rows.LastRow - 1, _Rows.LastColumnIndex - 1);
        }

        public void WriteHTML(string fileName)
        {
            WriteHTML(fileName,Encoding.Default);
        }

        public void WriteHTML(string fileName,Encoding encoding)
        {
            convertingOption.fileName = fileName;
            FileStream fs = File.Create(fileName);
            StreamWriter sw = new StreamWriter(fs, encoding);
            sw.Write(WriteHTML());
            sw.Flush();
            fs.Close();
            convertingOption.fileName = string.Empty;
        }

        public MemoryStream WriteHTML(Encoding encoding)
        {
            byte[] outByteMass = encoding.GetBytes(WriteHTML());
            return new MemoryStream(outByteMass);
        }

        public string WriteHTML()
        {
            return HtmlWriter.Write(this);
        }

        public void CopyTo(ExcelWorkbook targetWorkbook)
        {
            CopyTo(targetWorkbook, _Name);
        }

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

            int thisWorksheetIndex = WorksheetNumber;
            _Name = worksheetName;
            targetWorkbook._Worksheets.Add(this);
            //move defined names
            CellName oneName;
            for (int i = 0; i < ParentWbook.defineCellNameList.Count; i++)
            {
                oneName = ParentWbook.defineCellNameList.GetCellName(i + 1);
                if (oneName.worksheetInd == thisWorksheetIndex)
                {
                    targetWorkbook.defineCellNameList.Add(new CellName(oneName.name,
                        new ExcelCellAddress(oneName.topLeft.RowIndex, oneName.topLeft.ColumnIndex, WorksheetNumber),
                        new ExcelCellAddress(oneName.bottomRight.RowIndex, oneName.bottomRight.ColumnIndex, WorksheetNumber)));
                    ParentWbook.defineCellNameList.RemoveAt(i--);
                }
            }
            //move 3D: the references to this sheet, found by its number here, take its number there
            RefStructures oneNode;
            for (short i = 0; i < ParentWbook._3DRefs.CountOfExternSheetRec; i++)
            {
                oneNode = ParentWbook._3DRefs.GetExternSheet(i);
                if (oneNode.IndFirstSheet >= thisWorksheetIndex &&
                   oneNode.IndLastSheet <= thisWorksheetIndex)
                {
                    targetWorkbook._3DRefs.Add(new RefStructures(oneNode.IndSupBookRec, (short)WorksheetNumber, (short)WorksheetNumber));
                }
            }
            for (int i = 0; i < _ExcelPictureList.Count; i++)
                _ExcelPictureList[i]._ImageIndex = targetWorkbook.imageList.AddImage(_ExcelPictureList[i].Image);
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
                if (Worksheets.Count == 0)
                {
                    throw new ExcelWorksheetIndexException("Can't get worksheet names. The worksheet collection is empty.");
                }
                string[] strArr = new string[Worksheets.Count];
                for (int i = 0; i < Worksheets.Count; ++i)
                {
                    strArr[i] = Worksheets[i].Name;
                }
                return strArr;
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
            int val = 0;
            string newName = NewWorksheet.Name;

            for (int i = 0; i < Worksheets.Count; i++)
            {
                if (Worksheets[i]._Name == newName)
                {
                    val++;
                    if (val == 1)
                        newName = newName + '(' + val.ToString() + ')';
                    else
                    {
                        newName = newName.Substring(0, newName.Length - (val.ToString().Length + 2));
                        newName = newName + '(' + val.ToString() + ')';
                    }
                    i = -1;
                }
            }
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
            byte retVal = 0;
            foreach (ExcelWorksheet es in Worksheets)
            {
                if (es._Name == Name) return retVal;
                retVal++;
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

namespace Docs.Excel
{
    internal class XF
    {
        public ExcelCellFont FontItem;
        public string FormatString = null;
        public byte Locked;
        public byte Hidden;
        public byte CellStyle;
        public byte Prefix;
        public ushort Parent;
        public byte HAlignment;
        public byte Wrapped;
        public byte VAlignment;
        public byte JustLast;
        public byte Rotation;
        public byte Indent;
        public byte ShrinkToFit;
        public byte MergeCell;
        public byte ReadingOrder;
        public byte AtrNum;
        public byte AtrFnt;
        public byte AtrAlc;
        public byte AtrBdr;
        public byte AtrPat;
        public byte AtrProt;
        public byte LeftLineStyle;
        public byte RightLineStyle;
        public byte TopLineStyle;
        public byte BottomLineStyle;
        public Color LeftLineColor;
        public Color RightLineColor;
        public byte Diagonal;
        public Color TopLineColor;
        public Color BottomLineColor;
        public Color DiagonalLineColor;
        public byte DiagonalLineStyle;
        public byte PatternFill;
        public Color PatternForeColor;
        public Color BackGroundColor;
        public byte SXButton;
        public short IndFont;
        public short IndFormat;
        public int IndPatternFill;
        public int IndBorder;
        /// <summary>
        /// DefaultConstructor
        /// </summary>
        public XF(ExcelCellFontCollection Fonts, FormatCollection Formats)
        {
            FontItem = Fonts[0];
            FormatString = Formats[0].FormatString;
            Hidden = 0;
            Locked = 1;
            Rotation = 0;
            VAlignment = 2;
            Wrapped = 0;
            HAlignment = 0;
            MergeCell = 0;
            ShrinkToFit = 0;
            Indent = 0;
            BottomLineStyle = 0;
            TopLineStyle = 0;
            RightLineStyle = 0;
            LeftLineStyle = 0;
            Diagonal = 0;
            RightLineColor = Color.Black;
            LeftLineColor = Color.Black;
            PatternFill = 0;
            DiagonalLineStyle = 0;
            DiagonalLineColor = Color.Black;
            BottomLineColor = Color.Black;
            TopLineColor = Color.Black;
            PatternForeColor = Color.FromKnownColor(KnownColor.ActiveBorder);
            BackGroundColor = Color.FromKnownColor(KnownColor.Window);
        }

        public XF(ExcelStyle Style, ExcelCellFontCollection Fonts, FormatCollection Formats)
        {
            IndFont = Fonts.GetFontIndex(Style.font);
            IndFormat = Formats.GetFormatIndex(Style.stringFormat);
            Hidden = Style.hidden;
            Locked = Style.locked;
            Rotation = (byte)Style.rotation;
            VAlignment = (byte)Style.vAlignment;
            Wrapped = Style.wrapText;
            HAlignment = (byte)Style.hAlignment;
            if (Style.isMerged == true) MergeCell = 1; else MergeCell = 0;
            ShrinkToFit = Style.shrinkToFit;
            Indent = (byte)Style.indent;
            BottomLineStyle = (byte)Style.borders.bottomLineStyle;
            TopLineStyle = (byte)Style.borders.topLineStyle;
            RightLineStyle = (byte)Style.borders.rightLineStyle;
            LeftLineStyle = (byte)Style.borders.leftLineStyle;
            Diagonal = (byte)Style.borders.diagonal;
            RightLineColor = Style.borders.rightLineColor;
            LeftLineColor = Style.borders.leftLineColor;
            PatternFill = (byte)Style.patternFillStyle;
            DiagonalLineStyle = (byte)Style.Borders.diagonalLineStyle;
            DiagonalLineColor = Style.borders.diagonalLineColor;
            BottomLineColor = Style.borders.bottomLineColor;
            TopLineColor = Style.borders.topLineColor;
            PatternForeColor = Style.patternForeColor;
            BackGroundColor = Style.backgroundColor;
        }

        public string CreateTagXf()
        {
            bool alignemntFlag = false;
            bool prorectionFlag = false;
            if ((HAlignment != 0) || (VAlignment != 2) || (Rotation != 0) || (Wrapped != 0))
            {
                alignemntFlag = true;
            }
            if ((Locked == 0) || (Hidden == 1))
            {
                prorectionFlag = true;
            }
            StringBuilder tag = new StringBuilder();
            tag.Append("<xf numFmtId=\"" + IndFormat.ToString());
            if (IndFont > 4) IndFont--;
            tag.Append("\" fontId=\"" + IndFont.ToString());
            tag.Append("\" fillId=\"" + IndPatternFill.ToString());
            tag.Append("\" borderId=\"" + IndBorder.ToString() + "\" xfId=\"0\"");

            if (IndFont != 0)
                tag.Append(" applyFont=\"1\"");
            if (IndFormat != 0)
                tag.Append(" applyNumberFormat=\"1\"");
            if (IndPatternFill != 0)
                tag.Append(" applyFill=\"1\"");
            if (IndBorder != 0)
                tag.Append(" applyBorder=\"1\"");
            if (alignemntFlag)
                tag.Append(" applyAlignment=\"1\"");
            if (prorectionFlag)
                tag.Append(" applyProtection=\"1\"");
            if (alignemntFlag || prorectionFlag)
            {
                tag.Append(">");
                if (alignemntFlag)
                {
                    tag.Append("<alignment");
                    if (HAlignment != 0) tag.Append(" horizontal=\"" + GetHAlignmentName(HAlignment) + '\"');
                    if (VAlignment != 2) tag.Append(" vertical=\"" + GetVAlignmentName(VAlignment) + '\"');
                    if (Rotation != 0) tag.Append(" textRotation=\"" + Rotation.ToString() + '\"');
                    if (Wrapped != 0) tag.Append(" wrapText=\"1\"");
                    tag.Append("/>");
                }
                if ((Locked == 0) || (Hidden == 1))
                    tag.Append("<protection locked=\"" + Locked.ToString() + "\" hidden=\"" + Hidden + "\" />");
                tag.Append("</xf>");
            }
            else
            {
                tag.Append(" />");
            }
            return tag.ToString();
        }

        private string GetHAlignmentName(byte Value)
        {
            switch (Value)
            {
                case 2:
                    return "center";
                case 6:
                    return "centerContinuous";
                case 7:
                    return "distributed";
                case 4:
                    return "fill";
                case 0:
                    return "general";
                case 5:
                    return "justify";
                case 1:
                    return "left";
                case 3:
                    return "right";
            }
            throw new ExcelDataFormatException("incorrect value of horizontal alignment. Value of horizontal alignment = \"" + Value + "\".");
        }

        private string GetVAlignmentName(byte Value)
        {
            switch (Value)
            {
                case 2:
                    return "bottom";
                case 1:
                    return "center";
                case 4:
                    return "distributed";
                case 3:
                    return "justify";
                case 0:
                    return "top";
            }
            throw new ExcelDataFormatException("Unknown value of vertical alignment attribute of xf. Value of vertical alignment attribute = \"" + Value + "\".");
        }

        /// <summary>
        /// Implements comparison operation ==
        /// </summary>
        /// <param name="lhs">Left hand side XF</param>
        /// <param name="rhs">Right hand side XF</param>
        /// <returns>true if identical, otherwize false</returns>
        public static bool operator ==(XF lhs, XF rhs)
        {
            if (lhs.BackGroundColor != rhs.BackGroundColor)
                return false;
            if (lhs.BottomLineColor != rhs.BottomLineColor)
                return false;
            if (lhs.BottomLineStyle != rhs.BottomLineStyle)
                return false;
            if (lhs.CellStyle != rhs.CellStyle)
                return false;
            if (lhs.Diagonal != rhs.Diagonal)
                return false;
            if (lhs.DiagonalLineColor != rhs.DiagonalLineColor)
                return false;
            if (lhs.DiagonalLineStyle != rhs.DiagonalLineStyle)
                return false;
            if (lhs.IndFont != rhs.IndFont)
                return false;
            if (lhs.IndFormat != rhs.IndFormat)
                return false;
            if (lhs.HAlignment != rhs.HAlignment)
                return false;
            if (lhs.Hidden != rhs.Hidden)
                return false;
            if (lhs.Indent != rhs.Indent)
                return false;
            if (lhs.JustLast != rhs.JustLast)
                return false;
            if (lhs.LeftLineColor != rhs.LeftLineColor)
                return false;
            if (lhs.LeftLineStyle != rhs.LeftLineStyle)
                return false;
            if (lhs.Locked != rhs.Locked)
                return false;
            if (lhs.MergeCell != rhs.MergeCell)
                return false;
            if (lhs.Parent != rhs.Parent)
                return false;
            if (lhs.PatternFill != rhs.PatternFill)
                return false;
            if (lhs.PatternForeColor != rhs.PatternForeColor)
                return false;
            if (lhs.ReadingOrder != rhs.ReadingOrder)
                return false;
            if (lhs.RightLineColor != rhs.RightLineColor)
                return false;
            if (lhs.RightLineStyle != rhs.RightLineStyle)
                return false;
            if (lhs.Rotation != rhs.Rotation)
                return false;
            if (lhs.ShrinkToFit != rhs.ShrinkToFit)
                return false;
            if (lhs.TopLineColor != rhs.TopLineColor)
                return false;
            if (lhs.TopLineStyle != rhs.TopLineStyle)
                return false;
            if (lhs.VAlignment != rhs.VAlignment)
                return false;
            if (lhs.Wrapped != rhs.Wrapped)
                return false;
            return true;
        }
        /// <summary>
        /// Implements comparison operation !=
        /// </summary>
        /// <param name="lhs">Left hand side XF</param>
        /// <param name="rhs">Right hand side XF</param>
        /// <returns>false if identical, otherwize true</returns>
        public static bool operator !=(XF lhs, XF rhs)
        {
            if (lhs == rhs) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            XF term;
            try
            {
                term = (XF)obj;
            }
            catch (Exception)
            {
                return false;
            }

            if (this == term)
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    internal class XFCollection
    {
        ArrayList XfTable;

        public XFCollection()
        {
            XfTable = new ArrayList();
        }

        public void AddXF(XF NewXF)
        {
            XfTable.Add(NewXF);
        }

        public void AddRange(ICollection c)
        {
            this.XfTable.AddRange(c);
        }

        public XF this[int Index]
        {
            get
            {
                return (XF)XfTable[Index];
            }
            set
            {
                XfTable[Index] = value;
            }
        }

        public int Count
        {
            get
            {
                return XfTable.Count;
            }
        }

        public int GetIndex(XF Xf)
        {
            int res = -1;
            for (int i = 0; i < XfTable.Count; i++)
                if ((XF)XfTable[i] == Xf)
                {
                    res = i;
                    break;
                }
            return res;
        }
    }
}

namespace Docs.Excel
{
    internal class FatTable
    {
        const int FatSectInHead = 109;
        const byte FatRecordsInSector = 128;

        public List<int> fatTable;

        public FatTable()
        {
            fatTable = new List<int>();
        }

        public FatTable(CompoundFile CompoundFile)
        {

            XlsHeader header = CompoundFile.Header;
            SectorCollection sectorCollection = CompoundFile.Sectors;
            DifTable sectorDif = null;

            fatTable = new List<int>();
            int FatSectNumbers = header.numSectFat;

            if (header.sectDif > 0)
            {
                FatSectNumbers = FatSectInHead;
                sectorDif = new DifTable(CompoundFile);
            }
            //Fat numbers on header
            for (int i = 0; i < FatSectNumbers; i++)
            {
                Sector sector = sectorCollection[header.sectFat[i]];
                for (int j = 0; j < FatRecordsInSector; j++)
                {
                    fatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                }
            }

            // Fat numbers on DIF
            if (header.sectDif > 0)
            {
                for (int i = 0; i < sectorDif.Count; i++)
                {
                    Sector sector = sectorCollection[sectorDif[i]];
                    for (int j = 0; j < FatRecordsInSector; j++)
                    {
                        fatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                    }
                }
            }
        }

        public int this[int number]
        {
            get
            {
                return fatTable[number];
            }
            set
            {
                fatTable[number] = value;
            }
        }

        public void Add(int Value)
        {
            fatTable.Add(Value);
        }

        public int Count
        {
            get
            {
                return fatTable.Count;
            }
        }

        public ArrayList FindChain(int StartNumber)
        {
            ArrayList chain = new ArrayList();
            int number = StartNumber;

            while (fatTable[number] >= 0)
            {
                if (chain.Count >= fatTable.Count)
                    throw new ExcelDataFormatException("Sector chain of the compound file is circular.");
                chain.Add(number);
                number = fatTable[number];
            }

            switch (fatTable[number])
            {
                case -2: //EndOfChain
                    chain.Add(number);
                    break;
                case -4: // FatSect (Fat table sector)
                    break;
                case -3: // DifSect (Dif table sector)
                    break;
                case -1: //FreeSect (free sector)
                    break;
            }
            return chain;
        }

        public MemoryStream GetStream()
        {
            int CountRecordsToWrite = Count * 4;
            MemoryStream retStrm = new MemoryStream(CountRecordsToWrite);
            BinaryWriter bwriter = new BinaryWriter(retStrm);

            for (int i = 0; i < fatTable.Count; i++)
            {
                bwriter.Write(fatTable[i]);
            }

            //round to sector length 
            if (retStrm.Length % 512 != 0)
            {
                int countOfSector = CountRecordsToWrite / 512;
                retStrm.SetLength(512 * (countOfSector + 1));
            }

            //Filling free sectors
            for (int i = CountRecordsToWrite; i < retStrm.Length; i++)
            {
                retStrm.WriteByte(0xFF);
            }

            retStrm.Position = 0;
            return retStrm;
        }
    }
}
