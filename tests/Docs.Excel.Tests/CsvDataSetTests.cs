/*
 * Round-trip tests for writing workbooks to CSV and DataSet and reading them back. NewBook fills a
 * small sheet with a header row, a non-ASCII word, a text holding the delimiter, a number and a
 * text with a line break. AssertBookValues checks those same values after a write and a read. The
 * remaining tests cover quote doubling, progress reports, quoted fields, reading from an address,
 * and the ranges and value types used when converting to and from DataSet.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

namespace Docs.Excel.Tests
{
    public class CsvDataSetTests
    {
        private static ExcelWorkbook NewBook()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Sheet1");
            ws.Cells[0, 0].Value = "name";
            ws.Cells[0, 1].Value = "note";
            // The non-ASCII word tests the encoding, a;b holds the ';' delimiter, and two\nlines
            // holds a line break, so each of them survives only with the right encoding or with
            // quoting.
            ws.Cells[1, 0].Value = "Grüße";
            ws.Cells[1, 1].Value = "a;b";
            ws.Cells[2, 0].Value = 1.5;
            ws.Cells[2, 1].Value = "two\nlines";
            return book;
        }

        private static void AssertBookValues(ExcelWorkbook back)
        {
            ExcelWorksheet ws = back.Worksheets[0];
            Assert.Equal("name", ws.Cells[0, 0].Value);
            Assert.Equal("Grüße", ws.Cells[1, 0].Value);
            Assert.Equal("a;b", ws.Cells[1, 1].Value);
            // The number has to come back as a double, not as text.
            Assert.Equal(1.5, ws.Cells[2, 0].Value);
            Assert.Equal("two\nlines", ws.Cells[2, 1].Value);
        }

        [Fact]
        public void CsvStreamReadsBackEqual()
        {
            ExcelWorkbook book = NewBook();
            // Only the encoding is set here, so reading back with ';' relies on ';' being the
            // default delimiter.
            book.Options.CsvCharacterEncoding = Encoding.UTF8;
            MemoryStream csv = book.WriteCSV();
            AssertBookValues(ExcelWorkbook.ReadCSV(csv, ';', Encoding.UTF8));
            // Writing leaves the workbook's worksheets as they were.
            Assert.Equal(1, book.Worksheets.Count);
        }

        [Fact]
        public void CsvFileUsesDelimiterAndEncodingOptions()
        {
            ExcelWorkbook book = NewBook();
            book.Options.CsvDelimiter = '\t';
            book.Options.CsvCharacterEncoding = Encoding.GetEncoding(1252);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                book.WriteCSV(file);
                byte[] bytes = File.ReadAllBytes(file);
                Assert.Contains((byte)0xFC, bytes);   // ü in Windows-1252
                // The header fields are joined by the tab delimiter, and the row ends with \n.
                Assert.StartsWith("name\tnote\n", Encoding.GetEncoding(1252).GetString(bytes));
                AssertBookValues(ExcelWorkbook.ReadCSV(file, '\t', Encoding.GetEncoding(1252)));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CsvWriteDoublesQuotesAndReportsProgressByRow()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Sheet1");
            for (int row = 0; row < 20; row++)
                for (int column = 0; column < 3; column++)
                    ws.Cells[row, column].Value = row;
            // Two cells of row 0 get texts with quotes, while the third keeps the number 0, so the
            // first line shows both quote doubling and an unquoted number.
            ws.Cells[0, 0].Value = "say \"hi\"";
            ws.Cells[0, 1].Value = "a;\"b\"";
            // least starts at 0, so it stays 0 unless some report is negative.
            float total = 0, least = 0;
            book.Progress += (sender, e) => { total += e.Percent; least = Math.Min(least, e.Percent); };

            // Two writes show that each write reports its own 100 instead of carrying on from the
            // previous one.
            for (int write = 0; write < 2; write++)
            {
                string text = new StreamReader(book.WriteCSV()).ReadToEnd();
                // Each inner quote is doubled and the whole field is put in quotes, so say "hi" is
                // written as "say ""hi""".
                Assert.StartsWith("\"say \"\"hi\"\"\";\"a;\"\"b\"\"\";0\n", text);
            }
            // Each write reports 100 in all, and no report is negative.
            Assert.Equal(200, total, 3);
            Assert.Equal(0, least);
        }

        [Fact]
        public void CsvQuotedFieldsKeepDelimitersAndLineBreaks()
        {
            // Quoted fields can hold the delimiter and a line break; the trailing comma on the
            // second record leaves an empty third field, and the unquoted 2 is read as a number.
            byte[] text = Encoding.UTF8.GetBytes("x,\"a,b\",\"c\"\n\"multi\nline\",2,\n");
            ExcelWorksheet ws = ExcelWorkbook.ReadCSV(new MemoryStream(text), ',', Encoding.UTF8).Worksheets[0];
            Assert.Equal("a,b", ws.Cells[0, 1].Value);
            Assert.Equal("c", ws.Cells[0, 2].Value);
            Assert.Equal("multi\nline", ws.Cells[1, 0].Value);
            Assert.Equal(2.0, ws.Cells[1, 1].Value);
            Assert.True(ws.Cells[1, 2].IsEmpty);
        }

        [Fact]
        public void CsvReadsFromUri()
        {
            using (LocalServer server = new LocalServer(Encoding.UTF8.GetBytes("a;1\nb;2\n"), "data.csv"))
            {
                // The book is read from the server's address with the same delimiter and encoding
                // arguments as a file or stream.
                ExcelWorkbook book = ExcelWorkbook.ReadCSV(server.Address, ';', Encoding.UTF8);
                Assert.Equal("b", book.Worksheets[0].Cells[1, 0].Value);
                Assert.Equal(2.0, book.Worksheets[0].Cells[1, 1].Value);
            }
        }

        [Fact]
        public void WorkbookWritesToDataSet()
        {
            ExcelWorkbook book = NewBook();
            // The second sheet has a single value, at row 1 and column 2, so its table has to
            // reach that row and that column.
            book.Worksheets.Add("Other").Cells[1, 2].Value = 3.0;

            DataSet ds = book.WriteToDataSet();
            Assert.Equal(2, ds.Tables.Count);
            Assert.Equal("Sheet1", ds.Tables[0].TableName);
            Assert.Equal("a;b", ds.Tables[0].Rows[1][1]);
            // Values reach the DataTable as text: 1.5 becomes "1.5" and 3.0 becomes "3".
            Assert.Equal("1.5", ds.Tables[0].Rows[2][0]);
            Assert.Equal("Other", ds.Tables[1].TableName);
            Assert.Equal("3", ds.Tables[1].Rows[ds.Tables[1].Rows.Count - 1][2]);
        }

        [Fact]
        public void WriteToDataTableKeepsToTheGivenRange()
        {
            ExcelWorksheet ws = NewBook().Worksheets[0];
            // The bounds are inclusive: a range that starts and ends at row 1, column 0 gives one
            // row and one column, holding Grüße.
            DataTable table = ws.WriteToDataTable(1, 0, 1, 0);
            Assert.Equal(1, table.Columns.Count);
            Assert.Equal(1, table.Rows.Count);
            Assert.Equal("Grüße", table.Rows[0][0]);
        }

        [Fact]
        public void WorkbookReadsFromDataSet()
        {
            DataTable people = new DataTable("People");
            people.Columns.Add("Name", typeof(string));
            people.Columns.Add("Age", typeof(int));
            people.Columns.Add("Text", typeof(string));
            people.Rows.Add("Ann", 31, "true");
            // DBNull leaves its cell empty, and text that parses as a number becomes a double.
            people.Rows.Add("Bob", DBNull.Value, "12.5");
            // A row deleted and not yet accepted is not read.
            people.Rows.Add("Cid", 40, "x");
            people.AcceptChanges();
            people.Rows[2].Delete();
            DataTable other = new DataTable("Other");
            other.Columns.Add("V", typeof(double));
            for (int i = 0; i < 70; i++)
                other.Rows.Add(i);
            DataSet ds = new DataSet();
            ds.Tables.Add(people);
            ds.Tables.Add(other);

            ExcelWorkbook book = new ExcelWorkbook();
            book.ReadFromDataSet(ds);

            ExcelWorksheet ws = book.Worksheets["People"];
            Assert.Equal("Ann", ws.Cells[0, 0].Value);
            // The int column arrives as the double 31.0.
            Assert.Equal(31.0, ws.Cells[0, 1].Value);
            Assert.Equal(true, ws.Cells[0, 2].Value);      // parsed from text
            Assert.Equal(12.5, ws.Cells[1, 2].Value);
            Assert.True(ws.Cells[1, 1].IsEmpty);
            // Row 2, which came from the deleted Cid row, stays empty.
            Assert.True(ws.Cells[2, 0].IsEmpty);

            // The trial reads 65 rows of a table.
            ExcelWorksheet ows = book.Worksheets["Other"];
            // Rows 0 to 64 are filled, so row 64 holds 64.0 and row 65 stays empty, although the
            // table has 70 rows.
            Assert.Equal(64.0, ows.Cells[64, 0].Value);
            Assert.True(ows.Cells[65, 0].IsEmpty);
        }
    }
}
