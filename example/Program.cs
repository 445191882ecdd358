/*
 * Every writer's output goes back through the reader for its own format. Main builds both sheets
 * and writes all four files before any reading begins. Print and CellName only read, and they turn
 * zero-based row and column indexes into A1-style names for the output.
 */
using System;
using System.Drawing;
using System.IO;
using Docs.Excel;

namespace DocsExcelExample
{
    /// <summary>
    /// Builds a workbook in code, writes it as XLS, XLSX, CSV and HTML into the folder given as the
    /// argument, reads each file back and prints every non-empty cell, one line a cell.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // With no argument the files go to a fixed subfolder of the temp folder.
            // CreateDirectory does nothing when the folder already exists, so later runs use the
            // same folder.
            string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "docs-excel-example");
            Directory.CreateDirectory(folder);

            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sales = workbook.Worksheets.Add("Sales");
            sales.Cells[0, 0].Value = "Item";
            sales.Cells[0, 1].Value = "Price";
            sales.Cells[0, 0].Style.Font.Bold = true;
            sales.Cells[0, 1].Style.Font.Bold = true;
            sales.Cells[1, 0].Value = "Pen";
            sales.Cells[1, 1].Value = 1.5;
            sales.Cells[2, 0].Value = "Book";
            sales.Cells[2, 1].Value = 12.25;
            sales.Cells[3, 0].Value = "Total";
            // Formula text uses one-based A1 names, while the indexer is zero-based. So this cell
            // [3,1] is B4, and B2:B3 are the prices set at [1,1] and [2,1], 1.5 and 12.25.
            sales.Cells[3, 1].Value = "=SUM(B2:B3)";
            sales.Cells[3, 1].SetBordersStyles(TypeOfMultipleBorders.Top, TypeOfBorderLine.Thin, Color.Black);
            sales.Cells[3, 1].SetFillColorOfCell(Color.Yellow, Color.Yellow, TypeOfFillPattern.Solid);
            sales.Cells[4, 0].Value = new DateTime(2026, 12, 15);
            sales.Cells[5, 0, 5, 1].IsMerged = true;
            sales.Cells[5, 0].Value = "Merged note";

            ExcelWorksheet links = workbook.Worksheets.Add("Links");
            links.Cells[0, 0].Value = "Home page";
            links.Cells[0, 0].Hyperlink.Link = "http://www.example.com/";
            links.Cells[1, 0].Value = "Twice the total";
            // Sales!B4 is the cell at Sales [3,1] that holds the SUM formula.
            links.Cells[1, 1].Value = "=Sales!B4*2";

            string xls = Path.Combine(folder, "example.xls");
            string xlsx = Path.Combine(folder, "example.xlsx");
            string csv = Path.Combine(folder, "example.csv");
            string html = Path.Combine(folder, "example.html");
            workbook.WriteXLS(xls);
            workbook.WriteXLSX(xlsx);
            workbook.WriteCSV(csv);
            workbook.WriteHTML(html);

            Print("XLS", ExcelWorkbook.ReadXLS(xls));
            Print("XLSX", ExcelWorkbook.ReadXLSX(xlsx));
            Print("CSV", ExcelWorkbook.ReadCSV(csv));
            // Unlike the other three readers, ReadHTML is given the page text rather than a path.
            Print("HTML", ExcelWorkbook.ReadHTML(File.ReadAllText(html)));
        }

        static void Print(string format, ExcelWorkbook workbook)
        {
            Console.WriteLine("== " + format);
            for (int s = 0; s < workbook.Worksheets.Count; s++)
            {
                ExcelWorksheet worksheet = workbook.Worksheets[s];
                for (int r = 0; r < worksheet.Cells.Height; r++)
                {
                    for (int c = 0; c < worksheet.Cells.Width; c++)
                    {
                        object value = worksheet.Cells[r, c].Value;
                        // A value whose ToString is empty is treated the same as a null value, so
                        // it prints no line.
                        if (value != null && value.ToString().Length > 0)
                        {
                            Console.WriteLine("{0}!{1}: {2}", worksheet.Name, CellName(r, c), value);
                        }
                    }
                }
            }
        }

        static string CellName(int row, int column)
        {
            string letters = "";
            // The loop counts in base 26 with no zero digit. It takes the one-based column c,
            // emits (c-1)%26 as a letter and moves on to (c-1)/26. Column 27 gives c=28, which is
            // letter B, then c=1, which is letter A, so the letters are AB. With row 0 the name is
            // AB1.
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
            {
                letters = (char)('A' + (c - 1) % 26) + letters;
            }
            return letters + (row + 1);
        }
    }
}
