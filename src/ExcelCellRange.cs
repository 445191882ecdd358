using System;
using System.Collections.Generic;

namespace Docs.Excel {
    /* ExcelRange and ExcelColumn are simply different appearences to the
     * the same type.  The flag that determines whether it is a row or
     * column has already been filled before the constructor is called */

    /// <summary>
    /// Denotes a specific interval in a worksheet; allows users to access class ExcelCell.
    /// </summary>
    public class ExcelCellRange {
        // Instance variables
        private SortedList<int, BasicExcelCell> ExcelCells;
        /// <summary>
        /// One type serves both rows and columns. With IsRow, RangeIndex is the row and the indexer
        /// takes a column. Otherwise RangeIndex holds the column and the indexer takes a row.
        /// </summary>
        private ExcelWorksheet worksheet;
        private int RangeIndex;
        private ExcelStyle Style;
        private bool IsRow;

        /// <summary>
        /// Ripped constructor that creaetes either a row or column --
        /// to specify this ROW or COL must be passed in as rowFlag.
        /// </summary>
        internal ExcelCellRange (ExcelWorksheet worksheet, ExcelStyle style, int rangeIndex, SortedList<int, BasicExcelCell> cells, bool rowFlag) {
            this.worksheet = worksheet;
            Style = style;
            RangeIndex = rangeIndex;
            IsRow = rowFlag;
            ExcelCells = cells;
        }

        /// <summary>
        /// Copies each attribute from style into cellStyle only where cellStyle still holds its
        /// default marker. The markers are color 0 for borders, 65 for background, 64 for pattern
        /// foreground, 0x7FFF for font color, 0x190 (400) for weight, 0xC8 (200) for height, "Arial
        /// Cyr" for the font, bottom alignment, locked 1 and zeros. A cell explicitly set to one of
        /// those values is overwritten as well.
        /// </summary>
        private void MergedStyle (ExcelStyle cellStyle, ExcelStyle style) {
            if (cellStyle.borders.bottomLineColor == ColorPalette.GetColor (0)) {
                cellStyle.borders.bottomLineColor = style.borders.bottomLineColor;
            }
            if (cellStyle.borders.bottomLineStyle == TypeOfBorderLine.None) {
                cellStyle.borders.bottomLineStyle = style.borders.bottomLineStyle;
            }
            if (cellStyle.borders.diagonal == TypeOfDiagonal.None) {
                cellStyle.borders.diagonal = style.borders.diagonal;
            }
            if (cellStyle.borders.diagonalLineColor == ColorPalette.GetColor (0)) {
                cellStyle.borders.diagonalLineColor = style.borders.diagonalLineColor;
            }
            if (cellStyle.borders.diagonalLineStyle == TypeOfBorderLine.None) {
                cellStyle.borders.diagonalLineStyle = style.borders.diagonalLineStyle;
            }
            if (cellStyle.borders.leftLineColor == ColorPalette.GetColor (0)) {
                cellStyle.borders.leftLineColor = style.borders.leftLineColor;
            }
            if (cellStyle.borders.leftLineStyle == TypeOfBorderLine.None) {
                cellStyle.borders.leftLineStyle = style.borders.leftLineStyle;
            }
            if (cellStyle.borders.rightLineColor == ColorPalette.GetColor (0)) {
                cellStyle.borders.rightLineColor = style.borders.rightLineColor;
            }
            if (cellStyle.borders.rightLineStyle == TypeOfBorderLine.None) {
                cellStyle.borders.rightLineStyle = style.borders.rightLineStyle;
            }
            if (cellStyle.borders.topLineColor == ColorPalette.GetColor (0)) {
                cellStyle.borders.topLineColor = style.borders.topLineColor;
            }
            if (cellStyle.borders.topLineStyle == TypeOfBorderLine.None) {
                cellStyle.borders.topLineStyle = style.borders.topLineStyle;
            }

            if (cellStyle.backgroundColor == ColorPalette.GetColor (65)) {
                cellStyle.backgroundColor = style.backgroundColor;
            }
            if (cellStyle.patternFillStyle == TypeOfFillPattern.None) {
                cellStyle.patternFillStyle = style.patternFillStyle;
            }
            if (cellStyle.patternForeColor == ColorPalette.GetColor (64)) {
                cellStyle.patternForeColor = style.patternForeColor;
            }

            if (cellStyle.font._BoldStyle == 0x0190) {
                cellStyle.font._BoldStyle = style.font._BoldStyle;
            }
            if (cellStyle.font._Color.ToArgb () == ColorPalette.GetColor (0x7FFF).ToArgb ()) {
                cellStyle.font._Color = style.font._Color;
            }
            if (cellStyle.font._Height == 0xC8) {
                cellStyle.font._Height = style.font._Height;
            }
            if (cellStyle.font._Atributes == 0) {
                cellStyle.font._Atributes = style.font._Atributes;
            }
            if (cellStyle.font._Script == TypeOfScript.None) {
                cellStyle.font._Script = style.font._Script;
            }
            if (cellStyle.font._Underline == TypeOfUnderline.None) {
                cellStyle.font._Underline = style.font._Underline;
            }
            if (cellStyle.font._Name == "Arial Cyr") {
                cellStyle.font._Name = style.font._Name;
            }

            if (cellStyle.hAlignment == TypeOfHAlignment.None) {
                cellStyle.hAlignment = style.hAlignment;
            }
            if (cellStyle.vAlignment == TypeOfVAlignment.Bottom) {
                cellStyle.vAlignment = style.vAlignment;
            }
            if (cellStyle.locked == 1) {
                cellStyle.locked = style.locked;
            }
            if (cellStyle.stringFormat == String.Empty) {
                cellStyle.stringFormat = style.stringFormat;
            }
            if (cellStyle.rotation == 0) {
                cellStyle.rotation = style.rotation;
            }
            if (cellStyle.hidden == 0) {
                cellStyle.hidden = style.hidden;
            }
            if (cellStyle.wrapText == 0) {
                cellStyle.wrapText = style.wrapText;
            }
            if (cellStyle.indent == 0) {
                cellStyle.indent = style.indent;
            }
            if (cellStyle.shrinkToFit == 0) {
                cellStyle.shrinkToFit = style.shrinkToFit;
            }
        }

        //Properties
        /// <summary>
        /// Returns ExcelCell. 
        /// </summary>
        public ExcelCell this [int Index] {
            get {
                // Bounds are 0-based: 1048575 = 2^20 - 1 and 16383 = 2^14 - 1. A row's indexer
                // takes a column and a column's indexer takes a row.
                if (!IsRow) {
                    /*First checks to see the row's index validity.*/
                    if (Index < 0 || Index > 1048575) {
                        throw new ExcelRowIndexException ("Incorrect index of ExcelRow.");
                    }
                }
                else {
                    /*First checks to see the column's index validity.*/
                    if (Index < 0 || Index > 16383) {
                        throw new ExcelColumnIndexException ("Incorrect index of ExcelColumn.");
                    }
                }

                List<BasicExcelCell> cells = new List<BasicExcelCell> ();
                if (ExcelCells.ContainsKey (Index)) {
                    // A merged cell returns every cell of its merged area, row by row: a 2×2 merge
                    // yields 4 cells.
                    if (ExcelCells[Index].IsMerged) {
                        int firstRow = ExcelCells[Index].MergedCells.FirstRow;
                        int firstColumn = ExcelCells[Index].MergedCells.FirstColumn;
                        int lastRow = ExcelCells[Index].MergedCells.LastRow;
                        int lastColumn = ExcelCells[Index].MergedCells.LastColumn;
                        for (int RowLoop = firstRow; RowLoop <= lastRow; RowLoop++) {
                            for (int ColumnLoop = firstColumn; ColumnLoop <= lastColumn; ColumnLoop++) {
                                cells.Add (worksheet.Rows[RowLoop][ColumnLoop]);
                            }
                        }
                    }
                    else {
                        cells.Add (ExcelCells[Index]);
                    }
                    return new ExcelCell (worksheet, cells);
                }
                // A missing cell is created with the range style and merged with the column's
                // style in row mode, or the row's style in column mode.
                BasicExcelCell cell;
                if (IsRow) {
                    cell = new BasicExcelCell (Style, worksheet, RangeIndex, Index);
                    MergedStyle (cell._CellStyle, worksheet.ColumnWidths.GetColumnDescriptor (Index).columnStyle);
                    // The new cell is stored in the worksheet, so reading a missing index adds a
                    // cell to the sheet.
                    worksheet.Rows[RangeIndex][Index] = cell;
                }
                else {
                    cell = new BasicExcelCell (Style, worksheet, Index, RangeIndex);
                    MergedStyle (cell._CellStyle, worksheet._Rows[Index].style);
                    worksheet.Rows[Index][RangeIndex] = cell;
                }
                cells.Add (cell);
                return new ExcelCell (worksheet, cells);
            }

            set {
                // The assigned cell's value is written to the cell at Index in this row or column.
                this[Index].Value = value.Value;
            }
        }

        /// <summary>
        /// Если <code>ExcelRow</code> -- возвращает 1,
        /// иначе -- индекс строки последней ячейки диапазона.
        /// </summary>
        public int Heigth {
            get {
                // A row always reports height 1.
                if (IsRow)
                    return 1;
                // Values are ordered by key, so the last one has the highest index. The result is
                // that cell's row index, not a count, and 0 when empty.
                IList<BasicExcelCell> cells = ExcelCells.Values;
                if (cells.Count == 0)
                    return 0;
                else
                    return cells[cells.Count - 1]._CellIndex.RowIndex;
            }
        }

        /// <summary>
        /// Если не строка -- возвращает 1,
        /// иначе -- индекс колонки последней ячейки диапазона.
        /// </summary>
        public int Width {
            get {
                // A column always reports width 1. Otherwise the result is the last cell's column
                // index, not a count.
                if (!IsRow)
                    return 1;
                IList<BasicExcelCell> cells = ExcelCells.Values;
                if (cells.Count == 0)
                    return 0;
                else
                    return cells[cells.Count - 1]._CellIndex.ColumnIndex;
            }
        }
    }
}
