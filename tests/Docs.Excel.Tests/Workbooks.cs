using System.IO;

namespace Docs.Excel.Tests
{
    internal static class Workbooks
    {
        /// <summary>
        /// Writes the workbook as XLS (or XLSX) and reads it back from a copy of the bytes.
        /// </summary>
        public static ExcelWorkbook RoundTrip(ExcelWorkbook workbook, bool xls = true)
        {
            MemoryStream stream = xls ? workbook.WriteXLS() : workbook.WriteXLSX();
            MemoryStream copy = new MemoryStream(stream.ToArray());
            return xls ? ExcelWorkbook.ReadXLS(copy) : ExcelWorkbook.ReadXLSX(copy);
        }
    }
}
