using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace Docs.Excel.Tests
{
    public class HtmlWriteTests
    {
        [Fact]
        public void Scratch()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("One");
            ws.Cells[0, 0].Value = "Name";
            ws.Cells[0, 1].Value = 12.5;
            ws.Cells[0, 0].Style.Font.Bold = true;
            ws.Cells[0, 0].Style.Font.Color = Color.Red;
            ws.Cells[0, 1].SetFillColorOfCell(Color.Yellow, Color.Yellow, TypeOfFillPattern.Solid);
            ws.Cells[1, 0].Value = "merged <&>";
            ws.Cells[1, 0, 2, 1].IsMerged = true;
            ws.Cells[3, 0].SetBordersStyles(TypeOfMultipleBorders.All, TypeOfBorderLine.Thick, Color.Blue);
            ws.Cells[3, 0].Value = "border";
            ws.Cells[3, 1].Hyperlink.Link = "http://example.com/?a=1&b=2";
            ws.Cells[3, 1].Hyperlink.Tooltip = "tip";
            ws.Cells[4, 1].Value = "center";
            ws.Cells[4, 1].Style.HorizontalAlignment = TypeOfHAlignment.Center;
            ws.Columns[0].Width = 150;
            ExcelWorksheet ws2 = book.Worksheets.Add("Two");
            ws2.Cells[0, 0].Value = "Привет";
            ws2.Cells[1, 2].Value = "second";
            using (Bitmap bitmap = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.Green);
                bitmap.Save("/tmp/h-scratch/pic.png", System.Drawing.Imaging.ImageFormat.Png);
            }
            ExcelPicture p = ws.Pictures.Add("/tmp/h-scratch/pic.png");
            p.SetPosition(5, 1);
            File.WriteAllText("/tmp/h-scratch/x.html", book.WriteHTML());
            book.ConvertingOptions.SavePictureMode = SavePictureMode.Internal;
            File.WriteAllText("/tmp/h-scratch/internal.html", book.WriteHTML());
            book.ConvertingOptions.SavePictureMode = SavePictureMode.ExternalFile;
            book.WriteHTML("/tmp/h-scratch/ext.html", Encoding.UTF8);
            book.ConvertingOptions.Snippet = true;
            book.ConvertingOptions.ShowGrid = false;
            book.ConvertingOptions.SavePictureMode = SavePictureMode.None;
            File.WriteAllText("/tmp/h-scratch/snippet.html", book.WriteHTML());
            Stream s = book.WriteHTML(Encoding.UTF8);
            File.WriteAllText("/tmp/h-scratch/stream.txt", s.Length + " " + s.Position);
            File.WriteAllText("/tmp/h-scratch/sheet2.html", book.WriteHTML(1));
            MemoryStream ms = ws2.WriteHTML(Encoding.UTF8);
            File.WriteAllText("/tmp/h-scratch/sheet2stream.txt", ms.Length + " " + ms.Position);
            ws2.WriteHTML("/tmp/h-scratch/sheet2file.html", Encoding.GetEncoding(1251));
        }
    }
}
