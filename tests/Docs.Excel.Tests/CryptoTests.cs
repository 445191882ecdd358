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
        /// Enough cells for the workbook stream to span many 1024-byte RC4 blocks, with shared
        /// strings beyond one SST record (CONTINUE records) and a formula with a text result (a
        /// STRING record after the FORMULA): both are read past the record in hand. The sheet
        /// protection records follow one another, each with a plain header.
        /// </summary>
        private static ExcelWorkbook NewBook(string password)
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Data");
            ws.Cells[0, 0].Value = "Secret text";
            ws.Cells[0, 1].Value = "=\"ab\"&\"cd\"";
            ws.Cells[0, 2].Value = true;
            for (int r = 1; r < 60; r++)
            {
                for (int c = 0; c < 10; c++)
                    ws.Cells[r, c].Value = "text " + r + "/" + c;
                ws.Cells[r, 10].Value = r * 10.0;
            }
            ws.Protection.IsProtected = true;
            book.Options.Password = password;
            return book;
        }

        private static void AssertBook(ExcelWorkbook book)
        {
            ExcelWorksheet ws = book.Worksheets[0];
            Assert.Equal("Secret text", ws.Cells[0, 0].Value);
            Assert.Equal("abcd", ws.Cells[0, 1].Value);
            Assert.Equal("true", ws.Cells[0, 2].Value.ToString(), true);
            Assert.Equal("text 59/9", ws.Cells[59, 9].Value);
            Assert.Equal(590.0, ws.Cells[59, 10].Value);
        }

        [Fact]
        public void XlsWithPasswordReadsBack()
        {
            MemoryStream xls = NewBook(Password).WriteXLS();

            // The cells are encrypted: no plain text of the workbook is in the file.
            Assert.DoesNotContain("Secret text", Encoding.ASCII.GetString(xls.ToArray()));
            ExcelWorkbook read = ExcelWorkbook.ReadXLS(new MemoryStream(xls.ToArray()), Password);
            AssertBook(read);
            Assert.True(read.Worksheets[0].Protection.IsProtected);
        }

        [Fact]
        public void EncryptingWriterWritesASignedByte()
        {
            BiffEncrypter encrypter = new BiffEncrypter();
            encrypter.CreateFilePassRecord(Password);
            encrypter.InitRC4(0);
            MemoryStream stream = new MemoryStream();
            CryptoWriter writer = new CryptoWriter(stream, encrypter);

            writer.Write((sbyte)-2);
            writer.Write((short)7);
            writer.Flush();

            Assert.Equal(3, stream.Length);
        }

        [Fact]
        public void XlsEncryptedByLibreOfficeReadsWithItsPassword()
        {
            // LibreOffice.xls saved again by LibreOffice with the password "pw123" (RC4).
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "LibreOfficePassword.xls");

            ExcelWorksheet ws = ExcelWorkbook.ReadXLS(path, "pw123").Worksheets[0];

            Assert.Equal("alpha", ws.Cells[1, 0].Value);
            Assert.Equal(42.0, ws.Cells[2, 1].Value);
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
        public void XlsxWithWrongOrMissingPasswordFails()
        {
            byte[] xlsx = NewBook(Password).WriteXLSX().ToArray();

            Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLSX(new MemoryStream(xlsx), "wrong"));
            // Without a password the compound file is taken for a zip package, which it is not.
            Assert.ThrowsAny<Exception>(() => ExcelWorkbook.ReadXLSX(new MemoryStream(xlsx)));
        }

        [Fact]
        public void XlsxEncryptedElsewhereReadsWithItsPassword()
        {
            // LibreOffice.xlsx encrypted with the password "pw123" by a separate script that follows
            // [MS-OFFCRYPTO] standard encryption (version 4.2, AES-128, SHA-1); msoffcrypto-tool
            // decrypts it back to LibreOffice.xlsx.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StandardEncryption.xlsx");

            Assert.Equal("Name", ExcelWorkbook.ReadXLSX(path, "pw123").Worksheets[0].Cells[0, 0].Value);
            Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLSX(path, "pw124"));
        }
    }
}
