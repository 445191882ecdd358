using System;
using System.IO;
using System.Text;
using Xunit;

namespace Docs.Excel.Tests
{
    public class CryptoTests
    {
        private const string Password = "s3cret";

        /// <summary>
        /// Enough cells for the workbook stream to span several 1024-byte RC4 blocks.
        /// </summary>
        private static ExcelWorkbook NewBook(string password)
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Data");
            ws.Cells[0, 0].Value = "Secret text";
            for (int r = 1; r < 60; r++)
                for (int c = 0; c < 4; c++)
                    ws.Cells[r, c].Value = r * 10.0 + c;
            book.Options.Password = password;
            return book;
        }

        private static void AssertBook(ExcelWorkbook book)
        {
            ExcelWorksheet ws = book.Worksheets[0];
            Assert.Equal("Secret text", ws.Cells[0, 0].Value);
            Assert.Equal(10.0, ws.Cells[1, 0].Value);
            Assert.Equal(593.0, ws.Cells[59, 3].Value);
        }

        [Fact]
        public void XlsWithPasswordReadsBack()
        {
            MemoryStream xls = NewBook(Password).WriteXLS();

            // The cells are encrypted: no plain text of the workbook is in the file.
            Assert.DoesNotContain("Secret text", Encoding.ASCII.GetString(xls.ToArray()));
            AssertBook(ExcelWorkbook.ReadXLS(new MemoryStream(xls.ToArray()), Password));
        }

        [Theory]
        [InlineData("wrong")]
        [InlineData("")]
        public void XlsWithWrongOrMissingPasswordFails(string password)
        {
            MemoryStream xls = NewBook(Password).WriteXLS();

            Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLS(xls, password));
        }

        [Fact]
        public void XlsxWithPasswordReadsBack()
        {
            MemoryStream xlsx = NewBook(Password).WriteXLSX();

            AssertBook(ExcelWorkbook.ReadXLSX(new MemoryStream(xlsx.ToArray()), Password));
        }

        [Fact]
        public void XlsxWithWrongPasswordFails()
        {
            MemoryStream xlsx = NewBook(Password).WriteXLSX();

            Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLSX(xlsx, "wrong"));
        }
    }
}
