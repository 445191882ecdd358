/*
 * Checks HTML writing. A workbook or a single sheet goes to a string, a file or a stream, with
 * each sheet as one table. Values are escaped, merged cells become rowspan and colspan, and styles
 * become CSS classes or, in a snippet, inline styles. Pictures follow the save mode. Book builds
 * one shared sample with every feature the string test looks for, plus a second sheet of Cyrillic
 * text for the encoding tests. The last tests read the written HTML back to check that values and
 * styles return unchanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace Docs.Excel.Tests
{
    public class HtmlWriteTests
    {
        /// <summary>
        /// Values, a bold red font, a yellow fill, blue thick borders, a 2x2 merge, a hyperlink,
        /// a centred cell and a 150px first column.
        /// </summary>
        private static ExcelWorkbook Book()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("One");
            ws.Cells[0, 0].Value = "Name";
            ws.Cells[0, 0].Style.Font.Bold = true;
            ws.Cells[0, 0].Style.Font.Color = Color.Red;
            ws.Cells[0, 1].Value = 12.5;
            ws.Cells[0, 1].SetFillColorOfCell(Color.Yellow, Color.Yellow, TypeOfFillPattern.Solid);
            ws.Cells[1, 0].Value = "a <b> & c";
            ws.Cells[1, 0, 2, 1].IsMerged = true;
            ws.Cells[3, 0].Value = "border";
            ws.Cells[3, 0].SetBordersStyles(TypeOfMultipleBorders.All, TypeOfBorderLine.Thick, Color.Blue);
            ws.Cells[3, 1].Hyperlink.Link = "http://example.com/?a=1&b=2";
            ws.Cells[3, 1].Hyperlink.Tooltip = "tip";
            ws.Cells[4, 1].Value = "mid";
            ws.Cells[4, 1].Style.HorizontalAlignment = TypeOfHAlignment.Center;
            ws.Columns[0].Width = 150;
            book.Worksheets.Add("Two").Cells[0, 0].Value = "Привет";
            return book;
        }

        /// <summary>
        /// Each call makes its own directory under the temp path, so one test's written files and
        /// pictures never meet another's.
        /// </summary>
        private static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void WorkbookToStringHasValuesStylesSpansLinksAndWidths()
        {
            string html = Book().WriteHTML();

            Assert.StartsWith("<html><head><title></title><style", html);
            Assert.Contains(">Name</td>", html);
            Assert.Contains(">12.5</td>", html);
            // The merged A2:B3 spans two rows and two columns. Its width, 214px, is the first
            // column's 150 plus 64 for the unset second column.
            Assert.Contains("rowspan=\"2\" colspan=\"2\" width =\"214px\"", html);
            // The text is escaped so that its angle brackets and ampersand are not read as markup.
            Assert.Contains(">a &lt;b&gt; &amp; c</td>", html);
            // The ampersand in the link is escaped as well, and the tooltip becomes the title
            // attribute.
            Assert.Contains("<a href=\"http://example.com/?a=1&amp;b=2\" title=\"tip\" >", html);
            Assert.Contains("<td width=\"150px\"", html);
            // Bold is written as font-weight 900, and the red font as its hex value.
            Assert.Contains("font-weight: 900;color: #FF0000;", html);
            Assert.Contains("background-color: #FFFF00;", html);
            // A thick border is written as a 3px solid line.
            Assert.Contains("border-left-style: solid; border-left-width: 3px; border-left-color: #0000FF;", html);
            Assert.Contains("text-align: center;", html);
            Assert.Contains(">Привет</td>", html);
            // There is one table per sheet. Splitting on "<table" gives one more piece than there
            // are tables.
            Assert.Equal(2, html.Split(new[] { "<table" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void NumbersInTheGeneralFormatAreWrittenAsNumbers()
        {
            // LibreOffice stores the format name as "General", in that case.
            string html = ExcelWorkbook.ReadXLS(Path.Combine("Data", "LibreOffice.xls")).WriteHTML();

            Assert.Contains(">1.5</td>", html);
            // The number 1.5 is written as plain text, and the name of its format never reaches
            // the output.
            Assert.DoesNotContain("General", html);
        }

        [Fact]
        public void OneSheetToFileWithEncoding()
        {
            string file = Temp("sheet.html");
            // Only the sheet with index 1, "Two", is written, in Windows-1251, so it must be read
            // back with the same encoding.
            Book().WriteHTML(file, Encoding.GetEncoding(1251), 1);

            string html = File.ReadAllText(file, Encoding.GetEncoding(1251));
            Assert.Contains(">Привет</td>", html);
            Assert.DoesNotContain("Name", html);
            Assert.EndsWith("</table></body></html>", html);
        }

        [Fact]
        public void WorkbookAndSheetToStream()
        {
            ExcelWorkbook book = Book();
            // The stream overloads give the same text as the string ones. One sheet's stream
            // matches the book's output for that sheet's index.
            using (StreamReader reader = new StreamReader(book.WriteHTML(Encoding.UTF8), Encoding.UTF8))
                Assert.Equal(book.WriteHTML(), reader.ReadToEnd());
            using (StreamReader reader = new StreamReader(book.Worksheets[1].WriteHTML(Encoding.Unicode), Encoding.Unicode))
                Assert.Equal(book.WriteHTML(1), reader.ReadToEnd());
        }

        [Fact]
        public void PicturesFollowSavePictureMode()
        {
            ExcelWorkbook book = Book();
            string png = Temp("pic.png");
            using (Bitmap bitmap = new Bitmap(40, 20))
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            book.Worksheets[0].Pictures.Add(png).SetPosition(5, 1);

            // By default pictures are left out.
            Assert.DoesNotContain("<img", book.WriteHTML());

            // Internal mode embeds the picture as a base64 JPEG in a data URI.
            book.ConvertingOptions.SavePictureMode = SavePictureMode.Internal;
            string html = book.WriteHTML();
            Assert.Contains("<img src=\"data:image/jpg;base64, /9j/", html);
            // The picture placed at row 5 and column 1 starts at left 150px, the width of column
            // A. Its top is 85px, which is five rows of 17px. Its size stays 40 by 20.
            Assert.Contains("left: 150px; top: 85px; width: 40px; height: 20px;", html);

            book.ConvertingOptions.SavePictureMode = SavePictureMode.ExternalFile;
            string file = Path.Combine(Path.GetDirectoryName(png), "page.html");
            book.WriteHTML(file);
            string jpg = file + "_" + book.Worksheets[0].Pictures[0].Name + ".jpg";
            Assert.True(File.Exists(jpg));
            Assert.Contains("<img src=\"file://" + jpg + "\"", File.ReadAllText(file));
        }

        [Fact]
        public void SnippetWritesInlineStylesAndShowGridDecidesBorders()
        {
            ExcelWorkbook book = Book();
            book.ConvertingOptions.Snippet = true;
            string html = book.WriteHTML();
            // A snippet is only the table, with no page head. Every style is written inline, so no
            // class attribute appears.
            Assert.StartsWith("<table", html);
            Assert.DoesNotContain("class=", html);
            Assert.Contains("style=\"font-family: ", html);
            Assert.Contains("border-top-color: #0000FF;", html);

            // Without the grid no border-top is written at all, not even for the thick blue
            // borders set in Book.
            book.ConvertingOptions.ShowGrid = false;
            Assert.DoesNotContain("border-top", book.WriteHTML());
        }

        [Fact]
        public void BorderSideWithoutLineKeepsTheNeighboursColour()
        {
            // The cell above has no bottom line; its default colour must not replace the blue top.
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("S");
            ws.Cells[0, 0].Value = "above";
            ws.Cells[1, 0].SetBordersStyles(TypeOfMultipleBorders.Top, TypeOfBorderLine.Thin, Color.Blue);

            string html = book.WriteHTML();
            // A2's top line is blue, and the bottom of A1 above it is written in the same blue,
            // since the two sides meet at one edge.
            Assert.Contains("border-top-color: #0000FF;", html);
            Assert.Contains("border-bottom-color: #0000FF;", html);
        }

        [Fact]
        public void WrittenHtmlReadsBackWithValuesAndStyles()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet sheet = book.Worksheets.Add("S");
            sheet.Cells[0, 0].Value = "Name";
            sheet.Cells[0, 0].Style.Font.Bold = true;
            sheet.Cells[0, 0].Style.Font.Color = Color.Red;
            sheet.Cells[0, 1].Value = 12.5;
            sheet.Cells[0, 1].SetFillColorOfCell(Color.Yellow, Color.Yellow, TypeOfFillPattern.Solid);
            sheet.Cells[1, 0].Value = "a <b> & c";
            sheet.Cells[1, 0].SetBordersStyles(TypeOfMultipleBorders.All, TypeOfBorderLine.Medium, Color.Blue);

            // The workbook is written to HTML and read straight back from that string.
            ExcelWorksheet ws = ExcelWorkbook.ReadHTML(book.WriteHTML()).Worksheets[0];

            Assert.Equal("Name", ws.Cells[0, 0].Value);
            Assert.True(ws.Cells[0, 0].Style.Font.Bold);
            Assert.Equal(Color.Red.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
            // The number returns as the text "12.5", and the cell comes back right-aligned
            // although no alignment was set.
            Assert.Equal("12.5", ws.Cells[0, 1].Value);
            Assert.Equal(TypeOfFillPattern.Solid, ws.Cells[0, 1].Style.PatternFillStyle);
            Assert.Equal(Color.Yellow.ToArgb(), ws.Cells[0, 1].Style.PatternForeColor.ToArgb());
            Assert.Equal(TypeOfHAlignment.Right, ws.Cells[0, 1].Style.HorizontalAlignment);
            Assert.Equal("a <b> & c", ws.Cells[1, 0].Value);
            Assert.Equal(TypeOfBorderLine.Medium, ws.Cells[1, 0].Style.Borders.LeftLineStyle);
            Assert.Equal(Color.Blue.ToArgb(), ws.Cells[1, 0].Style.Borders.LeftLineColor.ToArgb());
            // Bold on one cell does not spread to its neighbour.
            Assert.False(ws.Cells[0, 1].Style.Font.Bold);

            // The same through the inline styles of a snippet: font-weight 900 and 400.
            book.ConvertingOptions.Snippet = true;
            ws = ExcelWorkbook.ReadHTML(book.WriteHTML()).Worksheets[0];
            Assert.True(ws.Cells[0, 0].Style.Font.Bold);
            Assert.False(ws.Cells[0, 1].Style.Font.Bold);
        }

        [Fact]
        public void CssFontsColoursBordersAndAlignmentReachCellStyles()
        {
            ExcelWorksheet ws = ExcelWorkbook.ReadHTML(
                "<html><head><style>" +
                ".f { font: italic bold 14pt/18pt \"Times New Roman\", serif; text-decoration: underline }" +
                ".g { font-size: 150%; color: rgb(0, 128, 0); background: #00f url(x.png); vertical-align: middle }" +
                "td { font-size: 12pt } .h { text-decoration: line-through; font: 400 12pt Arial } .n { font-weight: normal }" +
                "</style></head><body><table><tr>" +
                "<td class=f>a</td>" +
                "<td class=g style=\"text-align: right; font-style: italic; border-bottom: 2px dashed #ff0000\">b</td>" +
                "<td class=h style=\"border-style: double; border-color: green\"><sub>c</sub></td>" +
                "</tr><tr style=\"font-weight: bold\"><td class=n>d</td><td style=\"font-weight: normal\">e</td><td>f</td>" +
                "</tr></table></body></html>").Worksheets[0];

            ExcelStyle f = ws.Cells[0, 0].Style;
            // The font shorthand sets style, weight, size and family. The 18pt after the slash is
            // a line height and leaves the size at 14, and only the first family of the list is
            // kept.
            Assert.Equal("Times New Roman", f.Font.Name);
            Assert.Equal(14, f.Font.Size);
            Assert.True(f.Font.Bold && f.Font.Italic);
            Assert.Equal(TypeOfUnderline.Single, f.Font.Underline);
            // No background was set for this cell, so it has no fill.
            Assert.Equal(TypeOfFillPattern.None, f.PatternFillStyle);

            ExcelStyle g = ws.Cells[0, 1].Style;
            // 150% of the 12pt from the td rule gives 18.
            Assert.Equal(18, g.Font.Size);
            Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), g.Font.Color.ToArgb());
            // The colour in the background shorthand becomes the fill colour, and its url is left
            // aside.
            Assert.Equal(Color.Blue.ToArgb(), g.PatternForeColor.ToArgb());
            Assert.Equal(TypeOfVAlignment.Center, g.VerticalAlignment);
            Assert.Equal(TypeOfHAlignment.Right, g.HorizontalAlignment);
            Assert.True(g.Font.Italic);
            // A 2px dashed line maps to MediumDashed, and only the bottom side gets a line.
            Assert.Equal(TypeOfBorderLine.MediumDashed, g.Borders.BottomLineStyle);
            Assert.Equal(Color.Red.ToArgb(), g.Borders.BottomLineColor.ToArgb());
            Assert.Equal(TypeOfBorderLine.None, g.Borders.TopLineStyle);

            ExcelStyle h = ws.Cells[0, 2].Style;
            // border-style and border-color given without a side apply to all four sides.
            Assert.Equal(TypeOfBorderLine.Double, h.Borders.LeftLineStyle);
            Assert.Equal(Color.Green.ToArgb(), h.Borders.TopLineColor.ToArgb());
            Assert.True(h.Font.Strikeout);
            // The weight 400 in the later font shorthand leaves the text not bold, and the sub
            // element makes it subscript.
            Assert.False(h.Font.Bold);
            Assert.True(h.Font.Subscript);

            // font-weight: normal clears the bold of the row, from a rule or inline.
            Assert.False(ws.Cells[1, 0].Style.Font.Bold);
            Assert.False(ws.Cells[1, 1].Style.Font.Bold);
            // The third cell has no weight of its own and takes the bold of its row.
            Assert.True(ws.Cells[1, 2].Style.Font.Bold);
        }
    }
}
