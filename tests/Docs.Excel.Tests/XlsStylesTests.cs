/*
 * Round-trips small workbooks through Workbooks.RoundTrip and checks that cell styles, number
 * formats, rich text runs and shared strings come back as written. Tests that take a bool run once
 * per file format, and the bool is passed on to RoundTrip. Other tests check style reset and
 * equality rules in memory, read a binary file from the Data folder, and pin the exact bytes of
 * hyperlink string layouts and the escaping of XML text. Each test builds its own workbook, so no
 * state is shared between them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;
using static Docs.Excel.Tests.Workbooks;

namespace Docs.Excel.Tests
{
    public class XlsStylesTests
    {
        /// <summary>
        /// Each cell below carries one kind of formatting, so a failed check points at the kind
        /// that was lost.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FontsBordersFillsAlignmentAndFormatsSurviveRoundTrip(bool xls)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("Styles");
            ExcelCell font = sheet.Cells[0, 0];
            font.Value = "font";
            font.Style.Font.Bold = true;
            font.Style.Font.Italic = true;
            font.Style.Font.Size = 14;
            font.Style.Font.Color = Color.Red;
            font.Style.Font.Underline = TypeOfUnderline.Single;
            ExcelCell border = sheet.Cells[1, 0];
            border.Value = "border";
            // TypeOfMultipleBorders.All sets every side in one call, so the checks below read the
            // left, bottom and top sides separately from this single setting.
            border.SetBordersStyles(TypeOfMultipleBorders.All, TypeOfBorderLine.Thick, Color.Blue);
            ExcelCell fill = sheet.Cells[2, 0];
            fill.Value = "fill";
            fill.SetFillColorOfCell(Color.Yellow, Color.Yellow, TypeOfFillPattern.Solid);
            ExcelCell align = sheet.Cells[3, 0];
            align.Value = "align";
            align.Style.HorizontalAlignment = TypeOfHAlignment.Center;
            align.Style.VerticalAlignment = TypeOfVAlignment.Top;
            align.Style.WrapText = true;
            ExcelCell builtIn = sheet.Cells[4, 0];
            builtIn.Value = 1234.5;
            // "0.00" is a format Excel numbers as built-in, while the one in A6 is custom with a
            // quoted suffix; both must come back as the same text.
            builtIn.Style.StringFormat = "0.00";
            ExcelCell custom = sheet.Cells[5, 0];
            custom.Value = 2.25;
            custom.Style.StringFormat = "#,##0.000\" kg\"";

            // Only the first sheet is read back. Cells are addressed by row and then column, so
            // [1, 0] is A2.
            ExcelWorksheet read = RoundTrip(workbook, xls).Worksheets[0];

            ExcelCellFont readFont = read.Cells[0, 0].Style.Font;
            Assert.True(readFont.Bold);
            Assert.True(readFont.Italic);
            Assert.Equal(14, readFont.Size);
            // Colours are compared through ToArgb because a Color built from components never
            // equals a named Color such as Color.Red, even with the same ARGB value.
            Assert.Equal(Color.Red.ToArgb(), readFont.Color.ToArgb());
            Assert.Equal(TypeOfUnderline.Single, readFont.Underline);
            // The border cell's font must stay plain: bold set on A1 must not spread to another
            // cell's style.
            Assert.False(read.Cells[1, 0].Style.Font.Bold);
            ExcelCellBorder readBorder = read.Cells[1, 0].Style.Borders;
            Assert.Equal(TypeOfBorderLine.Thick, readBorder.LeftLineStyle);
            Assert.Equal(TypeOfBorderLine.Thick, readBorder.BottomLineStyle);
            Assert.Equal(Color.Blue.ToArgb(), readBorder.TopLineColor.ToArgb());
            Assert.Equal(TypeOfFillPattern.Solid, read.Cells[2, 0].Style.PatternFillStyle);
            Assert.Equal(Color.Yellow.ToArgb(), read.Cells[2, 0].Style.PatternForeColor.ToArgb());
            Assert.Equal(TypeOfHAlignment.Center, read.Cells[3, 0].Style.HorizontalAlignment);
            Assert.Equal(TypeOfVAlignment.Top, read.Cells[3, 0].Style.VerticalAlignment);
            Assert.True(read.Cells[3, 0].Style.WrapText);
            Assert.Equal("0.00", read.Cells[4, 0].Style.StringFormat);
            Assert.Equal(1234.5, read.Cells[4, 0].Value);
            Assert.Equal("#,##0.000\" kg\"", read.Cells[5, 0].Style.StringFormat);
        }

        [Fact]
        public void DefaultStyleStaysDefaultAfterXlsRoundTrip()
        {
            // The default XF keeps Color.Black borders and the system window colours only if the
            // writer gives each colour back the palette index it was read from.
            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.Worksheets.Add("Plain").Cells[0, 0].Value = "plain";

            // true selects the binary format, where colours pass through the palette that the
            // comment above describes.
            ExcelWorksheet read = RoundTrip(workbook, true).Worksheets[0];

            Assert.Equal("plain", read.Cells[0, 0].Value);
            Assert.True(read.Cells[0, 0].Style.IsDefaultStyle);
        }

        [Fact]
        public void ResettingAStyleResetsItsDataFormat()
        {
            ExcelStyle style = new ExcelWorkbook().Worksheets.Add("Plain").Cells[0, 0].Style;
            style.StringFormat = "0.00";
            // Turning IsDefaultStyle on must also drop the "0.00" set just before: the data format
            // has to match that of a freshly made ExcelStyle.
            style.IsDefaultStyle = true;
            Assert.Equal(new ExcelStyle().CellDataFormat, style.CellDataFormat);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RichTextKeepsItsRunsAndFonts(bool xls)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelCell cell = workbook.Worksheets.Add("Rich").Cells[0, 0];
            cell.RichString.Add("plain ", new ExcelCellFont("Arial", 10, Color.Black));
            // The second run differs in size, colour and bold from the first, so after reading its
            // font can be told apart from the first run's.
            cell.RichString.Add("bold", new ExcelCellFont("Arial", 12, Color.Green, true, false, false, TypeOfScript.None, TypeOfUnderline.None));

            ExcelCell readCell = RoundTrip(workbook, xls).Worksheets[0].Cells[0, 0];
            RichTextString read = readCell.RichString;

            // ToString of the rich string and the cell's Value must both give the runs joined in
            // order.
            Assert.Equal("plain bold", read.ToString());
            Assert.Equal("plain bold", readCell.Value);
            // Runs are indexed from the end through Count, so only the last two are pinned: the
            // bold one and the plain one before it.
            RichTextStruct last = read[read.Count - 1];
            Assert.Equal("bold", last.RichString);
            Assert.True(last.UsingFont.Bold);
            Assert.Equal(12, last.UsingFont.Size);
            Assert.False(read[read.Count - 2].UsingFont.Bold);
        }

        [Fact]
        public void RichStringInsertAndClearReachItsCell()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelCell cell = workbook.Worksheets.Add("Rich").Cells[0, 0];
            // Inserting at index 0 into an empty rich string must set the cell's value, which the
            // round trip then reads back.
            cell.RichString.Insert(0, "plain", new ExcelCellFont("Arial", 10, Color.Black));
            Assert.Equal("plain", RoundTrip(workbook).Worksheets[0].Cells[0, 0].Value);
            // Clear must empty the cell itself and not only the run list: IsEmpty turns true and
            // Value reads as an empty string.
            cell.RichString.Clear();
            Assert.True(cell.IsEmpty);
            Assert.Equal("", cell.Value);
        }

        [Fact]
        public void EqualFontsAndRichTextsHashAlikeAndDifferFromNull()
        {
            ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Rich");
            ExcelCellFont font = new ExcelCellFont("Arial", 10, Color.Black);
            ExcelCellFont same = new ExcelCellFont("Arial", 10, Color.Black);
            // A set of two distinct but equal fonts holds a single item only if Equals and
            // GetHashCode agree for equal fonts.
            Assert.Single(new HashSet<ExcelCellFont> { font, same });
            RichTextStruct piece = new RichTextStruct("a", font);
            Assert.Single(new HashSet<RichTextStruct> { piece, new RichTextStruct("a", same) });
            // Comparing a run with null must give false, through both == and Equals.
            Assert.False(piece == null);
            Assert.False(piece.Equals(null));
            sheet.Cells[0, 0].RichString.Add("a", font);
            sheet.Cells[1, 0].RichString.Add("a", same);
            RichTextString text = sheet.Cells[0, 0].RichString;
            // Rich strings of two different cells with equal runs count as one item, so their
            // equality goes by content and not by the owning cell.
            Assert.Single(new HashSet<RichTextString> { text, sheet.Cells[1, 0].RichString });
            Assert.False(text == null);
            Assert.True(text != null);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SharedStringsKeepRepeatsAndALongStringAcrossContinue(bool xls)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("Strings");
            string[] words = { "alpha", "beta", "gamma", "\u0434\u0435\u043b\u044c\u0442\u0430" };
            for (int row = 0; row < 60; row++)
            {
                // row % 4 cycles through the four words, so each is written 15 times over 60 rows,
                // and every repeat must still resolve to the right text.
                sheet.Cells[row, 0].Value = words[row % words.Length];
            }
            // 6000 characters are 12000 bytes, more than one record holds.
            string longText = new string('x', 3000) + new string('\u044f', 3000);
            sheet.Cells[0, 1].Value = longText;
            // The short string after the long one shows that reading resumes at the right place
            // once the long string has been fully read.
            sheet.Cells[1, 1].Value = "after";

            ExcelWorksheet read = RoundTrip(workbook, xls).Worksheets[0];

            for (int row = 0; row < 60; row++)
            {
                Assert.Equal(words[row % words.Length], read.Cells[row, 0].Value);
            }
            Assert.Equal(longText, read.Cells[0, 1].Value);
            Assert.Equal("after", read.Cells[1, 1].Value);
        }

        [Fact]
        public void ReadsStylesAndRichTextFromAnXlsLibreOfficeWrote()
        {
            // LibreOffice stores the format strings and the shared strings as 8-bit characters.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "LibreOfficeStyles.xls");
            // The whole file is read into a MemoryStream and parsed from there; only its first
            // sheet is checked.
            ExcelWorksheet sheet = ExcelWorkbook.ReadXLS(new MemoryStream(File.ReadAllBytes(path))).Worksheets[0];

            Assert.Equal("bold red", sheet.Cells[0, 0].Value);
            Assert.True(sheet.Cells[0, 0].Style.Font.Bold);
            Assert.Equal(Color.Red.ToArgb(), sheet.Cells[0, 0].Style.Font.Color.ToArgb());
            Assert.Equal(2.25, sheet.Cells[1, 0].Value);
            Assert.Equal("0.000\" kg\"", sheet.Cells[1, 0].Style.StringFormat);
            Assert.Equal(TypeOfBorderLine.Thin, sheet.Cells[1, 0].Style.Borders.LeftLineStyle);
            RichTextString rich = sheet.Cells[2, 0].RichString;
            Assert.Equal("plain italic", rich.ToString());
            // Italic is on for the last run and off for the first, so each run's own font is
            // mapped and not only the font of the cell.
            Assert.True(rich[rich.Count - 1].UsingFont.Italic);
            Assert.False(rich[0].UsingFont.Italic);
        }

        [Fact]
        public void HyperlinkStringLayoutsCountWhatTheRecordExpects()
        {
            // Description counts characters with the null; Link counts the bytes of the rest of the
            // URL moniker, including the 24 bytes written after the url. The reader stops at the
            // null, so only other programs see a wrong count.
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0x41, 0, 0, 0 },
                StringFactory.GetUnicodeBytes("A", TypeOfInputString.Description));
            // 28 is the 4 bytes of "A" and its null as 16-bit characters, plus the 24 bytes that
            // the comment above counts in.
            Assert.Equal(new byte[] { 28, 0, 0, 0, 0x41, 0, 0, 0 },
                StringFactory.GetUnicodeBytes("A", TypeOfInputString.Link));
            // NullTerminated writes no count: only the 16-bit character and a 16-bit null.
            Assert.Equal(new byte[] { 0x41, 0, 0, 0 },
                StringFactory.GetUnicodeBytes("A", TypeOfInputString.NullTerminated));
            Assert.Equal(new byte[] { 1, 0, 1, 0x41, 0 },
                StringFactory.GetUnicodeBytes("A", TypeOfInputString.FormulaOrSST));
        }

        [Fact]
        public void XmlValidateStringEscapesMarkup()
        {
            // The XLSX reader takes a bare '&' as it is, so a round trip would not show a missing
            // escape; other programs reject the part.
            Assert.Equal("a&amp;b&lt;c&gt;&quot;", WriterHelper.XmlValidateString("a&b<c>\""));
        }
    }
}
