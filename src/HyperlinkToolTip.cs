using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// HLINKTOOLTIP record (0x0800): the tooltip of the hyperlink of a cell range.
    /// </summary>
    internal class HyperlinkToolTip
    {
        public int FirstRow;
        public int FirstCol;
        public string ToolTip;

        /// <summary>
        /// Reads the record type repeated in the body, the cell range (first row, last row, first
        /// column, last column), then the null-terminated UTF-16 tooltip.
        /// </summary>
        public HyperlinkToolTip(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                reader.ReadUInt16();    // rt
                FirstRow = reader.ReadUInt16();
                reader.ReadUInt16();
                FirstCol = reader.ReadUInt16();
                reader.ReadUInt16();
                string text = Encoding.Unicode.GetString(biff.Data, 10, biff.Data.Length - 10);
                int end = text.IndexOf('\0');
                ToolTip = end < 0 ? text : text.Substring(0, end);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of HyperlinkToolTip record.", e);
            }
        }
    }
}
