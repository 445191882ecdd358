/*
 * Writes binary workbooks to files and streams, reads them back, and checks values, formulas,
 * layout, sheet options, defined names and hyperlinks, along with the progress events of each read
 * overload. Some tests search the written bytes for a record's hex pattern through
 * BitConverter.ToString, which joins the bytes with hyphens, or walk the records of the Workbook
 * stream inside the compound file. Others feed hand-built records straight to the string-table
 * reader, read binary files from the Data folder, or serve a workbook through a LocalServer and
 * read it by its address. Temporary files are deleted in finally blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Xunit;
using static Docs.Excel.Tests.Workbooks;

namespace Docs.Excel.Tests
{
    public class XlsTests
    {
        [Fact]
        public void WriteXlsToFileReadsBackWithProgressReaching100()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            // Two sheets, so that the sheet names and a cell on the second sheet show that more
            // than one sheet stream is read.
            book.Worksheets.Add("First").Cells[0, 0].Value = "one";
            book.Worksheets.Add("Second").Cells[2, 1].Value = 2.5;
            // A GUID file name keeps test runs from sharing a file, and the finally block removes
            // the file even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
            try
            {
                book.WriteXLS(path);
                float fromFile = 0, fromStream = 0;
                // The handler adds up e.Percent, and the total must come to 100 within three
                // decimals, so each event reports a share of the work and not a running total.
                ExcelWorkbook read = ExcelWorkbook.ReadXLS(path, (s, e) => fromFile += e.Percent);
                // The same file read through the stream overload must report the same total.
                ExcelWorkbook again = ExcelWorkbook.ReadXLS(File.OpenRead(path), (s, e) => fromStream += e.Percent);

                Assert.Equal(100f, fromFile, 3);
                Assert.Equal(100f, fromStream, 3);
                Assert.Equal(new[] { "First", "Second" }, new[] { read.Worksheets[0].Name, read.Worksheets[1].Name });
                // A third read without a handler covers the overload that takes no progress
                // callback.
                Assert.Equal("one", ExcelWorkbook.ReadXLS(path).Worksheets[0].Cells[0, 0].Value);
                Assert.Equal(2.5, again.Worksheets[1].Cells[2, 1].Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RoundTripKeepsValuesAndFormulas()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Values");
            ws.Cells[0, 0].Value = 42;
            ws.Cells[0, 1].Value = -0.125;
            ws.Cells[1, 0].Value = "text";
            ws.Cells[2, 0].Value = true;
            ws.Cells[2, 1].Value = false;
            // The cached error of this formula is what reads back as "#DIV/0!" in Value.
            ws.Cells[3, 0].Value = "=1/0";
            ws.Cells[4, 0].Value = new DateTime(2020, 2, 29);
            ws.Cells[5, 0].Value = "=A1*2";
            ws.Cells[5, 1].Value = "=A2&\"!\"";

            ExcelWorksheet read = RoundTrip(book).Worksheets[0];

            Assert.Equal(42.0, read.Cells[0, 0].Value);
            Assert.Equal(-0.125, read.Cells[0, 1].Value);
            Assert.Equal("text", read.Cells[1, 0].Value);
            // The boolean is compared through ToString with case ignored, so both "True" and
            // "true" match.
            Assert.Equal("true", read.Cells[2, 0].Value.ToString(), true);
            Assert.Equal("false", read.Cells[2, 1].Value.ToString(), true);
            Assert.Equal("#DIV/0!", read.Cells[3, 0].Value);
            Assert.Equal(new DateTime(2020, 2, 29), read.Cells[4, 0].Value);
            Assert.Equal("=A1*2", read.Cells[5, 0].FormulaString);
            // 84 is A1's 42 times 2, and A2's "text" joined with "!" gives the "text!" checked
            // next.
            Assert.Equal(84.0, read.Cells[5, 0].Value);
            Assert.Equal("text!", read.Cells[5, 1].Value);
        }

        [Fact]
        public void RoundTripKeepsLayoutAndSheetOptions()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Layout");
            ws.Cells[0, 0].Value = "merged";
            // The range covers rows 0 to 1 and columns 0 to 2, so [1, 2] is its far corner and [0,
            // 3] lies just outside it.
            ws.Cells[0, 0, 1, 2].IsMerged = true;
            ws.DefaultColumnWidth = 80;
            ws.Columns[1].Width = 150;
            ws.Columns[2].Hidden = true;
            ws.Rows[3].Height = 40;
            // Breaks are added out of order, 10 before 5, and are expected back sorted as 5 and
            // 10.
            ws.HorizontalPageBreaks.Add(10);
            ws.HorizontalPageBreaks.Add(5);
            ws.VerticalPageBreaks.Add(3);
            ws.Header.DefaultString = "Head";
            ws.Footer.DefaultString = "Foot";
            ws.ViewOptions.Orientation = WorksheetOrientation.Landscape;
            ws.ViewOptions.Panes.FrozenRow = 2;
            ws.Protection.IsProtected = true;
            ws.ViewOptions.PrintArea.SetPrintArea(0, 0, 3, 2);
            ExcelWorksheet hidden = book.Worksheets.Add("Hidden");
            hidden.Cells[0, 0].Value = 1;
            // The hidden flag is set through _ViewOptions and read back through
            // ViewOptions.IsHidden.
            hidden._ViewOptions.isHidden = true;

            ExcelWorkbook read = RoundTrip(book);
            ExcelWorksheet rs = read.Worksheets[0];

            Assert.True(rs.Cells[1, 2].IsMerged);
            Assert.False(rs.Cells[0, 3].IsMerged);
            Assert.Equal(150, rs.Columns[1].Width);
            Assert.Equal(80, rs.DefaultColumnWidth);
            // Column 5 was never set, so it takes the default width of 80.
            Assert.Equal(80, rs.Columns[5].Width);
            Assert.True(rs.Columns[2].Hidden);
            Assert.False(rs.Columns[1].Hidden);
            Assert.Equal(40, rs.Rows[3].Height);
            Assert.Equal(new[] { 5, 10 }, new[] { rs.HorizontalPageBreaks[0].Row, rs.HorizontalPageBreaks[1].Row });
            Assert.Equal(3, rs.VerticalPageBreaks[0].Column);
            Assert.Equal("Head", rs.Header.DefaultString);
            Assert.Equal("Foot", rs.Footer.DefaultString);
            Assert.Equal(WorksheetOrientation.Landscape, rs.ViewOptions.Orientation);
            Assert.Equal(2, rs.ViewOptions.Panes.FrozenRow);
            Assert.True(rs.Protection.IsProtected);
            int top, left, bottom, right;
            // GetPrintArea returns top, left, bottom and right through out parameters, in the same
            // order as SetPrintArea's arguments.
            rs.ViewOptions.PrintArea.GetPrintArea(out top, out left, out bottom, out right);
            Assert.Equal(new[] { 0, 0, 3, 2 }, new[] { top, left, bottom, right });
            Assert.False(rs.ViewOptions.IsHidden);
            Assert.True(read.Worksheets[1].ViewOptions.IsHidden);
        }

        [Fact]
        public void RoundTripKeepsProtectionOptionsHeaderTextAndActiveSheet()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            book.Worksheets.Add("First").Cells[0, 0].Value = 1;
            ExcelWorksheet ws = book.Worksheets.Add("Second");
            ws.Protection.IsProtected = true;
            ws.Protection.FormatCells = true;
            ws.Protection.InsertRows = true;
            // The default and first-page headers hold different text, so the default header cannot
            // pass by being read from the first-page one.
            ws.Header.DefaultString = "&Cdefault";
            ws.Header.IsDifferentFirst = true;
            ws.Header.FirstPageString = "&Cfirst";
            // Index 1 makes the second sheet the active one.
            book.Options.ActiveWorksheet = 1;

            // The bytes are kept so that the record pattern below can be searched for in them.
            byte[] bytes = book.WriteXLS().ToArray();
            ExcelWorkbook read = ExcelWorkbook.ReadXLS(new MemoryStream(bytes));
            ExcelWorksheet rs = read.Worksheets[1];

            // FEATHEADR: record type 0x0867 repeated in its header, sheet protection (2), header size -1.
            Assert.Contains("67-08-17-00-67-08-00-00-00-00-00-00-00-00-00-00-02-00-01-FF-FF-FF-FF", BitConverter.ToString(bytes));
            Assert.True(rs.Protection.FormatCells);
            Assert.True(rs.Protection.InsertRows);
            // DeleteRows was never set and must stay off, which shows that the options are kept
            // one by one and are not all turned on together.
            Assert.False(rs.Protection.DeleteRows);
            Assert.Equal("&Cdefault", rs.Header.DefaultString);
            Assert.Equal(1, read.Options.ActiveWorksheet);
        }

        [Fact]
        public void ColumnWidthsMoveWithInsertedAndRemovedColumns()
        {
            ExcelWorksheet ws = new ExcelWorkbook().Worksheets.Add("Columns");
            ws.Columns[1].Width = 100;
            ws.Columns[3].Width = 200;

            // Inserting at 2 moves column 3's width of 200 to column 4 and leaves the new column 2
            // at 64, the width of a column that was never set.
            ws.Columns.Insert(2);
            Assert.Equal(new[] { 100, 64, 64, 200 }, new[] { ws.Columns[1].Width, ws.Columns[2].Width, ws.Columns[3].Width, ws.Columns[4].Width });

            // Removing column 1 drops its 100. Columns 2, 3 and 4 move to 1, 2 and 3, and column 4
            // takes the 64 that column 5 held.
            ws.Columns.Remove(1);
            Assert.Equal(new[] { 64, 64, 200, 64 }, new[] { ws.Columns[1].Width, ws.Columns[2].Width, ws.Columns[3].Width, ws.Columns[4].Width });
        }

        [Fact]
        public void RoundTripKeepsDefinedNamesAndHyperlinks()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Links");
            book.Worksheets.Add("Target").Cells[1, 1].Value = 7;
            ws.Cells[0, 0].Value = 3;
            ws.Cells[0, 0].DefinedName = "Three";
            // The block spans rows 5 to 6 and columns 0 to 1, so its last row index reads 6.
            ws.Cells[5, 0, 6, 1].DefinedName = "Block";
            // This link sits on an empty cell, whose value then reads back as the link text
            // itself.
            ws.Cells[1, 0].Hyperlink.Link = "https://example.org/docs/page.html";
            ws.Cells[1, 0].Hyperlink.Tooltip = "Open the page";
            ws.Cells[2, 0].Value = "Go";
            // A sheet!cell link points to a place in the workbook; the cell keeps its own text
            // "Go" as its value.
            ws.Cells[2, 0].Hyperlink.Link = "Target!B2";
            ws.Cells[2, 0].Hyperlink.Tooltip = "Jump";
            ws.Cells[3, 0].Hyperlink.Link = "Target!A1";
            // A null description must not stop the link from being written and read.
            ws.Cells[3, 0].Hyperlink.Description = null;

            ExcelWorkbook read = RoundTrip(book);
            ExcelWorksheet rs = read.Worksheets[0];

            // Names come back in the order they were defined.
            Assert.Equal(new[] { "Three", "Block" }, read.GetListNamesOfCells());
            Assert.Equal(3.0, read.GetCellByName("Three").Value);
            Assert.Equal(6, read.GetCellByName("Block").LastRowIndex);
            ExcelCellHyperlink url = rs.Cells[1, 0].Hyperlink;
            Assert.Equal("https://example.org/docs/page.html", url.Link);
            Assert.Equal("https://example.org/docs/page.html", rs.Cells[1, 0].Value);
            Assert.Equal("Open the page", url.Tooltip);
            ExcelCellHyperlink mark = rs.Cells[2, 0].Hyperlink;
            Assert.Equal("Target!B2", mark.Link);
            Assert.Equal("Go", rs.Cells[2, 0].Value);
            Assert.Equal("Jump", mark.Tooltip);
            Assert.Equal("Target!A1", rs.Cells[3, 0].Hyperlink.Link);
        }

        [Fact]
        public void InsertedSheetWidensA3DRangeAndCountsOnceInTheSupbook()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet first = book.Worksheets.Add("A");
            book.Worksheets.Add("B").Cells[0, 0].Value = 2;
            first.Cells[0, 0].Value = 1;
            first.Cells[0, 1].Value = "=SUM('A:B'!A1:A2)";

            // Inserting Mid at index 1 puts it between A and B, so the 3D range A:B now covers
            // three sheets.
            book.Worksheets.Insert(1, "Mid");
            book.Worksheets[1].Cells[0, 0].Value = 4;
            byte[] bytes = book.WriteXLS().ToArray();

            // The range A:B now spans Mid too, and the SUPBOOK of the workbook counts 3 sheets.
            ExcelCell read = ExcelWorkbook.ReadXLS(new MemoryStream(bytes)).Worksheets[0].Cells[0, 1];
            // A1 across A, Mid and B holds 1, 4 and 2, and A2 is empty on every sheet, so SUM
            // gives 7.
            Assert.Equal(7.0, read.Value);
            Assert.Equal("=SUM('A:B'!A1:A2)", read.FormulaString);
            Assert.Contains("AE-01-04-00-03-00-01-04", BitConverter.ToString(bytes));
        }

        [Fact]
        public void NamesWrittenAfterASheetIsAddedUseASupbookOfAllSheets()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            book.Worksheets.Add("A").Cells[0, 0].DefinedName = "OnA";
            // This write runs while the workbook has one sheet; the next write must count both
            // sheets and not the one present at the first write.
            book.WriteXLS();
            book.Worksheets.Add("B").Cells[0, 0].DefinedName = "OnB";

            // SUPBOOK of the workbook itself: 2 sheets.
            Assert.Contains("AE-01-04-00-02-00-01-04", BitConverter.ToString(book.WriteXLS().ToArray()));
        }

        [Fact]
        public void StringTableReadsRunsAndPhoneticDataThatGoOnInAContinueRecord()
        {
            // "ab" with two formatting runs, the second in the first CONTINUE; "cd" with 6 bytes of
            // phonetic data, 4 of them in the second CONTINUE.
            byte[] records = {
                0xFC, 0, 19, 0, 2, 0, 0, 0, 2, 0, 0, 0, 2, 0, 0x08, 2, 0, (byte)'a', (byte)'b', 0, 0, 0, 0,
                0x3C, 0, 15, 0, 1, 0, 0, 0, 2, 0, 0x04, 6, 0, 0, 0, (byte)'c', (byte)'d', 0, 0,
                0x3C, 0, 4, 0, 0, 0, 0, 0 };
            MemoryStream stream = new MemoryStream(records);
            GenericBiff biff = new GenericBiff(stream);
            ExcelWorkbook book = new ExcelWorkbook();

            // Runs on a task with a ten-second wait, so a reader that never reaches the end of the
            // records fails the test instead of hanging it.
            Task<SST> read = Task.Run(() => SSTReader.ReadSST(biff, stream, book.Fonts, book));

            Assert.True(read.Wait(10000), "the string table is read to its end");
            Assert.Equal(new[] { "ab", "cd" }, new[] { read.Result.RichStringList[0].ToString(), read.Result.RichStringList[1].ToString() });
            // The stream must end exactly after the last CONTINUE record, with all of its phonetic
            // bytes consumed.
            Assert.Equal(records.Length, stream.Position);
        }

        [Fact]
        public void StringTableRecordsHoldAtMost8224BytesBeforeARichString()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Strings");
            // The totals (8 bytes) and two strings of 3 + 4102 bytes fill the SST record to 8218.
            ws.Cells[0, 0].Value = new string('a', 2051);
            // With 8218 of 8224 bytes used, only 6 remain, so the rich string in A3 must start in
            // a CONTINUE record rather than make the SST longer.
            ws.Cells[1, 0].Value = new string('b', 2051);
            ws.Cells[2, 0].RichString.Add("plain ", new ExcelCellFont("Arial", 10, Color.Black));
            ws.Cells[2, 0].RichString.Add("bold", new ExcelCellFont("Arial", 10, Color.Black, true, false, false, TypeOfScript.None, TypeOfUnderline.None));
            byte[] bytes = book.WriteXLS().ToArray();

            // The Workbook stream is taken out of the compound file and walked one record at a
            // time.
            MemoryStream stream = new CompoundFile(new MemoryStream(bytes)).FindStream("Workbook");
            // Each GenericBiff reads one record, its 4-byte header and its body; the loop stops
            // once fewer bytes than a header remain.
            while (stream.Length - stream.Position >= 4)
                Assert.InRange(new GenericBiff(stream).Length, 0, 8224);
            // Reading the bytes back shows that the rich string, once split, joins again.
            Assert.Equal("plain bold", ExcelWorkbook.ReadXLS(new MemoryStream(bytes)).Worksheets[0].Cells[2, 0].Value);
        }

        [Fact]
        public void TextAddedInPiecesOfOneFontKeepsAllItsTextInXlsx()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelCell cell = book.Worksheets.Add("Pieces").Cells[0, 0];
            cell.RichString.Add("Hello ", new ExcelCellFont("Arial", 10, Color.Black));
            // Two runs with equal fonts; the XML writer must keep the text of both pieces.
            cell.RichString.Add("World", new ExcelCellFont("Arial", 10, Color.Black));

            Assert.Equal("Hello World", RoundTrip(book, false).Worksheets[0].Cells[0, 0].Value);
        }

        /// <summary>
        /// LibreOfficeLinks.xls was made by LibreOffice Calc from a flat ODS: a bold cell on yellow,
        /// a number, a URL link, a link to a cell of the workbook, an error, a boolean, a link to a
        /// relative file, and two column widths.
        /// </summary>
        [Fact]
        public void ReadXlsWrittenByLibreOffice()
        {
            // A relative path, resolved from the test's working directory.
            ExcelWorksheet ws = ExcelWorkbook.ReadXLS(Path.Combine("Data", "LibreOfficeLinks.xls")).Worksheets[0];

            Assert.Equal("Links", ws.Name);
            Assert.Equal("Bold", ws.Cells[0, 0].Value);
            Assert.True(ws.Cells[0, 0].Style.Font.Bold);
            Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), ws.Cells[0, 0].Style.BackgroundColor.ToArgb());
            Assert.False(ws.Cells[0, 1].Style.Font.Bold);
            Assert.Equal(12.5, ws.Cells[0, 1].Value);
            Assert.Equal("https://www.libreoffice.org/", ws.Cells[1, 0].Hyperlink.Link);
            Assert.Equal("Site", ws.Cells[1, 0].Value);
            Assert.Equal("Links!B1", ws.Cells[1, 1].Hyperlink.Link);
            Assert.Equal("Jump", ws.Cells[1, 1].Value);
            Assert.Equal("#DIV/0!", ws.Cells[2, 0].Value);
            Assert.Equal("true", ws.Cells[2, 1].Value);
            // EndsWith leaves open whatever comes before the relative path in the link read back.
            Assert.EndsWith(@"..\docs\other.xls", ws.Cells[3, 0].Hyperlink.Link);
            Assert.Equal(90, ws.Columns[0].Width);
            Assert.Equal(181, ws.Columns[1].Width);
        }

        /// <summary>
        /// LibreOfficeChart.xls was made by LibreOffice Calc from an openpyxl workbook: a bar chart
        /// on the first sheet, whose records sit inside the sheet's, before its WINDOW2 and HLINK.
        /// </summary>
        [Fact]
        public void ReadXlsReadsTheSheetRecordsAfterAChart()
        {
            ExcelWorkbook book = ExcelWorkbook.ReadXLS(Path.Combine("Data", "LibreOfficeChart.xls"));

            // The link comes after the chart's records in the first sheet, and the second sheet
            // comes after that, so both checks show that reading went on past the chart.
            Assert.Equal("https://example.org/", book.Worksheets[0].Cells[0, 3].Hyperlink.Link);
            Assert.Equal("next", book.Worksheets[1].Cells[0, 0].Value);
        }

        [Fact]
        public void ReadXlsFromUri()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            book.Worksheets.Add("Web").Cells[0, 0].Value = "served";
            // LocalServer serves the written bytes under the name book.xls and is disposed when
            // the block ends.
            using (LocalServer server = new LocalServer(book.WriteXLS().ToArray(), "book.xls"))
            {
                float percent = 0;
                ExcelWorkbook read = ExcelWorkbook.ReadXLS(server.Address);
                ExcelWorkbook withProgress = ExcelWorkbook.ReadXLS(server.Address, (s, e) => percent += e.Percent);

                Assert.Equal("served", read.Worksheets[0].Cells[0, 0].Value);
                Assert.Equal("served", withProgress.Worksheets[0].Cells[0, 0].Value);
                // Reading by address must also report progress that adds up to 100.
                Assert.Equal(100f, percent, 3);
            }
        }

        [Fact]
        public void ReadXlsOfMissingFileThrowsArgumentException()
        {
            // Both a file that does not exist and a path of only whitespace must throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadXLS(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls")));
            Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadXLS(" "));
        }
    }
}
