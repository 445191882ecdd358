using System;
using System.IO;
using Xunit;

namespace Docs.Excel.Tests
{
    public class CompoundFileTests
    {
        private static byte[] Bytes(int count, int seed)
        {
            byte[] data = new byte[count];
            new Random(seed).NextBytes(data);
            return data;
        }

        [Fact]
        public void WrittenWorkbookReadsBack()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Data");
            ws.Cells[0, 0].Value = "Name";
            ws.Cells[1, 0].Value = "alpha";
            ws.Cells[1, 1].Value = 1.5;

            ExcelWorkbook read = ExcelWorkbook.ReadXLS(book.WriteXLS());

            ExcelWorksheet rs = read.Worksheets[0];
            Assert.Equal("Data", rs.Name);
            Assert.Equal("Name", rs.Cells[0, 0].Value);
            Assert.Equal("alpha", rs.Cells[1, 0].Value);
            Assert.Equal(1.5, rs.Cells[1, 1].Value);
        }

        [Fact]
        public void LibreOfficeXlsIsRead()
        {
            // A CSV converted by LibreOffice: its Workbook stream (under 4096 bytes) sits in the
            // mini stream, beside the summary information streams.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "LibreOffice.xls");

            ExcelWorksheet ws = ExcelWorkbook.ReadXLS(path).Worksheets[0];

            Assert.Equal("Name", ws.Cells[0, 0].Value);
            Assert.Equal("alpha", ws.Cells[1, 0].Value);
            Assert.Equal(1.5, ws.Cells[1, 1].Value);
            Assert.Equal(42.0, ws.Cells[2, 1].Value);
        }

        [Theory]
        // At the cut-off (FAT), just under it (mini FAT), empty, and a stream large enough to need
        // more than the 109 FAT sectors the header holds (DIFAT).
        [InlineData(new[] { 4096, 4095, 0 })]
        [InlineData(new[] { 7300000, 64 })]
        public void StreamsReadBackByteForByte(int[] sizes)
        {
            MemoryStream[] streams = new MemoryStream[sizes.Length];
            string[] names = new string[sizes.Length];
            for (int i = 0; i < sizes.Length; i++)
            {
                streams[i] = new MemoryStream(Bytes(sizes[i], i));
                names[i] = "Stream" + i;
            }

            CompoundFile file = new CompoundFile(new CompoundFile().Save(streams, names));

            for (int i = 0; i < sizes.Length; i++)
                Assert.Equal(streams[i].ToArray(), file.FindStream(names[i]).ToArray());
        }

        [Fact]
        public void NotACompoundFileOrNoWorkbookStreamIsRejected()
        {
            Assert.Throws<ExcelDataFormatException>(() => ExcelWorkbook.ReadXLS(new MemoryStream(Bytes(2048, 1))));

            MemoryStream other = new CompoundFile().Save(new[] { new MemoryStream(Bytes(100, 1)) }, new[] { "Book" });
            Assert.Throws<ExcelDataFormatException>(() => ExcelWorkbook.ReadXLS(other));
        }
    }
}
