/*
 * Writes one row in either form: as a binary Row record through WorkbookWriter, or as an XML row
 * element with all its cells for the worksheet part.
 */
using System;
using System.Text;

namespace Docs.Excel{
    internal class RowWriter{
        public static void Write(WorkbookWriter writer, ExcelRow row){
            // The record type and declared length go through NotCryptedWrite, while the row fields
            // go through Write; the length 16 must stay in step with the fields written below.
            writer.NotCryptedWrite(Record.Row);
            writer.NotCryptedWrite((short)16);
            writer.Write((short)row.RowIndex);
            writer.Write((short)row.FirstCol);
            writer.Write((short)row.LastCol);
            writer.Write((short)row.RowHeight);
            writer.Write(0);        //custom format    - not used in write mode
            writer.Write(row.Options.GetOption(row.style.indXF));
            writer.Write(row.style.indXF);
        }

        /// <summary>
        /// Create string to put in the worksheet xml file
        /// </summary>
        /// <param name="row">The current row</param>
        /// <returns>The created string</returns>
        public static string CreateTagRow(ExcelRow row){
            StringBuilder tag = new StringBuilder();

            tag.Append("<row");
            // Row numbers in the XML are 1-based, so RowIndex 0 becomes r="1".
            tag.Append(" r=\"" + (row.RowIndex + 1).ToString() + "\"");

            if (row.Options.ZeroHeight)
                tag.Append(" hidden=\"1\"");

            //height
            if (row.RowHeight != 0xff){
                // Scales Height by 0.75 and rounds half up by hand, e.g. 20 gives 15.0 and
                // ht="15", while 21 gives 15.75, which is raised to 16.75 and truncated to
                // ht="16".
                double height = row.Height * 0.75f;
                double truncated = Math.Truncate(height);
                if (height - truncated >= 0.5) height++;

                tag.Append(" ht=\"" + Math.Truncate(height).ToString() + "\"");
                tag.Append(" customHeight=\"1\"");
            }

            //row style
            if (row.style.indXF != 0){
                // Style index 0 writes no s attribute, so the row keeps the default format.
                tag.Append(" s=\"" + row.style.indXF.ToString() + "\"");
                tag.Append(" customFormat=\"1\"");
            }

            tag.Append(">");

            //write all cells
            BasicExcelCell[] cells = row.GetCells();
            // Cells are appended in the order GetCells returns them, each tag built by
            // BasicExcelCellWriter.
            for (int i = 0; i < cells.Length; i++)
                tag.Append(BasicExcelCellWriter.CreateTagCell(cells[i]));

            tag.Append("</row>");
            return tag.ToString();
        }
    }
}
