using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// A horizontal page break: a new page starts at Row, over the columns FirstColumn to
    /// LastColumn.
    /// </summary>
    public class HorizontalPageBreak : IComparable
    {
        /// <summary>
        /// Zero-based index of the first row below the break.
        /// </summary>
        internal int indOfFirstRow;

        private int firstColumn;
        private int lastColumn;

        internal HorizontalPageBreak()
        {
        }

        /// <summary>
        /// Reads one 6-byte HPAGEBREAK entry: row, first column, last column.
        /// </summary>
        internal HorizontalPageBreak(BinaryReader reader)
        {
            indOfFirstRow = reader.ReadUInt16();
            firstColumn = reader.ReadUInt16();
            lastColumn = reader.ReadUInt16();
        }

        internal HorizontalPageBreak(HorizontalPageBreak prototype)
        {
            indOfFirstRow = prototype.indOfFirstRow;
            firstColumn = prototype.firstColumn;
            lastColumn = prototype.lastColumn;
        }

        /// <summary>
        /// Zero-based index of the first row below the break.
        /// </summary>
        public int Row
        {
            get { return indOfFirstRow; }
            set { indOfFirstRow = value; }
        }

        /// <summary>
        /// First column the break spans.
        /// </summary>
        public int FirstColumn
        {
            get { return firstColumn; }
            set { firstColumn = value; }
        }

        /// <summary>
        /// Last column the break spans.
        /// </summary>
        public int LastColumn
        {
            get { return lastColumn; }
            set { lastColumn = value; }
        }

        /// <summary>
        /// Breaks sort by row, as the HPAGEBREAK record requires.
        /// </summary>
        public int CompareTo(object obj)
        {
            return indOfFirstRow.CompareTo(((HorizontalPageBreak)obj).indOfFirstRow);
        }
    }
}
