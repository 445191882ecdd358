/*
 * Describes one worksheet column: its index, width, hidden and best-fit flags, style, and the
 * cells that use it. The copy constructor rebuilds the style and every cell against a given
 * worksheet. CreateColTag turns the stored values into an XML col element for a span of columns.
 */
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace Docs.Excel {
    /// <summary>
    /// Представляет дескриптор столбца.
    /// </summary>
    class ColumnDescriptor {
        public int ColumnIndex;
        /// <summary>
        /// Width is kept in 1/256 units; CreateColTag divides it by 256, so 2560 becomes
        /// width="10".
        /// </summary>
        public int ColumnWidth;
        public int Hidden;
        public int bestFit;
        public ExcelStyle columnStyle;
        public List<BasicExcelCell> UsedInCell;
        public ColumnDescriptor (int index, int width, int hidden, ExcelStyle Style) {
            ColumnIndex = index;
            ColumnWidth = width;
            Hidden = hidden;
            columnStyle = Style;
            bestFit = 0;
            UsedInCell = new List<BasicExcelCell> ();
        }

        /// <summary>
        /// Deep copy: the style and each cell are new objects bound to the given worksheet, so the
        /// copy and the prototype share no cells.
        /// </summary>
        public ColumnDescriptor (ColumnDescriptor prototip, ExcelWorksheet worksheet) {
            ColumnIndex = prototip.ColumnIndex;
            ColumnWidth = prototip.ColumnWidth;
            Hidden = prototip.Hidden;
            bestFit = prototip.bestFit;
            columnStyle = new ExcelStyle (prototip.columnStyle);
            UsedInCell = new List<BasicExcelCell> ();
            for (int i = 0; i < prototip.UsedInCell.Count; i++) {
                UsedInCell.Add (new BasicExcelCell (prototip.UsedInCell[i], worksheet));
            }
        }

        /// <summary>
        /// Создаёт тэг col.
        /// </summary>
        public string CreateColTag (int MinInd, int MaxInd) {
            // A fixed en-US culture keeps the decimal point a dot, so 2400/256 is written as
            // "9.375" and never "9,375".
            CultureInfo cultInf = new CultureInfo ("en-US", false);
            StringBuilder sb = new StringBuilder ();
            // Indexes are 0-based in code but 1-based in the tag: MinInd 0 and MaxInd 2 give
            // min="1" max="3".
            sb.Append ("<col min=\"" + (MinInd + 1).ToString () + "\" ");
            sb.Append ("max=\"" + (MaxInd + 1).ToString () + "\" ");
            sb.Append ("width=\"" + (ColumnWidth / 256f).ToString (cultInf) + "\" ");
            // An indXF of 0 leaves out the style attribute.
            if (columnStyle.indXF != 0)
                sb.Append ("style=\"" + columnStyle.indXF.ToString () + "\" ");
            if (Hidden == 1)
                sb.Append ("hidden=\"1\" ");
            if (bestFit == 1)
                sb.Append ("bestFit=\"1\" ");
            // customWidth is always written and closes the element.
            sb.Append ("customWidth=\"1\" />");

            return sb.ToString ();
        }
    }
}
