/*
 * Writes workbooks in the zipped XML format and reads them back, checking that values, formulas,
 * styles, merges, links, headers, page breaks, panes, protection, pictures and charts survive.
 * NewBook builds one workbook with a cell of each kind and AssertBook checks all of it, so the
 * file, stream and address tests share one set of expectations. Edit rewrites one part of a
 * written package by text replacement, so tests can feed the reader markup that the writer never
 * produces. Other tests read files from the Data folder or search uncompressed output for exact
 * markup.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Docs.Excel.Tests
{
    public class XlsxTests
    {
        private static string TempFile(string extension)
        {
            // The "N" format gives the GUID as 32 hex digits with no hyphens, so each call returns
            // a new path in the temp folder.
            return Path.Combine(Path.GetTempPath(), "xlsx-" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// The package with the text <paramref name="from"/> of one entry replaced by <paramref name="to"/>.
        /// </summary>
        private static MemoryStream Edit(byte[] xlsx, string entryName, string from, string to)
        {
            MemoryStream result = new MemoryStream();
            using (ZipInputStream input = new ZipInputStream(new MemoryStream(xlsx)))
            using (ZipOutputStream output = new ZipOutputStream(result) { IsStreamOwner = false })
            {
                ZipEntry entry;
                // Every entry is copied in its original order; only the one named entryName is
                // changed.
                while ((entry = input.GetNextEntry()) != null)
                {
                    MemoryStream data = new MemoryStream();
                    input.CopyTo(data);
                    byte[] bytes = data.ToArray();
                    if (entry.Name == entryName)
                    {
                        string text = Encoding.UTF8.GetString(bytes);
                        // The search text must be present, so a case whose text no longer matches
                        // fails here instead of quietly testing an unedited package.
                        Assert.Contains(from, text);
                        bytes = Encoding.UTF8.GetBytes(text.Replace(from, to));
                    }
                    // A fresh entry that carries only the name is written, so the zip writer
                    // records sizes and checksums for the new bytes.
                    output.PutNextEntry(new ZipEntry(entry.Name));
                    output.Write(bytes, 0, bytes.Length);
                }
            }
            // Rewound so the reader starts at the first entry.
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// A workbook with one cell of each kind of value and formatting the XLSX parts carry.
        /// </summary>
        private static ExcelWorkbook NewBook()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Data");
            // The second sheet is hidden and holds the target of B5's link.
            ExcelWorksheet other = book.Worksheets.Add("Other");
            other.Cells[0, 0].Value = "target";
            other._ViewOptions.isHidden = true;

            // The same text in A1 and A2 gives a repeated shared string that contains characters
            // needing escape.
            ws.Cells[0, 0].Value = "Text & <tag>";
            ws.Cells[0, 1].Value = 1.5;
            ws.Cells[0, 2].Value = true;
            // B1 holds 1.5, so this formula reads back as 6.
            ws.Cells[0, 3].Value = "=B1*4";
            ws.Cells[1, 0].Value = "Text & <tag>";
            ws.Cells[1, 1].Value = -7.0;
            // An entity written as text stays text.
            ws.Cells[1, 2].Value = "&lt; is not <";
            ws.Cells[1, 2].Style.Font.Superscript = true;

            ws.Cells[0, 0].Style.Font.Bold = true;
            ws.Cells[0, 0].Style.Font.Color = Color.Red;
            ws.Cells[0, 0].Style.HorizontalAlignment = TypeOfHAlignment.Center;
            // The first colour, yellow, reads back as BackgroundColor and the second, blue, as
            // PatternForeColor.
            ws.Cells[0, 1].SetFillColorOfCell(Color.Yellow, Color.Blue, TypeOfFillPattern.Solid);
            ws.Cells[0, 1].Style.StringFormat = "0.000";
            ws.Cells[0, 2].SetBordersStyles(TypeOfMultipleBorders.All, TypeOfBorderLine.Double, Color.Green);
            // Rows 2 to 3 and columns 0 to 1: [3, 1] lies inside the merge and [4, 0] just below
            // it.
            ws.Cells[2, 0, 3, 1].IsMerged = true;
            ws.Columns[0].Width = 140;

            // With A1 "Text & <tag>" and B2 -7, this gives "Text & <tag> & -7", whose cached text
            // must be escaped when it is written.
            ws.Cells[0, 4].Value = "=CONCATENATE(A1,\" & \",B2)";
            ws.Protection.IsProtected = true;
            // Protection is on with unlocked-cell selection off; the boolean-words test edits the
            // attribute this writes.
            ws.Protection.SelectUnlockedCells = false;

            ws.Cells[4, 0].Hyperlink.Link = "http://example.com/page";
            ws.Cells[4, 0].Hyperlink.Tooltip = "Open the page, q=1";
            ws.Cells[4, 1].Hyperlink.Link = "Other!A1";
            // The description becomes the cell's value and reads back as "Go".
            ws.Cells[4, 1].Hyperlink.Description = "Go";

            // Characters of more than one UTF-8 byte in the worksheet part.
            ws.Header.DefaultString = "&CОтчёт за месяц";
            ws.Footer.DefaultString = "&RPage &P";
            // The boolean-words test replaces the value this flag is written with.
            ws.Header.IsDifferentFirst = true;
            ws.Header.FirstPageString = "&CFirst";
            ws.HorizontalPageBreaks.Add(10);
            ws.VerticalPageBreaks.Add(3);
            ws.ViewOptions.Panes.FrozenRow = 1;
            return book;
        }

        private static void AssertBook(ExcelWorkbook book)
        {
            ExcelWorksheet ws = book.Worksheets[0];
            Assert.Equal("Data", ws.Name);
            Assert.Equal("Text & <tag>", ws.Cells[0, 0].Value);
            Assert.Equal("Text & <tag>", ws.Cells[1, 0].Value);
            Assert.Equal(1.5, ws.Cells[0, 1].Value);
            Assert.Equal(-7.0, ws.Cells[1, 1].Value);
            Assert.Equal("&lt; is not <", ws.Cells[1, 2].Value);
            Assert.True(ws.Cells[1, 2].Style.Font.Superscript);
            // Value is compared with the bool true, so the boolean cell must read back as a bool
            // and not as text.
            Assert.Equal(true, ws.Cells[0, 2].Value);
            Assert.Equal("=B1*4", ws.Cells[0, 3].FormulaString);
            Assert.Equal(6.0, Convert.ToDouble(ws.Cells[0, 3].Value));
            Assert.Equal("Text & <tag> & -7", ws.Cells[0, 4].Value);
            Assert.True(ws.Protection.IsProtected);
            Assert.False(ws.Protection.SelectUnlockedCells);

            Assert.True(ws.Cells[0, 0].Style.Font.Bold);
            Assert.Equal(Color.Red.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
            Assert.Equal(TypeOfHAlignment.Center, ws.Cells[0, 0].Style.HorizontalAlignment);
            Assert.Equal(TypeOfFillPattern.Solid, ws.Cells[0, 1].Style.PatternFillStyle);
            Assert.Equal(Color.Blue.ToArgb(), ws.Cells[0, 1].Style.PatternForeColor.ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), ws.Cells[0, 1].Style.BackgroundColor.ToArgb());
            Assert.Equal("0.000", ws.Cells[0, 1].Style.StringFormat);
            Assert.Equal(TypeOfBorderLine.Double, ws.Cells[0, 2].Style.Borders.LeftLineStyle);
            Assert.Equal(Color.Green.ToArgb(), ws.Cells[0, 2].Style.Borders.BottomLineColor.ToArgb());
            Assert.True(ws.Cells[3, 1].IsMerged);
            Assert.False(ws.Cells[4, 0].IsMerged);
            Assert.Equal(140, ws.Columns[0].Width);

            Assert.Equal("http://example.com/page", ws.Cells[4, 0].Hyperlink.Link);
            Assert.Equal("Open the page, q=1", ws.Cells[4, 0].Hyperlink.Tooltip);
            Assert.Equal("Other!A1", ws.Cells[4, 1].Hyperlink.Link);
            Assert.Equal("Go", ws.Cells[4, 1].Value);

            Assert.Equal("&CОтчёт за месяц", ws.Header.DefaultString);
            Assert.Equal("&RPage &P", ws.Footer.DefaultString);
            Assert.True(ws.Header.IsDifferentFirst);
            Assert.Equal("&CFirst", ws.Header.FirstPage);
            Assert.Equal(10, ws.HorizontalPageBreaks[0].Row);
            Assert.Equal(3, ws.VerticalPageBreaks[0].Column);
            // IsFrozenPane must turn on from setting FrozenRow alone.
            Assert.True(ws.ViewOptions.Panes.IsFrozenPane);
            Assert.Equal(1, ws.ViewOptions.Panes.FrozenRow);

            Assert.False(ws.ViewOptions.IsHidden);
            // The hidden flag of the second sheet and its cell must both survive.
            Assert.True(book.Worksheets[1].ViewOptions.IsHidden);
            Assert.Equal("target", book.Worksheets[1].Cells[0, 0].Value);
        }

        [Fact]
        public void WriteXlsxToFileAndReadItBack()
        {
            string file = TempFile(".xlsx");
            try
            {
                NewBook().WriteXLSX(file);
                // A file path on both sides, so the write and read overloads that take a path are
                // covered.
                AssertBook(ExcelWorkbook.ReadXLSX(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PrintAreaOfSheetWithApostropheInItsName()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Bob's");
            ws.Cells[0, 0].Value = 1.0;
            ws.ViewOptions.PrintArea.SetPrintArea(0, 0, 3, 2);
            // Uncompressed, so the defined name's text can be found in the raw bytes of the zip.
            book.Options.IsCompressed = false;
            byte[] written = book.WriteXLSX().ToArray();
            // The sheet name is quoted and its apostrophe doubled; rows 0 to 3 and columns 0 to 2
            // become $A$1:$C$4.
            Assert.Contains("'Bob''s'!$A$1:$C$4", Encoding.UTF8.GetString(written));

            int top, left, bottom, right;
            ExcelWorkbook.ReadXLSX(new MemoryStream(written)).Worksheets[0].ViewOptions.PrintArea.GetPrintArea(out top, out left, out bottom, out right);
            Assert.Equal(new[] { 0, 0, 3, 2 }, new[] { top, left, bottom, right });
        }

        /// <summary>
        /// A formula reading a name whose sheet has moved to another workbook cannot be written as
        /// text: it is written as NA(), and its cached #N/A is marked as an error value.
        /// </summary>
        [Fact]
        public void FormulaThatCannotBeWrittenIsAnError()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet data = book.Worksheets.Add("Data");
            ExcelWorksheet prices = book.Worksheets.Add("Prices");
            prices.Cells[0, 0].Value = 5.0;
            prices.Cells[0, 0].DefinedName = "Price";
            data.Cells[0, 0].Value = "=Price*2";
            // Moving Prices into another workbook leaves the name Price pointing at a sheet this
            // workbook no longer has.
            prices.MoveTo(new ExcelWorkbook());

            book.Options.IsCompressed = false;
            // Uncompressed, so the exact cell markup can be found in the written bytes.
            string written = Encoding.UTF8.GetString(book.WriteXLSX().ToArray());
            Assert.Contains("t=\"e\" ><f>NA()</f><v>#N/A</v>", written);
        }

        [Theory]
        [InlineData(true, 8)]
        [InlineData(false, 0)]
        public void WriteXlsxStreamCompressedOrNot(bool compressed, int zipMethod)
        {
            ExcelWorkbook book = NewBook();
            // true must give deflated entries and false stored ones, which the method checks below
            // tell apart.
            book.Options.IsCompressed = compressed;
            MemoryStream stream = book.WriteXLSX();

            // The first local file header of the zip holds the method of its entry at offset 8.
            byte[] bytes = stream.ToArray();
            // 0x04034b50 is the zip local file header signature, "PK" followed by 3 and 4.
            Assert.Equal(0x04034b50, BitConverter.ToInt32(bytes, 0));
            // Method 8 is deflate and method 0 is stored.
            Assert.Equal(zipMethod, BitConverter.ToInt16(bytes, 8));
            // No Zip64 fields (version 4.5), which LibreOffice refuses.
            Assert.True(BitConverter.ToInt16(bytes, 4) < 45);
            // The cached text result of a formula is escaped like any other text.
            Assert.Equal(!compressed, System.Text.Encoding.UTF8.GetString(bytes).Contains("<v>Text &amp; &lt;tag&gt; &amp; -7</v>"));
            // The same stream WriteXLSX returned is read back and checked in full.
            AssertBook(ExcelWorkbook.ReadXLSX(stream));
        }

        [Fact]
        public void ReadXlsxStreamReportsProgressUpTo100()
        {
            float total = 0;
            // The stream from WriteXLSX goes straight to the reader, and the summed percentages
            // must reach 100.
            ExcelWorkbook book = ExcelWorkbook.ReadXLSX(NewBook().WriteXLSX(), (sender, e) => total += e.Percent);
            Assert.Equal(100f, total, 3);
            Assert.Equal(1.5, book.Worksheets[0].Cells[0, 1].Value);
        }

        [Fact]
        public void ReadXlsxFileWithProgress()
        {
            string file = TempFile(".xlsx");
            try
            {
                NewBook().WriteXLSX(file);
                int calls = 0;
                // Only that the handler ran is checked here, not the total it reported.
                AssertBook(ExcelWorkbook.ReadXLSX(file, (sender, e) => calls++));
                Assert.True(calls > 0);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadXlsxFromUri()
        {
            using (LocalServer server = new LocalServer(NewBook().WriteXLSX().ToArray(), "book.xlsx"))
            {
                // The workbook is served under book.xlsx, read by its address and checked in full;
                // the server is disposed after the block.
                AssertBook(ExcelWorkbook.ReadXLSX(server.Address));
            }
        }

        /// <summary>
        /// A workbook with a link in A1 and a picture at B3.
        /// </summary>
        private static ExcelWorkbook PictureBook()
        {
            string image = TempFile(".png");
            // A 40 by 30 bitmap is cleared to blue and saved as PNG, which Pictures.Add then reads
            // by path.
            using (Bitmap bitmap = new Bitmap(40, 30))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Blue);
                bitmap.Save(image, ImageFormat.Png);
            }
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Pictures");
            ws.Cells[0, 0].Value = "with picture";
            ws.Cells[0, 0].Hyperlink.Link = "http://example.com/";
            // SetPosition takes row and then column: row 2 and column 1 is B3.
            ws.Pictures.Add(image).SetPosition(2, 1);
            return book;
        }

        [Fact]
        public void PicturesRoundTrip()
        {
            ExcelWorkbook book = PictureBook();
            // The name and descriptor hold markup characters and quotes, so they must be escaped
            // when written and unescaped when read.
            book.Worksheets[0].Pictures[0].Name = "Logo & <1>";
            book.Worksheets[0].Pictures[0].Descriptor = "\"Blue\" box";
            byte[] written = book.WriteXLSX().ToArray();

            ExcelWorksheet read = ExcelWorkbook.ReadXLSX(new MemoryStream(written)).Worksheets[0];
            Assert.Equal(1, read.Pictures.Count);
            Assert.Equal(PictureType.Image, read.Pictures[0].PictureType);
            Assert.Equal(40, read.Pictures[0].Image.Width);
            // The anchor's From cell must be the row and column given to SetPosition.
            Assert.Equal(2, read.Pictures[0].Anchor.From.Row);
            Assert.Equal(1, read.Pictures[0].Anchor.From.Column);
            Assert.Equal("Logo & <1>", read.Pictures[0].Name);
            Assert.Equal("\"Blue\" box", read.Pictures[0].Descriptor);

            // The drawing's relationship follows the link's and, written without TargetMode, is
            // read as internal.
            Package package = new Package(new MemoryStream(written));
            package.Extract();
            // The sheet part's own relationships are read from the raw package to check their
            // order and target modes.
            var relationships = package.GetPart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative)).GetRelationshipList();
            // Two relationships: the hyperlink's first, external, and the drawing's second,
            // internal.
            Assert.Equal(2, relationships.Count);
            Assert.Equal(TargetMode.External, relationships[0].TargetMode);
            Assert.Equal(TargetMode.Internal, relationships[1].TargetMode);
        }

        /// <summary>
        /// Attributes and elements the schema allows, which the library itself does not write: a
        /// cell's metadata index, a font's condense flag, a picture's title, an inline string of runs.
        /// </summary>
        [Theory]
        [InlineData("xl/worksheets/sheet1.xml", "<c r=\"A1\" ", "<c r=\"A1\" cm=\"1\" ")]
        [InlineData("xl/styles.xml", "<font>", "<font><condense val=\"0\"/>")]
        [InlineData("xl/drawings/drawing1.xml", "<xdr:cNvPr ", "<xdr:cNvPr title=\"Logo\" ")]
        [InlineData("xl/worksheets/sheet1.xml", "t=\"s\" ><v>0</v>", "t=\"inlineStr\" ><is><r><rPr><b/></rPr><t>with </t></r><r><t>picture</t></r></is>")]
        public void ReadXlsxWithOptionalMarkup(string entryName, string from, string to)
        {
            // Each case edits one part of the picture workbook. The inline-string case swaps A1's
            // shared string for two runs whose text joins to the same "with picture", so one set
            // of checks fits every case.
            ExcelWorkbook book = ExcelWorkbook.ReadXLSX(Edit(PictureBook().WriteXLSX().ToArray(), entryName, from, to));
            Assert.Equal("with picture", book.Worksheets[0].Cells[0, 0].Value);
            Assert.Equal(1, book.Worksheets[0].Pictures.Count);
        }

        /// <summary>
        /// Sheet protection options and header flags written as "true" and "false", as LibreOffice
        /// writes them, mean what "1" and "0" mean.
        /// </summary>
        [Fact]
        public void ReadXlsxWithBooleanWordsInSheetSettings()
        {
            byte[] written = NewBook().WriteXLSX().ToArray();
            // Both edits depend on NewBook's part holding these attributes as "1"; Edit fails the
            // test if that text is gone.
            MemoryStream edited = Edit(written, "xl/worksheets/sheet1.xml", "differentFirst=\"1\"", "differentFirst=\"true\"");
            // selectUnlockedCells "true" must read like "1" and leave SelectUnlockedCells false,
            // while formatCells "false" reads as FormatCells true, so each attribute is the
            // inverse of its property.
            edited = Edit(edited.ToArray(), "xl/worksheets/sheet1.xml", "selectUnlockedCells=\"1\"", "selectUnlockedCells=\"true\" formatCells=\"false\"");
            ExcelWorksheet ws = ExcelWorkbook.ReadXLSX(edited).Worksheets[0];
            Assert.True(ws.Header.IsDifferentFirst);
            Assert.False(ws.Protection.SelectUnlockedCells);
            Assert.True(ws.Protection.FormatCells);
        }

        /// <summary>
        /// A chart read from a file is written back as it was, each sheet's chart in a part of its
        /// own, with its name.
        /// </summary>
        [Fact]
        public void ChartsOfTwoSheetsAreKept()
        {
            ExcelWorkbook book = ExcelWorkbook.ReadXLSX(Path.Combine("Data", "LibreOfficeCharts.xlsx"));
            // The new name holds markup characters, so it must survive escaping in the drawing
            // part.
            book.Worksheets[1].Pictures[0].Name = "Sales & <costs>";
            ExcelWorkbook again = ExcelWorkbook.ReadXLSX(book.WriteXLSX());
            Assert.Equal("Sales & <costs>", again.Worksheets[1].Pictures[0].Name);
            for (int i = 0; i < 2; i++)
            {
                ExcelPicture chart = again.Worksheets[i].Pictures[0];
                // Both sheets' charts must still be charts after the write, not plain pictures.
                Assert.Equal(PictureType.Chart, chart.PictureType);
                Assert.NotNull(chart.Chart.ChartXmlDoc);
                // The chart XML after the write must equal the XML first read from the file.
                Assert.Equal(book.Worksheets[i].Pictures[0].Chart.ChartXmlDoc, chart.Chart.ChartXmlDoc);
            }
        }

        /// <summary>
        /// Cells with equal fills share one fill entry after the two fills every styles part
        /// starts with.
        /// </summary>
        [Fact]
        public void EqualFillsAreWrittenOnce()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Fills");
            ws.Cells[0, 0].SetFillColorOfCell(Color.White, Color.Red, TypeOfFillPattern.Solid);
            // A1 and A2 share one solid red fill, and A3's dark-grid fill is a second, different
            // one.
            ws.Cells[1, 0].SetFillColorOfCell(Color.White, Color.Red, TypeOfFillPattern.Solid);
            ws.Cells[1, 0].Value = 2.0;
            ws.Cells[2, 0].SetFillColorOfCell(Color.White, Color.Red, TypeOfFillPattern.DarkGrid);

            ExcelWorkbook read = ExcelWorkbook.ReadXLSX(book.WriteXLSX());
            // XmlFillCollection built from the read XfTable counts distinct fills: the two leading
            // ones plus the solid and the dark-grid fills make 4.
            XmlFillCollection fills = new XmlFillCollection(read.XfTable);
            Assert.Equal(4, fills.Count);
            // The dark-grid pattern must not be merged into the solid fill of equal colours.
            Assert.Equal(TypeOfFillPattern.DarkGrid, read.Worksheets[0].Cells[2, 0].Style.PatternFillStyle);
        }

        /// <summary>
        /// A file written by LibreOffice Calc: shared strings, a formula with its value, a solid
        /// fill, a percent format, borders, alignment, a merged range, a column width, a link, a
        /// comment and a hidden second sheet.
        /// </summary>
        [Fact]
        public void ReadXlsxWrittenByLibreOffice()
        {
            ExcelWorkbook book = ExcelWorkbook.ReadXLSX(Path.Combine("Data", "LibreOffice.xlsx"));
            ExcelWorksheet ws = book.Worksheets[0];
            Assert.Equal("Name", ws.Cells[0, 0].Value);
            Assert.Equal(42.0, ws.Cells[0, 1].Value);
            Assert.Equal(0.25, ws.Cells[0, 2].Value);
            Assert.Equal("=B1*2", ws.Cells[1, 0].FormulaString);
            Assert.Equal(84.0, Convert.ToDouble(ws.Cells[1, 0].Value));
            Assert.Equal("Text & <more>", ws.Cells[1, 1].Value);

            Assert.True(ws.Cells[0, 0].Style.Font.Bold);
            Assert.True(ws.Cells[0, 0].Style.Font.Italic);
            Assert.Equal("Arial", ws.Cells[0, 0].Style.Font.Name);
            Assert.Equal(Color.Red.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
            Assert.Equal(TypeOfFillPattern.Solid, ws.Cells[0, 1].Style.PatternFillStyle);
            // The solid fill's colour must read back as Color.Lime.
            Assert.Equal(Color.Lime.ToArgb(), ws.Cells[0, 1].Style.PatternForeColor.ToArgb());
            Assert.Equal("0.00%", ws.Cells[0, 2].Style.StringFormat);
            Assert.Equal(TypeOfBorderLine.Thin, ws.Cells[0, 2].Style.Borders.LeftLineStyle);
            Assert.Equal(TypeOfBorderLine.Double, ws.Cells[0, 2].Style.Borders.BottomLineStyle);
            Assert.Equal(TypeOfHAlignment.Center, ws.Cells[0, 3].Style.HorizontalAlignment);
            Assert.True(ws.Cells[0, 3].Style.WrapText);
            // [3, 1] lies inside the merged range of the file.
            Assert.True(ws.Cells[3, 1].IsMerged);
            Assert.Equal(140, ws.Columns[0].Width);
            Assert.Equal("http://example.com/", ws.Cells[4, 0].Hyperlink.Link);
            Assert.True(book.Worksheets[1].ViewOptions.IsHidden);
            Assert.Equal(1.5, book.Worksheets[1].Cells[0, 0].Value);

            // Written again, the empty header and footer stay empty, and the comment with its
            // drawing is kept as it was read.
            ExcelWorksheet again = ExcelWorkbook.ReadXLSX(book.WriteXLSX()).Worksheets[0];
            // An empty header reads back as an empty string.
            Assert.Equal("", again.Header.DefaultString);
            // commentsBuffer must not be empty, or the equality below would hold without any
            // comment being kept.
            Assert.NotEmpty(ws.commentsBuffer);
            Assert.Equal(ws.commentsBuffer, again.commentsBuffer);
            // The VML buffer that draws the comment must also match the one first read.
            Assert.Equal(ws.vmlBuffer, again.vmlBuffer);
            Assert.Equal("Text & <more>", again.Cells[1, 1].Value);
        }

        /// <summary>
        /// A file written by openpyxl (one cached formula value and one hexadecimal character
        /// reference added by hand): parts without an XML declaration, an indented theme, a fill
        /// without patternType, absolute sheet targets, inline strings and character references.
        /// </summary>
        [Fact]
        public void ReadXlsxWrittenByOpenPyxl()
        {
            ExcelWorkbook book = ExcelWorkbook.ReadXLSX(Path.Combine("Data", "OpenPyxl.xlsx"));
            ExcelWorksheet ws = book.Worksheets[0];
            Assert.Equal("Name", ws.Cells[0, 0].Value);
            Assert.True(ws.Cells[0, 0].Style.Font.Bold);
            // Text with characters outside ASCII must read back unchanged.
            Assert.Equal("Größe", ws.Cells[0, 1].Value);
            Assert.Equal(1.5, ws.Cells[1, 0].Value);
            Assert.Equal("=A2+B2", ws.Cells[1, 2].FormulaString);
            Assert.Equal(3.5, Convert.ToDouble(ws.Cells[1, 2].Value));
            Assert.Equal(new DateTime(2024, 3, 15), ws.Cells[2, 0].Value);
            Assert.Equal("yyyy-mm-dd", ws.Cells[2, 0].Style.StringFormat);
            // [3, 1] lies inside the merged range of the file.
            Assert.True(ws.Cells[3, 1].IsMerged);
            Assert.Equal("Zweite", book.Worksheets[1].Name);
            Assert.Equal("Straße", book.Worksheets[1].Cells[0, 0].Value);
            Assert.Equal(84.0, Convert.ToDouble(book.Worksheets[1].Cells[1, 0].Value));
        }

        /// <summary>
        /// A package zipped again by hand holds directory entries such as "xl/", which are no parts.
        /// </summary>
        [Fact]
        public void ReadXlsxWithDirectoryEntries()
        {
            MemoryStream zipped = new MemoryStream();
            using (ZipInputStream input = new ZipInputStream(File.OpenRead(Path.Combine("Data", "OpenPyxl.xlsx"))))
            using (ZipOutputStream output = new ZipOutputStream(zipped) { IsStreamOwner = false })
            {
                // The directory entry is written first, before any part, so the reader meets it
                // first and must skip it.
                output.PutNextEntry(new ZipEntry("xl/"));
                ZipEntry entry;
                while ((entry = input.GetNextEntry()) != null)
                {
                    output.PutNextEntry(new ZipEntry(entry.Name));
                    // CopyTo copies the data of the current entry into the entry just opened.
                    input.CopyTo(output);
                }
            }
            zipped.Position = 0;
            // The rewritten package must read as the original does.
            Assert.Equal("Name", ExcelWorkbook.ReadXLSX(zipped).Worksheets[0].Cells[0, 0].Value);
        }

        /// <summary>
        /// Theme colours come from the workbook's own theme, opaque: openpyxl's default font set to
        /// accent 6 (theme index 9), first with a green accent 6 and then with the theme as written.
        /// </summary>
        [Fact]
        public void ThemeColoursAreReadFromTheWorkbook()
        {
            // Points the default font at theme index 9 instead of 1.
            byte[] accent6 = Edit(File.ReadAllBytes(Path.Combine("Data", "OpenPyxl.xlsx")), "xl/styles.xml",
                "<color theme=\"1\"/>", "<color theme=\"9\"/>").ToArray();
            // Then changes the theme's value for that accent to green.
            MemoryStream green = Edit(accent6, "xl/theme/theme1.xml", "val=\"F79646\"", "val=\"00B050\"");
            // The colour read must follow the edited theme, so it comes from the file's own theme
            // and has full opacity.
            Assert.Equal(Color.FromArgb(0x00, 0xB0, 0x50).ToArgb(),
                ExcelWorkbook.ReadXLSX(green).Worksheets[0].Cells[2, 0].Style.Font.Color.ToArgb());
            // Without the theme edit, the theme's own value is read for the same index.
            Assert.Equal(Color.FromArgb(0xF7, 0x96, 0x46).ToArgb(),
                ExcelWorkbook.ReadXLSX(new MemoryStream(accent6)).Worksheets[0].Cells[2, 0].Style.Font.Color.ToArgb());
        }

        [Fact]
        public void CommentsWithAbsoluteTargetsAreReadAndWrittenOn()
        {
            ExcelWorkbook book = ExcelWorkbook.ReadXLSX(Path.Combine("Data", "OpenPyxlComment.xlsx"));
            // The cell next to the comment still reads its number.
            Assert.Equal(42.0, Convert.ToDouble(book.Worksheets[0].Cells[0, 1].Value));
            // Uncompressed, so the comment text and the note marker can be found in the raw bytes.
            book.Options.IsCompressed = false;
            string written = System.Text.Encoding.UTF8.GetString(book.WriteXLSX().ToArray());
            // Both the comment's text and the note shape must appear in the written package.
            Assert.Contains("check this", written);
            Assert.Contains("ObjectType=\"Note\"", written);
        }
    }
}
