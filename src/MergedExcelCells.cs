using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// One merged range, as stored in a MERGEDCELLS record: zero-based first and last row and first
    /// and last column, all inclusive. It is a value type: every cell of the range holds its own
    /// copy, so the range loops that shift rows or columns move each copy once. The default value
    /// is "not merged".
    /// </summary>
    internal struct MergedExcelCells
    {
        public int FirstRow;
        public int LastRow;
        public int FirstColumn;
        public int LastColumn;
        /// <summary>
        /// True while the range is merged. Clearing it un-merges the cell that holds this copy.
        /// </summary>
        public bool IsMerged;

        /// <summary>
        /// Reads one range of a MERGEDCELLS record: rwFirst, rwLast, colFirst, colLast, each
        /// 16-bit unsigned.
        /// </summary>
        public MergedExcelCells(BinaryReader reader)
        {
            FirstRow = reader.ReadUInt16();
            LastRow = reader.ReadUInt16();
            FirstColumn = reader.ReadUInt16();
            LastColumn = reader.ReadUInt16();
            IsMerged = true;
        }

        public MergedExcelCells(MergedExcelCells prototype)
        {
            FirstRow = prototype.FirstRow;
            LastRow = prototype.LastRow;
            FirstColumn = prototype.FirstColumn;
            LastColumn = prototype.LastColumn;
            IsMerged = prototype.IsMerged;
        }

        public MergedExcelCells(int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            FirstRow = firstRow;
            LastRow = lastRow;
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
            IsMerged = true;
        }
    }
}
