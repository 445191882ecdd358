/*
 * Checks that HTML read from a markup string, a file, a URI or a stream becomes worksheet cells.
 * Table cells land on a grid that skips the slots taken by rowspan and colspan, and text outside
 * tables takes rows of its own. CSS from style elements, linked stylesheets and inline attributes
 * is resolved by the cascade into cell styles. Each test reads its result from the first worksheet
 * through Sheet.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace Docs.Excel.Tests
{
    public class HtmlReadTests
    {
        private static ExcelWorksheet Sheet(ExcelWorkbook book)
        {
            return book.Worksheets[0];
        }

        [Fact]
        public void MarkupStringGivesCellsAndMergedSpans()
        {
            ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(
                "<table>\n<tr><td rowspan=2>A</td><td colspan=2>B &amp; C</td>\n<tr><td>1<td>2\n</table>" +
                "<p>after <b>bold</b> text</p>"));

            // A1 holds A and covers A2 through its rowspan. "B &amp; C" is decoded and covers C1
            // through its colspan.
            Assert.Equal("A", ws.Cells[0, 0].Value);
            Assert.True(ws.Cells[1, 0].IsMerged);
            Assert.Equal("B & C", ws.Cells[0, 1].Value);
            Assert.True(ws.Cells[0, 2].IsMerged);
            // Rows and cells without closing tags still end at the next tr or td. The second row's
            // cells start at column B, since A2 is taken.
            Assert.Equal("1", ws.Cells[1, 1].Value);
            Assert.Equal("2", ws.Cells[1, 2].Value);
            Assert.False(ws.Cells[1, 1].IsMerged);
            // The paragraph after the table becomes the next row, with inline markup such as b
            // dropped and its text kept.
            Assert.Equal("after bold text", ws.Cells[2, 0].Value);

            // The rowspan leaves the second row two free slots of three, not one of two, and ends
            // at the last row.
            ws = Sheet(ExcelWorkbook.ReadHTML("<table><tr><td rowspan=3>a</td><td>b</td></tr><tr><td>c</td><td>d</td></tr></table>"));
            Assert.True(ws.Cells[1, 0].IsMerged);
            Assert.Equal("c", ws.Cells[1, 1].Value);
            Assert.Equal("d", ws.Cells[1, 2].Value);
        }

        [Fact]
        public void BodyWithoutContentGivesAnEmptySheet()
        {
            Assert.True(Sheet(ExcelWorkbook.ReadHTML("<html><body></body></html>")).Cells[0, 0].IsEmpty);
        }

        [Fact]
        public void RowOfTwiceTheMostHeightBecomesTwoFullRows()
        {
            string png;
            using (Bitmap bitmap = new Bitmap(4, 200))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = Convert.ToBase64String(stream.ToArray());
            }
            ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(
                "<table><tr><td><img src=\"data:image/png;base64," + png + "\"></td><td>a</td></tr><tr><td>b</td></tr></table>"));

            // The 200-pixel picture needs twice the largest row height, so its table row takes two
            // sheet rows of 100 each. The next table row moves down to index 2.
            Assert.Equal(100, ws.Rows[0].Height);
            Assert.Equal(100, ws.Rows[1].Height);
            Assert.Equal("b", ws.Cells[2, 0].Value);
        }

        [Fact]
        public void AllTableSectionsAndShortRowsLand()
        {
            ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(
                "<table><caption>c</caption><colgroup><col><col></colgroup>" +
                "<thead><tr><th>H1</th><th>H2</th></tr></thead><tbody><tr><td>1</td><td>2</td></tr></tbody>" +
                "<tbody><tr><td>3</td><td>4</td></tr></tbody><tfoot><tr><td>f1</td></tr></tfoot></table>"));

            // The short last row ends in an empty cell.
            string[] values = { "H1", "H2", "1", "2", "3", "4", "f1", null };
            // Value i is expected at row i/2 and column i%2, so the eight values fill four rows of
            // two. Caption and colgroup add no cells, and the sections come out in source order.
            for (int i = 0; i < values.Length; i++)
                Assert.Equal(values[i], ws.Cells[i / 2, i % 2].Value);
        }

        [Fact]
        public void FileUsesBasePathForLinkedStylesheetAndImage()
        {
            // A new directory under the temp path, named by a GUID, keeps this test's relative
            // files apart from others. The finally block deletes it.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "site.css"), "td.a { color: blue; border: 2px solid black }");
                using (Bitmap bitmap = new Bitmap(20, 10))
                    bitmap.Save(Path.Combine(dir, "Pic.png"), System.Drawing.Imaging.ImageFormat.Png);
                string page = Path.Combine(dir, "page.html");
                File.WriteAllText(page,
                    "<html><head><link rel=\"stylesheet\" href=\"site.css\"><style>td { font-size: 9pt }</style></head>" +
                    "<body><table><tbody><tr><td class=a>x</td><td>y</td></tr></tbody></table><img src=\"Pic.png\"></body></html>");

                // Given a file path, the reader finds site.css and Pic.png relative to the page's
                // own directory.
                ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(page));

                Assert.Equal("x", ws.Cells[0, 0].Value);
                // The class rule from the linked stylesheet gives the cell of class a blue text
                // and a left border.
                Assert.Equal(Color.Blue.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
                Assert.NotEqual(TypeOfBorderLine.None, ws.Cells[0, 0].Style.Borders.LeftLineStyle);
                // The style element and the linked stylesheet both apply.
                Assert.Equal(9, ws.Cells[0, 1].Style.Font.Size);
                // The img after the table becomes a picture of the sheet, not a cell.
                Assert.Equal(1, ws.Pictures.Count);
            }
            finally
            {
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UriIsDownloaded()
        {
            byte[] page = Encoding.UTF8.GetBytes("<html><body><table><tr><td>web</td><td>7</td></tr></table></body></html>");
            // LocalServer serves the page bytes, and ReadHTML is given its address as a string.
            using (LocalServer server = new LocalServer(page, "page.html"))
            {
                ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(server.Address));
                Assert.Equal("web", ws.Cells[0, 0].Value);
                Assert.Equal("7", ws.Cells[0, 1].Value);
            }
        }

        [Fact]
        public void RemoteImageIsDownloaded()
        {
            byte[] png;
            using (Bitmap bitmap = new Bitmap(20, 10))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = stream.ToArray();
            }
            using (LocalServer server = new LocalServer(png, "pic.png"))
            {
                // Only the image comes from the server; the markup itself is given as a string.
                ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML("<p>x</p><img src=\"" + server.Address + "\">"));
                Assert.Equal(1, ws.Pictures.Count);
            }
        }

        [Fact]
        public void StreamIsDecodedWithThePageCharset()
        {
            Encoding cp1251 = Encoding.GetEncoding(1251);
            byte[] page = cp1251.GetBytes(
                "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=windows-1251\"></head>" +
                "<body><p>Привет</p></body></html>");

            // The bytes are not UTF-8, so the text comes out right only if the reader decodes with
            // the charset that the meta element declares.
            ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(new MemoryStream(page)));

            Assert.Equal("Привет", ws.Cells[0, 0].Value);
        }

        [Fact]
        public void EmptyFileIsRejected()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
            File.WriteAllText(file, string.Empty);
            try
            {
                // A file with no content is refused with an ArgumentException rather than giving
                // an empty workbook.
                Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadHTML(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CascadeFollowsSpecificityThenOrderAndInlineStyleWins()
        {
            ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(
                "<html><head><style>" +
                "#first { color: red }\n" +          // 100, written first
                "td.c { color: green }\n" +          // 11
                "td { color: blue; font-size: 11pt }\n" +
                "td { font-size: 12pt }\n" +         // same specificity: the later rule wins
                "tr > td + td.c { background-color: yellow }\n" +
                "p td { color: black }\n" +          // no p ancestor: does not match
                "a:hover, td.c::before { color: black }" +
                "</style></head><body><table><tr>" +
                "<td id=first class=c>a</td><td class=c>b</td><td class=\"x c\" style=\"color: #800080\">c</td><td>d</td>" +
                "</tr></table></body></html>"));

            // The id rule beats the later class rule by specificity, 100 against 11.
            Assert.Equal(Color.Red.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
            // The second cell stays green, so the later rule with :hover and ::before selectors
            // does not apply to plain cells.
            Assert.Equal(Color.Green.ToArgb(), ws.Cells[0, 1].Style.Font.Color.ToArgb());
            // The inline style beats every rule, so the third cell is purple although td.c also
            // matches it.
            Assert.Equal(Color.Purple.ToArgb(), ws.Cells[0, 2].Style.Font.Color.ToArgb());
            // The plain fourth cell takes only the td rules: blue from the first and 12pt from the
            // second, later one.
            Assert.Equal(Color.Blue.ToArgb(), ws.Cells[0, 3].Style.Font.Color.ToArgb());
            Assert.Equal(12, ws.Cells[0, 3].Style.Font.Size);
            // The sibling rule needs a td right before the cell. The first cell has none, while
            // the second cell has one and turns yellow.
            Assert.NotEqual(Color.Yellow.ToArgb(), ws.Cells[0, 0].Style.BackgroundColor.ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), ws.Cells[0, 1].Style.BackgroundColor.ToArgb());
        }

        [Fact]
        public void CommentsScriptsAndHeadContentDoNotBecomeCellsAndEntitiesAreDecoded()
        {
            ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(
                "<!DOCTYPE html><head><title>t</title><table><tr><td>&lt;3 &eacute;&#233;<!-- <td>no</td> -->" +
                "<script>if (a<b && c) x();</script><td>2</table>"));

            // The entities &lt;, &eacute; and &#233; are decoded. The td inside the comment and
            // the < and && inside the script add nothing, and the title in the head gives no cell.
            Assert.Equal("<3 éé", ws.Cells[0, 0].Value);
            // The second td stays open until the table ends and still makes a cell of its own.
            Assert.Equal("2", ws.Cells[0, 1].Value);
        }
    }
}
