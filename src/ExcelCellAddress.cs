using System;

namespace Docs.Excel
{
    /// <summary>
    /// Position of a cell: zero-based row and column and the number of its worksheet. It is a value
    /// type, so each cell keeps its own copy and the indexes can be shifted in place.
    /// </summary>
    internal struct ExcelCellAddress
    {
        /// <summary>
        /// Zero-based row index: row 1 of the sheet is 0.
        /// </summary>
        public int RowIndex;
        /// <summary>
        /// Zero-based column index: column A is 0.
        /// </summary>
        public int ColumnIndex;
        /// <summary>
        /// Number of the worksheet the cell belongs to.
        /// </summary>
        public int WsheetIndex;

        public ExcelCellAddress(int rowIndex, int columnIndex, int worksheetIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            WsheetIndex = worksheetIndex;
        }

        #region Operators

        /// <summary>
        /// Two addresses are equal when row, column and worksheet are all equal.
        /// </summary>
        public static bool operator ==(ExcelCellAddress a, ExcelCellAddress b)
        {
            return a.RowIndex == b.RowIndex && a.ColumnIndex == b.ColumnIndex && a.WsheetIndex == b.WsheetIndex;
        }

        public static bool operator !=(ExcelCellAddress a, ExcelCellAddress b)
        {
            return !(a == b);
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (!(obj is ExcelCellAddress))
                return false;
            return this == (ExcelCellAddress)obj;
        }

        public override int GetHashCode()
        {
            return (RowIndex * 16411) ^ (ColumnIndex * 31) ^ (WsheetIndex << 24);
        }

        /// <summary>
        /// A1-style text without the worksheet and without '$': row 0, column 0 gives "A1" and row 9,
        /// column 27 gives "AB10".
        /// </summary>
        public override string ToString()
        {
            return ExcelColumn.ColumnIndexToName(ColumnIndex + 1) + (RowIndex + 1).ToString();
        }
    }
}
