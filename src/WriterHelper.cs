using System;

namespace Docs.Excel
{
    /// <summary>
    /// Work shared by the XLS, XLSX and HTML writers: the workbook tables a file is written from,
    /// and the escaping of text for XML and HTML.
    /// </summary>
    internal static class WriterHelper
    {
        /// <summary>
        /// Number of rows in one row block. Each block is closed by a DBCELL record.
        /// </summary>
        private const int ROWS_IN_BLOCK = 32;

        /// <summary>
        /// Lowest number format index free for custom formats; lower ones are built in.
        /// </summary>
        private const short FIRST_CUSTOM_FORMAT = 164;

        #region PreparingToWrite

        /// <summary>
        /// Builds the tables a file is written from. The fonts, formats and XFs of the workbook
        /// come first with their indexes kept, so the STYLE records and the base XFs still point at
        /// the right entries; then every style in use (cells, rows, columns) gets its font, format
        /// and XF, added when no equal one exists, and its indXF, indFont and indFormat. Every text
        /// cell gets its shared-string index IndSst, and every run of a rich string its font index.
        /// For XLS (isBiff) each worksheet also gets the DBCELL blocks and the INDEX record its rows
        /// are written with. The print area of each worksheet joins the defined names.
        /// </summary>
        public static void PreparingToWrite(ExcelWorkbook workbook, out ExcelCellFontCollection fonts,
            out FormatCollection formats, out XFCollection xfs, out BoundSheetCollection boundSheets,
            out SST sst, bool isBiff)
        {
            fonts = new ExcelCellFontCollection();
            short[] fontKeys = workbook.Fonts.Keys;
            for (int i = 0; i < fontKeys.Length; i++)
            {
                fonts.AddFont(workbook.Fonts[fontKeys[i]], false);
            }

            formats = new FormatCollection();
            formats.InitStandartFormatTable();
            short[] formatKeys = workbook.Formats.Keys;
            for (int i = 0; i < formatKeys.Length; i++)
            {
                formats.AddFormat(new Format(workbook.Formats.Formats[formatKeys[i]], formatKeys[i]));
            }

            xfs = new XFCollection();
            for (int i = 0; i < workbook.XfTable.Count; i++)
            {
                XF xf = workbook.XfTable[i];
                xf.IndFont = fonts.AddFont(xf.FontItem, true);
                xf.IndFormat = GetFormatIndex(formats, xf.FormatString);
                if (xf.CellStyle == 0)
                {
                    SetAttributesUsed(xf);
                }
                xfs.AddXF(xf);
            }

            boundSheets = new BoundSheetCollection();
            sst = new SST(workbook);
            for (int i = 0; i < workbook._Worksheets.Count; i++)
            {
                ExcelWorksheet worksheet = workbook._Worksheets[i];
                boundSheets.AddBoundSheet(new BoundSheet(worksheet._Name, (byte)(worksheet._ViewOptions.isHidden ? 1 : 0)));
                // A print area is written as a "Print_Area" name; the writers remove these names
                // again once the file is written.
                if (worksheet._ViewOptions.printArea.HasPrintArea)
                {
                    workbook.defineCellNameList.Add(worksheet._ViewOptions.printArea.GetPrintArea());
                }

                ColumnInfoCollection columns = worksheet.ColumnWidths;
                int[] columnIndexes = new int[columns.columnDescriptorList.Count];
                columns.columnDescriptorList.Keys.CopyTo(columnIndexes, 0);
                for (int j = 0; j < columnIndexes.Length; j++)
                {
                    SetStyleIndexes(columns.columnDescriptorList[columnIndexes[j]].columnStyle, fonts, formats, xfs);
                }

                ExcelRow[] rows = worksheet.Rows.GetRows();
                for (int j = 0; j < rows.Length; j++)
                {
                    SetStyleIndexes(rows[j].style, fonts, formats, xfs);
                    BasicExcelCell[] cells = rows[j].GetCells();
                    for (int k = 0; k < cells.Length; k++)
                    {
                        SetStyleIndexes(cells[k]._CellStyle, fonts, formats, xfs);
                        if (cells[k]._CellType == TypeOfCells.LabelSST || cells[k]._CellType == TypeOfCells.Hyperlink)
                        {
                            cells[k].IndSst = sst.AddUserStrings(GetSharedString(cells[k], fonts));
                        }
                    }
                }

                worksheet.Dimension = new Dimension(worksheet);
                if (isBiff)
                {
                    // The writer takes the rows in order, ROWS_IN_BLOCK to a block, and fills in
                    // each block's cell offsets and the INDEX record's DBCELL positions.
                    worksheet.DBCells.Clear();
                    for (int j = 0; j < rows.Length; j += ROWS_IN_BLOCK)
                    {
                        worksheet.DBCells.AddDBCell(new DBCell(Math.Min(ROWS_IN_BLOCK, rows.Length - j)));
                    }
                    worksheet.Index = new Index(worksheet.Dimension.FirstRow, worksheet.Dimension.LastRow,
                        worksheet.DBCells.Count);
                }
            }
        }

        /// <summary>
        /// Puts the style's font and format into the tables and finds or adds its XF, then stores
        /// the three indexes on the style.
        /// </summary>
        private static void SetStyleIndexes(ExcelStyle style, ExcelCellFontCollection fonts, FormatCollection formats,
            XFCollection xfs)
        {
            style.indFont = fonts.AddFont(style.font, true);
            style.indFormat = GetFormatIndex(formats, style.stringFormat);

            XF xf = new XF(style, fonts, formats);
            xf.FontItem = style.font;
            xf.FormatString = style.stringFormat;
            int index = xfs.GetIndex(xf);
            if (index == -1)
            {
                SetAttributesUsed(xf);
                xfs.AddXF(xf);
                index = xfs.Count - 1;
            }
            style.indXF = (short)index;
        }

        /// <summary>
        /// Marks every attribute group of a cell XF as its own rather than its parent style's,
        /// since an XF here always holds the complete formatting.
        /// </summary>
        private static void SetAttributesUsed(XF xf)
        {
            xf.AtrNum = 1;
            xf.AtrFnt = 1;
            xf.AtrAlc = 1;
            xf.AtrBdr = 1;
            xf.AtrPat = 1;
            xf.AtrProt = 1;
        }

        /// <summary>
        /// Index of the format string, adding it under the next free custom index when missing.
        /// </summary>
        private static short GetFormatIndex(FormatCollection formats, string format)
        {
            short index = formats.GetFormatIndex(format);
            if (index == -1)
            {
                index = (short)Math.Max(formats.MaxIndex + 1, FIRST_CUSTOM_FORMAT);
                formats.AddFormat(new Format(format, index));
            }
            return index;
        }

        /// <summary>
        /// The cell's text as a shared string: its rich text when it has any, with the font index
        /// of each run, otherwise its value as one plain run.
        /// </summary>
        private static RichTextString GetSharedString(BasicExcelCell cell, ExcelCellFontCollection fonts)
        {
            if (cell._RichString.Count == 0)
            {
                return new RichTextString(Convert.ToString(cell._Value), cell);
            }
            for (int i = 0; i < cell._RichString.Count; i++)
            {
                RichTextStruct run = cell._RichString[i];
                run.IndFont = fonts.AddFont(run._UsingFont, true);
            }
            return cell._RichString;
        }

        #endregion

        #region Escaping

        /// <summary>
        /// Escapes the characters that may not appear as they are in XML text or in a
        /// double-quoted attribute: &amp;, &lt;, &gt; and the double quote. The ampersand goes
        /// first, so the entities added after it are not escaped again.
        /// </summary>
        public static string XmlValidateString(string value)
        {
            string result = value.Replace("&", "&amp;");
            result = result.Replace("\"", "&quot;");
            result = result.Replace("<", "&lt;");
            return result.Replace(">", "&gt;");
        }

        /// <summary>
        /// Escapes cell text for an HTML page: &amp;, &lt;, &gt; and the double quote, so the text
        /// shows as it is and cannot open a tag.
        /// </summary>
        public static string HtmlValidateString(string value)
        {
            string result = value.Replace("&", "&amp;");
            result = result.Replace("\"", "&quot;");
            result = result.Replace("<", "&lt;");
            return result.Replace(">", "&gt;");
        }

        #endregion
    }
}
