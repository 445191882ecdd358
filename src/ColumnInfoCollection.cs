using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Column descriptors of a worksheet (width, style, visibility) keyed by column index, with the
    /// sheet's default column width. A descriptor is created on first use of its column.
    /// </summary>
    internal class ColumnInfoCollection
    {
        /// <summary>
        /// Number of the last column of a BIFF8 sheet plus one.
        /// </summary>
        private const int BIFF8_COLUMNS = 256;

        private ExcelWorksheet worksheet;

        /// <summary>
        /// Descriptors by column index; ColumnInfoWriter writes one COLINFO record per entry.
        /// </summary>
        internal SortedList<int, ColumnDescriptor> columnDescriptorList;

        /// <summary>
        /// Default column width in 1/256 of a character, as stored in ColumnDescriptor.ColumnWidth.
        /// </summary>
        internal int defaultWidth;

        /// <summary>
        /// Default column width in pixels.
        /// </summary>
        private short defColumnWidth;

        public ColumnInfoCollection(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
            columnDescriptorList = new SortedList<int, ColumnDescriptor>();
        }

        /// <summary>
        /// Copies the prototype's default width and every descriptor for the given worksheet.
        /// </summary>
        public ColumnInfoCollection(ExcelWorksheet worksheet, ColumnInfoCollection prototype)
        {
            this.worksheet = worksheet;
            columnDescriptorList = new SortedList<int, ColumnDescriptor>();
            defaultWidth = prototype.defaultWidth;
            defColumnWidth = prototype.defColumnWidth;
            foreach (KeyValuePair<int, ColumnDescriptor> pair in prototype.columnDescriptorList)
            {
                columnDescriptorList.Add(pair.Key, new ColumnDescriptor(pair.Value, worksheet));
            }
        }

        /// <summary>
        /// Default column width in pixels. Setting it also sets defaultWidth, rounded up so the
        /// width in pixels comes back unchanged: 64 pixels give 2341.
        /// </summary>
        public short DefColumnWidth
        {
            get
            {
                return defColumnWidth;
            }
            set
            {
                defColumnWidth = value;
                defaultWidth = PixelsToWidth(value);
            }
        }

        public ColumnDescriptor this[int columnIndex]
        {
            get
            {
                return GetColumnDescriptor(columnIndex);
            }
        }

        /// <summary>
        /// The descriptors of columns 0 to 255, so that Values[k] is the descriptor of column k.
        /// </summary>
        public IList<ColumnDescriptor> Values
        {
            get
            {
                for (int i = 0; i < BIFF8_COLUMNS; i++)
                {
                    GetColumnDescriptor(i);
                }
                return columnDescriptorList.Values;
            }
        }

        /// <summary>
        /// Returns the column's descriptor, creating one with the default width and a copy of the
        /// worksheet style if the column has none yet.
        /// </summary>
        public ColumnDescriptor GetColumnDescriptor(int columnIndex)
        {
            ColumnDescriptor descriptor;
            if (!columnDescriptorList.TryGetValue(columnIndex, out descriptor))
            {
                descriptor = new ColumnDescriptor(columnIndex, defaultWidth, 0, new ExcelStyle(worksheet.style));
                columnDescriptorList.Add(columnIndex, descriptor);
            }
            return descriptor;
        }

        /// <summary>
        /// Width of the column in pixels; the default width for a column with no descriptor.
        /// </summary>
        public int GetColumnWidth(int columnIndex)
        {
            ColumnDescriptor descriptor;
            if (columnDescriptorList.TryGetValue(columnIndex, out descriptor))
            {
                return descriptor.ColumnWidth * 7 / 256;
            }
            return defColumnWidth;
        }

        /// <summary>
        /// Sets the width of the column in pixels.
        /// </summary>
        public void SetColumnWidth(int columnIndex, int width)
        {
            GetColumnDescriptor(columnIndex).ColumnWidth = PixelsToWidth(width);
        }

        /// <summary>
        /// Stores the descriptors by their column index, replacing any already there.
        /// </summary>
        public void AddRange(ColumnDescriptor[] descriptors)
        {
            foreach (ColumnDescriptor descriptor in descriptors)
            {
                columnDescriptorList[descriptor.ColumnIndex] = descriptor;
            }
        }

        /// <summary>
        /// Inserts a descriptor at the column index; the descriptors from that column on move one
        /// column to the right.
        /// </summary>
        public void InsertColumnDescriptor(int columnIndex, ColumnDescriptor descriptor)
        {
            for (int i = columnDescriptorList.Count - 1; i >= 0 && columnDescriptorList.Keys[i] >= columnIndex; i--)
            {
                ColumnDescriptor moved = columnDescriptorList.Values[i];
                columnDescriptorList.RemoveAt(i);
                moved.ColumnIndex++;
                columnDescriptorList.Add(moved.ColumnIndex, moved);
            }
            descriptor.ColumnIndex = columnIndex;
            columnDescriptorList[columnIndex] = descriptor;
        }

        /// <summary>
        /// Removes the column's descriptor; the descriptors after it move one column to the left.
        /// </summary>
        public void RemoveColumnInfo(int columnIndex)
        {
            columnDescriptorList.Remove(columnIndex);
            int first = 0;
            while (first < columnDescriptorList.Count && columnDescriptorList.Keys[first] < columnIndex)
            {
                first++;
            }
            for (int i = first; i < columnDescriptorList.Count; i++)
            {
                ColumnDescriptor moved = columnDescriptorList.Values[i];
                columnDescriptorList.RemoveAt(i);
                moved.ColumnIndex--;
                columnDescriptorList.Add(moved.ColumnIndex, moved);
            }
        }

        /// <summary>
        /// Pixels to 1/256 of a character at 7 pixels per character, rounded up.
        /// </summary>
        private static int PixelsToWidth(int pixels)
        {
            return (int)Math.Ceiling(pixels * 256 / 7.0);
        }
    }
}
