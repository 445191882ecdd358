/*
 * Serializes one worksheet into a package: it builds the sheetN.xml text in memory, element by
 * element, then creates sibling parts for pictures, comments and VML and links each one to the
 * worksheet part by a relationship whose Id goes into the sheet XML. Each private CreateTag helper
 * returns one element as a string, or an empty string when the sheet has nothing for it, so the
 * main method can append them all without checks. Hyperlinks, drawings and VML add relationships
 * to the worksheet part while its XML is still being written, so that part has to exist before any
 * of them run. Progress is reported in increments that add up to the caller's share: 5% after the
 * header elements, 90% across the rows and 5% at the end.
 */
using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Writes one worksheet as the part xl/worksheets/sheetN.xml, together with the parts it
    /// refers to (drawing, comments, VML), and relates it to the workbook part.
    /// </summary>
    internal static class WorksheetWriter
    {
        /// <summary>
        /// Creates the worksheet part and returns the relationship from the workbook part to it,
        /// whose Id the sheet element of the workbook refers to. progress is this sheet's share
        /// of the workbook's progress; all of it is reported here.
        /// </summary>
        public static Relationship CreateWorksheetPart(ExcelWorksheet worksheet, Package package, Uri workbookUri,
            CompressionOption compression, float progress)
        {
            // WorksheetNumber is zero-based, and the 1-based N taken from it names every part of
            // this sheet, so worksheet 0 writes sheet1.xml, drawing1.xml, comments1.xml and
            // vmlDrawing1.xml.
            int sheetNumber = worksheet.WorksheetNumber + 1;
            Uri uri = new Uri("/xl/worksheets/sheet" + sheetNumber.ToString() + ".xml", UriKind.Relative);
            // The part is created first because hyperlink, drawing and VML relationships are added
            // to it before its data is set.
            PackagePart part = package.CreatePart(uri, UriContentType.CONTENT_TYPE_WORKSHEET, compression);

            // The XML is gathered in memory and handed to the part as a single byte array at the
            // end.
            MemoryStream ms = new MemoryStream();
            StreamWriter writer = new StreamWriter(ms, Encoding.UTF8);
            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
            writer.Write("<worksheet xmlns=\"" + UriContentType.NAMESPACE_SPREADSHEET_MAIN + "\" xmlns:r=\""
                + UriContentType.ATTRIBUTE_R + "\">");

            // The children follow the element order the schema requires.
            writer.Write(CreateTagDimension(worksheet));
            writer.Write(CreateTagSheetViews(worksheet._ViewOptions));
            writer.Write(CreateTagCols(worksheet.ColumnWidths));
            // Example split: with a progress of 20 and 4 rows, this call reports 1, each row then
            // reports 4.5, and the final call reports 1, for 20 in all.
            ReportProgress(worksheet, progress * 0.05f);

            writer.Write("<sheetData>");
            // The same row array is passed later to CreateTagHyperlinks, so the cells are walked
            // twice: once for sheetData and once for links.
            ExcelRow[] rows = worksheet._Rows.GetRows();
            float rowProgress = progress * 0.9f;
            for (int i = 0; i < rows.Length; i++)
            {
                writer.Write(RowWriter.CreateTagRow(rows[i]));
                // Each row reports an equal slice of the 90% share, and inside the loop
                // rows.Length is never zero, so the division is always defined.
                ReportProgress(worksheet, rowProgress / rows.Length);
            }
            // With no rows the loop reports nothing, so the whole row share is reported at once
            // and the total still equals progress.
            if (rows.Length == 0)
                ReportProgress(worksheet, rowProgress);
            writer.Write("</sheetData>");

            // The protection element is present only for a protected sheet.
            if (worksheet._ProtectedSheet.IsProtected)
                writer.Write(worksheet._ProtectedSheet.CreateTagProtection());
            writer.Write(CreateTagMergeCells(GetMergedCells(worksheet)));
            // This call adds an external relationship to the part for every non-bookmark link, so
            // it has to run before the part data is set, and those links receive their Ids ahead
            // of the drawing and VML relationships below.
            writer.Write(CreateTagHyperlinks(rows, part));
            writer.Write("<pageMargins left=\"0.7\" right=\"0.7\" top=\"0.75\" bottom=\"0.75\" header=\"0.3\" footer=\"0.3\"/>");
            // Only landscape is told apart; every other orientation value is written as portrait.
            writer.Write("<pageSetup orientation=\""
                + (worksheet._ViewOptions.orientation == WorksheetOrientation.Landscape ? "landscape" : "portrait") + "\"/>");
            writer.Write(CreateTagHeaderFooter(worksheet._Header, worksheet._Footer));
            writer.Write(CreateTagPageBreaks(worksheet._HorizontalPageBreaks, worksheet._VerticalPageBreaks));

            // A drawing part and its drawing element exist only when the sheet holds pictures.
            if (worksheet._ExcelPictureList.Count > 0)
            {
                Uri uriDrawing = new Uri("../drawings/drawing" + sheetNumber.ToString() + ".xml", UriKind.Relative);
                // The relationship is made before PicturesWriter runs so that its Id can go into
                // the drawing element; the target ../drawings/drawingN.xml resolves from
                // /xl/worksheets/ to /xl/drawings/drawingN.xml.
                Relationship rel = part.CreateRelationship(uriDrawing, TargetMode.Internal, UriContentType.RELATIONSHIP_DRAWING);
                PicturesWriter.Write(worksheet._ExcelPictureList, package, uriDrawing, compression);
                writer.Write("<drawing r:id=\"" + rel.Id + "\"/>");
            }

            // Comments and their VML shapes are kept as the bytes that were read, and written back
            // unchanged.
            if (worksheet.commentsBuffer.Length > 0)
            {
                // From /xl/worksheets/ the relative target ../commentsN.xml resolves to
                // /xl/commentsN.xml, the part created next; comments are linked only by
                // relationship and get no element in the sheet XML.
                Uri uriComments = new Uri("../comments" + sheetNumber.ToString() + ".xml", UriKind.Relative);
                PackagePart partComments = package.CreatePart(new Uri("/xl/comments" + sheetNumber.ToString() + ".xml",
                    UriKind.Relative), UriContentType.CONTENT_TYPE_COMMENTS, compression);
                partComments.PartData = worksheet.commentsBuffer;
                part.CreateRelationship(uriComments, TargetMode.Internal, UriContentType.RELATIONSHIP_COMMENTS);
            }
            if (worksheet.vmlBuffer.Length > 0)
            {
                // The VML target resolves in the same way, to /xl/drawings/vmlDrawingN.vml, but
                // unlike the comments relationship, this one's Id is written into the sheet as the
                // legacyDrawing element.
                Uri uriVml = new Uri("../drawings/vmlDrawing" + sheetNumber.ToString() + ".vml", UriKind.Relative);
                PackagePart partVml = package.CreatePart(new Uri("/xl/drawings/vmlDrawing" + sheetNumber.ToString() + ".vml",
                    UriKind.Relative), UriContentType.CONTENT_TYPE_VML, compression);
                partVml.PartData = worksheet.vmlBuffer;
                Relationship rel = part.CreateRelationship(uriVml, TargetMode.Internal, UriContentType.RELATIONSHIP_VML);
                writer.Write("<legacyDrawing r:id=\"" + rel.Id + "\"/>");
            }

            writer.Write("</worksheet>");
            // Flush has to come before ToArray, or text still buffered in the StreamWriter would
            // be missing from the part data.
            writer.Flush();
            part.PartData = ms.ToArray();
            ms.Close();
            // This last 5%, together with the first 5% and the 90% for rows, reports the whole
            // share given in progress.
            ReportProgress(worksheet, progress * 0.05f);

            // The target is relative to the workbook part: /xl/workbook.xml -> /xl/worksheets/sheetN.xml.
            return package.GetPart(workbookUri).CreateRelationship(
                new Uri("worksheets/sheet" + sheetNumber.ToString() + ".xml", UriKind.Relative),
                TargetMode.Internal, UriContentType.RELATIONSHIP_WORKSHEET);
        }

        /// <summary>
        /// Each call passes an increment, not a running total; the calls made in
        /// CreateWorksheetPart add up to its progress argument.
        /// </summary>
        private static void ReportProgress(ExcelWorksheet worksheet, float percent)
        {
            worksheet.ParentWbook.OnProgress(percent);
        }

        /// <summary>
        /// The used range, from the first filled cell to the last; "A1" for an empty sheet.
        /// </summary>
        private static string CreateTagDimension(ExcelWorksheet worksheet)
        {
            Dimension dimension = new Dimension(worksheet);
            // An empty sheet keeps A1, because the test below needs both a last row and a last
            // column above zero.
            string reference = "A1";
            // LastRow and LastColumn are exclusive, so they already are the 1-based numbers of the
            // last row and column.
            if (dimension.LastRow > 0 && dimension.LastColumn > 0)
            {
                // Example: a first cell at zero-based column 1 and row 2, with an exclusive last
                // column of 4 and last row of 5, covers columns 2 to 4 and rows 3 to 5, written as
                // B3:D5; only the first corner needs the +1.
                reference = ExcelColumn.ColumnIndexToName(dimension.FirstColumn + 1) + (dimension.FirstRow + 1).ToString()
                    + ":" + ExcelColumn.ColumnIndexToName(dimension.LastColumn) + dimension.LastRow.ToString();
            }
            return "<dimension ref=\"" + reference + "\"/>";
        }

        /// <summary>
        /// The one sheet view: grid lines, headings, direction, zoom, frozen panes and the active
        /// cell.
        /// </summary>
        private static string CreateTagSheetViews(WorksheetOptions options)
        {
            StringBuilder tag = new StringBuilder();
            tag.Append("<sheetViews><sheetView");
            // Grid lines and headings get an attribute only when they are turned off, and
            // right-to-left only when it is on.
            if (options.showGridLines == 0)
                tag.Append(" showGridLines=\"0\"");
            if (options.showHeadings == 0)
                tag.Append(" showRowColHeaders=\"0\"");
            if (options.rightToLeft == 1)
                tag.Append(" rightToLeft=\"1\"");
            // A zoom of exactly 100, or one outside 10 to 400 such as 5 or 500, writes no
            // zoomScale attribute at all.
            if (options.zoom != 100 && options.zoom >= 10 && options.zoom <= 400)
                tag.Append(" zoomScale=\"" + options.zoom.ToString() + "\"");
            tag.Append(" workbookViewId=\"0\">");

            ExcelPanes panes = options.panes;
            // A pane element is written only for frozen panes that have a split on at least one
            // axis; a frozen setting with both splits at 0 writes no pane.
            bool hasPane = panes.isFrozen && (panes._xSplit > 0 || panes._ySplit > 0);
            if (hasPane)
            {
                tag.Append("<pane");
                if (panes._xSplit > 0)
                    tag.Append(" xSplit=\"" + panes._xSplit.ToString() + "\"");
                if (panes._ySplit > 0)
                    tag.Append(" ySplit=\"" + panes._ySplit.ToString() + "\"");
                // The active pane name is written here and again in the selection, so that both
                // refer to the same pane.
                tag.Append(" topLeftCell=\"" + panes._TopLeftCell + "\" activePane=\"" + panes.GetActivePane()
                    + "\" state=\"frozen\"/>");
            }
            tag.Append("<selection");
            if (hasPane)
                tag.Append(" pane=\"" + panes.GetActivePane() + "\"");
            // The active cell is also the whole selection, so sqref holds only that one cell.
            tag.Append(" activeCell=\"" + options.activeCell + "\" sqref=\"" + options.activeCell + "\"/>");
            tag.Append("</sheetView></sheetViews>");
            return tag.ToString();
        }

        /// <summary>
        /// One col element per column that has a descriptor; none when no column is set.
        /// </summary>
        private static string CreateTagCols(ColumnInfoCollection columns)
        {
            // With no column descriptors the cols element is left out entirely instead of being
            // written empty.
            if (columns.columnDescriptorList.Count == 0)
                return string.Empty;
            StringBuilder tag = new StringBuilder();
            tag.Append("<cols>");
            foreach (int index in columns.columnDescriptorList.Keys)
            {
                // Each column is written as its own range, with the same index given as both of
                // its bounds.
                tag.Append(columns.columnDescriptorList[index].CreateColTag(index, index));
            }
            tag.Append("</cols>");
            return tag.ToString();
        }

        /// <summary>
        /// The merged ranges of the sheet, each once; the cells themselves carry them.
        /// </summary>
        private static MergedExcelCellsCollection GetMergedCells(ExcelWorksheet worksheet)
        {
            MergedExcelCellsCollection mergedCells = new MergedExcelCellsCollection();
            // A new collection is built on every call, so the row store's own list is left
            // unchanged.
            foreach (MergedExcelCells range in worksheet._Rows.GetMergedCellList().Values)
                mergedCells.AddMergedCells(range);
            return mergedCells;
        }

        private static string CreateTagMergeCells(MergedExcelCellsCollection mergedCells)
        {
            // With no merged ranges, no mergeCells element is written.
            if (mergedCells.Count == 0)
                return string.Empty;
            StringBuilder tag = new StringBuilder();
            tag.Append("<mergeCells count=\"" + mergedCells.Count.ToString() + "\">");
            for (int i = 0; i < mergedCells.Count; i++)
            {
                MergedExcelCells range = mergedCells[i];
                // Range bounds are zero-based and inclusive, so all four get +1: FirstColumn 0,
                // FirstRow 0, LastColumn 2 and LastRow 1 give A1:C2.
                tag.Append("<mergeCell ref=\""
                    + ExcelColumn.ColumnIndexToName(range.FirstColumn + 1) + (range.FirstRow + 1).ToString() + ":"
                    + ExcelColumn.ColumnIndexToName(range.LastColumn + 1) + (range.LastRow + 1).ToString() + "\"/>");
            }
            tag.Append("</mergeCells>");
            return tag.ToString();
        }

        /// <summary>
        /// A link to a place in the workbook is written as location; any other link becomes an
        /// external relationship of the worksheet part, referred to by r:id.
        /// </summary>
        private static string CreateTagHyperlinks(ExcelRow[] rows, PackagePart worksheetPart)
        {
            StringBuilder tag = new StringBuilder();
            for (int i = 0; i < rows.Length; i++)
            {
                BasicExcelCell[] cells = rows[i].GetCells();
                for (int j = 0; j < cells.Length; j++)
                {
                    ExcelCellHyperlink hyperlink = cells[j]._Hyperlink;
                    // The cell type is tested first, so the link object is read only for Hyperlink
                    // cells, and such a cell is skipped when its link type is NONE.
                    if (cells[j]._CellType != TypeOfCells.Hyperlink || hyperlink.TypeOfLink == TypeOfHyperlink.NONE)
                        continue;

                    // The ref names the single cell, converted from zero-based indexes, so column
                    // 0 and row 4 give A5.
                    tag.Append("<hyperlink ref=\"" + ExcelColumn.ColumnIndexToName(cells[j]._CellIndex.ColumnIndex + 1)
                        + (cells[j]._CellIndex.RowIndex + 1).ToString() + "\"");
                    if (hyperlink.TypeOfLink == TypeOfHyperlink.BOOKMARK)
                    {
                        // A bookmark points inside the workbook, so it needs no relationship.
                        tag.Append(" location=\"" + WriterHelper.XmlValidateString(hyperlink.Link) + "\"");
                    }
                    else
                    {
                        // Every external link gets a relationship of its own, so two cells with
                        // the same address receive two different Ids; a Link that is not a
                        // well-formed URI makes the Uri constructor throw.
                        Relationship rel = worksheetPart.CreateRelationship(new Uri(hyperlink.Link, UriKind.RelativeOrAbsolute),
                            TargetMode.External, UriContentType.RELATIONSHIP_HYPERLINK);
                        tag.Append(" r:id=\"" + rel.Id + "\"");
                    }
                    // A null tooltip or description leaves its attribute out, but an empty string
                    // still writes the attribute.
                    if (hyperlink.Tooltip != null)
                        tag.Append(" tooltip=\"" + WriterHelper.XmlValidateString(hyperlink.Tooltip) + "\"");
                    if (hyperlink.Description != null)
                        tag.Append(" display=\"" + WriterHelper.XmlValidateString(hyperlink.Description) + "\"");
                    tag.Append("/>");
                }
            }
            // When no cell qualified, no hyperlinks element is written.
            if (tag.Length == 0)
                return string.Empty;
            return "<hyperlinks>" + tag.ToString() + "</hyperlinks>";
        }

        /// <summary>
        /// The odd-page texts are the default ones; even-page and first-page texts are written only
        /// when the sheet uses them. Header and footer share these two settings.
        /// </summary>
        private static string CreateTagHeaderFooter(ExcelHeaderFooter header, ExcelHeaderFooter footer)
        {
            if (!header.HasHeaderFooter && !footer.HasHeaderFooter)
                return string.Empty;
            // The two flags are combined with a logical or across header and footer, because the
            // element carries each flag only once for both of them.
            bool oddEven = header.IsDifferentOddEven || footer.IsDifferentOddEven;
            bool first = header.IsDifferentFirst || footer.IsDifferentFirst;

            StringBuilder tag = new StringBuilder();
            tag.Append("<headerFooter");
            if (oddEven)
                tag.Append(" differentOddEven=\"1\"");
            if (first)
                tag.Append(" differentFirst=\"1\"");
            tag.Append(">");
            // Texts are written in this order: odd header, odd footer, then the even pair, then
            // the first-page pair; a null or empty text is skipped.
            if (!string.IsNullOrEmpty(header.OddPage))
                tag.Append(HeaderFooterWriter.Write("odd", header));
            if (!string.IsNullOrEmpty(footer.OddPage))
                tag.Append(HeaderFooterWriter.Write("odd", footer));
            // Even-page and first-page texts are dropped when their flag is off, even if those
            // texts are set.
            if (oddEven && !string.IsNullOrEmpty(header.EvenPage))
                tag.Append(HeaderFooterWriter.Write("even", header));
            if (oddEven && !string.IsNullOrEmpty(footer.EvenPage))
                tag.Append(HeaderFooterWriter.Write("even", footer));
            if (first && !string.IsNullOrEmpty(header.FirstPage))
                tag.Append(HeaderFooterWriter.Write("first", header));
            if (first && !string.IsNullOrEmpty(footer.FirstPage))
                tag.Append(HeaderFooterWriter.Write("first", footer));
            tag.Append("</headerFooter>");
            return tag.ToString();
        }

        /// <summary>
        /// Manual breaks, sorted: a row break's id is the first row of the new page, a column
        /// break's id the first column.
        /// </summary>
        private static string CreateTagPageBreaks(HorizontalPageBreakCollection rowBreaks, VerticalPageBreakCollection colBreaks)
        {
            StringBuilder tag = new StringBuilder();
            if (rowBreaks.Count > 0)
            {
                // Sorting reorders the sheet's own break list in place, not a copy of it.
                rowBreaks.pageBreaks.Sort();
                // Every break is written as manual (man="1"), so count and manualBreakCount always
                // hold the same number.
                tag.Append("<rowBreaks count=\"" + rowBreaks.Count.ToString() + "\" manualBreakCount=\""
                    + rowBreaks.Count.ToString() + "\">");
                for (int i = 0; i < rowBreaks.Count; i++)
                    tag.Append("<brk id=\"" + rowBreaks[i].Row.ToString() + "\" max=\"16383\" man=\"1\"/>");
                tag.Append("</rowBreaks>");
            }
            if (colBreaks.Count > 0)
            {
                colBreaks.pageBreaks.Sort();
                tag.Append("<colBreaks count=\"" + colBreaks.Count.ToString() + "\" manualBreakCount=\""
                    + colBreaks.Count.ToString() + "\">");
                for (int i = 0; i < colBreaks.pageBreaks.Count; i++)
                    tag.Append("<brk id=\"" + colBreaks.pageBreaks[i].Column.ToString() + "\" max=\"1048575\" man=\"1\"/>");
                tag.Append("</colBreaks>");
            }
            return tag.ToString();
        }
    }
}
