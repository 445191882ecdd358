using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// A vertical page break: a new page starts at Column, over the rows FirstRow to LastRow.
    /// </summary>
    public class VerticalPageBreak : IComparable
    {
        /// <summary>
        /// Zero-based index of the first column right of the break.
        /// </summary>
        internal int indOfColumn;

        private int firstRow;
        private int lastRow;

        internal VerticalPageBreak()
        {
        }

        /// <summary>
        /// Reads one 6-byte VPAGEBREAK entry: column, first row, last row.
        /// </summary>
        internal VerticalPageBreak(BinaryReader reader)
        {
            indOfColumn = reader.ReadUInt16();
            firstRow = reader.ReadUInt16();
            lastRow = reader.ReadUInt16();
        }

        internal VerticalPageBreak(VerticalPageBreak prototype)
        {
            indOfColumn = prototype.indOfColumn;
            firstRow = prototype.firstRow;
            lastRow = prototype.lastRow;
        }

        /// <summary>
        /// Zero-based index of the first column right of the break.
        /// </summary>
        public int Column
        {
            get { return indOfColumn; }
            set { indOfColumn = value; }
        }

        /// <summary>
        /// First row the break spans.
        /// </summary>
        public int FirstRow
        {
            get { return firstRow; }
            set { firstRow = value; }
        }

        /// <summary>
        /// Last row the break spans; -1 stands for the last row of the sheet.
        /// </summary>
        public int LastRow
        {
            get { return lastRow; }
            set { lastRow = value; }
        }

        /// <summary>
        /// Breaks sort by column, as the VPAGEBREAK record requires.
        /// </summary>
        public int CompareTo(object obj)
        {
            return indOfColumn.CompareTo(((VerticalPageBreak)obj).indOfColumn);
        }
    }
}
