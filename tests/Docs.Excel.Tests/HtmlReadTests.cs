using System;
using System.Drawing;
using System.IO;
using System.Text;
using Docs.Services;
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

            Assert.Equal("A", ws.Cells[0, 0].Value);
            Assert.True(ws.Cells[1, 0].IsMerged);
            Assert.Equal("B & C", ws.Cells[0, 1].Value);
            Assert.True(ws.Cells[0, 2].IsMerged);
            Assert.Equal("1", ws.Cells[1, 1].Value);
            Assert.Equal("2", ws.Cells[1, 2].Value);
            Assert.False(ws.Cells[1, 1].IsMerged);
            Assert.Equal("after bold text", ws.Cells[2, 0].Value);
        }

        [Fact]
        public void FileUsesBasePathForLinkedStylesheetAndImage()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "site.css"), "td.a { color: blue; border: 2px solid black }");
                using (Bitmap bitmap = new Bitmap(20, 10))
                    bitmap.Save(Path.Combine(dir, "pic.png"), System.Drawing.Imaging.ImageFormat.Png);
                string page = Path.Combine(dir, "page.html");
                File.WriteAllText(page,
                    "<html><head><link rel=\"stylesheet\" href=\"site.css\"><style>td { font-size: 9pt }</style></head>" +
                    "<body><table><tbody><tr><td class=a>x</td><td>y</td></tr></tbody></table><img src=\"pic.png\"></body></html>");

                ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(page));

                Assert.Equal("x", ws.Cells[0, 0].Value);
                Assert.Equal(Color.Blue.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
                Assert.NotEqual(TypeOfBorderLine.None, ws.Cells[0, 0].Style.Borders.LeftLineStyle);
                // The style element and the linked stylesheet both apply.
                Assert.Equal(9, ws.Cells[0, 1].Style.Font.Size);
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
            using (LocalServer server = new LocalServer(page, "page.html"))
            {
                ExcelWorksheet ws = Sheet(ExcelWorkbook.ReadHTML(server.Address));
                Assert.Equal("web", ws.Cells[0, 0].Value);
                Assert.Equal("7", ws.Cells[0, 1].Value);
            }
        }

        [Fact]
        public void StreamIsDecodedWithThePageCharset()
        {
            Encoding cp1251 = Encoding.GetEncoding(1251);
            byte[] page = cp1251.GetBytes(
                "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=windows-1251\"></head>" +
                "<body><p>Привет</p></body></html>");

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

            Assert.Equal(Color.Red.ToArgb(), ws.Cells[0, 0].Style.Font.Color.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), ws.Cells[0, 1].Style.Font.Color.ToArgb());
            Assert.Equal(Color.Purple.ToArgb(), ws.Cells[0, 2].Style.Font.Color.ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), ws.Cells[0, 3].Style.Font.Color.ToArgb());
            Assert.Equal(12, ws.Cells[0, 3].Style.Font.Size);
            Assert.NotEqual(Color.Yellow.ToArgb(), ws.Cells[0, 0].Style.BackgroundColor.ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), ws.Cells[0, 1].Style.BackgroundColor.ToArgb());
        }

        [Fact]
        public void ParserClosesImpliedTagsAndDecodesEntities()
        {
            HtmlDoc doc = new HtmlDoc(
                "<!DOCTYPE html><P Title='a &amp; b'>one<p>two<UL><li>x<li>y</ul><br><img src=i.png alt=pic>" +
                "<!-- <td>not a tag</td> --><script>if (a<b && c) x();</script>&lt;3 &eacute;&#233;", false);

            HtmlTag body = (HtmlTag)doc.Nodes.FindByName("body")[0];
            string[] names = { "p", "p", "ul", "br", "img", "script" };
            Assert.Equal(names.Length + 1, body.Nodes.Count);
            for (int i = 0; i < names.Length; i++)
                Assert.Equal(names[i], ((HtmlTag)body.Nodes[i]).Name);

            HtmlTag first = (HtmlTag)body.Nodes[0];
            Assert.Equal("a & b", first.Attributes["title"].Value);
            Assert.Equal("one", first.Text);
            Assert.Equal(2, ((HtmlTag)body.Nodes[2]).Nodes.FindByName("li").Count);
            Assert.Equal("pic", ((HtmlTag)body.Nodes[4]).Attributes["alt"].Value);
            Assert.Equal("if (a<b && c) x();", ((HtmlTag)body.Nodes[5]).Text);
            Assert.Equal("<3 éé", ((HtmlText)body.Nodes[6]).Text);
            Assert.Empty(doc.Nodes.FindByName("td"));
            Assert.Single(doc.Nodes.FindByName("head"));

            // Content that does not belong in an unclosed head ends it and goes to body.
            HtmlDoc noBody = new HtmlDoc("<head><title>t</title><table><tr><td>1</table>", false);
            Assert.Equal("body", noBody.Nodes.FindByName("table")[0].Parent.Name);
        }
    }
}
