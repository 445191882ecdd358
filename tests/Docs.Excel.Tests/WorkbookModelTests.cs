/*
 * Tests build workbooks in memory, change their sheets, rows, columns, cells, pictures and
 * headers, and check the results either at once or on a workbook read back by RoundTrip. RoundTrip
 * comes from Workbooks through the static import. The tests that pass true to it are the ones
 * whose comments name XLS records such as BOOLERR and ROW blocks. Several tests move or remove
 * sheets so that sheet positions shift. They then check that formulas, defined names and pictures
 * still reach the right sheet and cell after the shift.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using Xunit;
using static Docs.Excel.Tests.Workbooks;

namespace Docs.Excel.Tests
{
    public class WorkbookModelTests
    {
        [Fact]
        public void SheetsAreAddedInsertedRenamedAndRemoved()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.Worksheets.Add("A").Cells[0, 0].Value = "a";
            workbook.Worksheets.Add("B").Cells[0, 0].Value = "b";
            // The sheets are now C, A, B; the rename and the removal below leave C and Renamed,
            // and each cell value must travel with its sheet.
            workbook.Worksheets.Insert(0, "C");
            workbook.Worksheets["C"].Cells[0, 0].Value = "c";
            workbook.Worksheets["B"].Name = "Renamed";
            workbook.Worksheets.Remove("A");

            ExcelWorkbook read = RoundTrip(workbook, true);

            Assert.Equal(new[] { "C", "Renamed" }, read.Worksheets.Names);
            Assert.Equal("c", read.Worksheets[0].Cells[0, 0].Value);
            Assert.Equal("b", read.Worksheets[1].Cells[0, 0].Value);
        }

        [Fact]
        public void SheetsAfterAnInsertedOneKeepTheirFormulasLinked()
        {
            // Sheet A starts at position 0 and B at 1; inserting Front at 0 pushes them to 1 and
            // 2.
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("A");
            ExcelWorksheet reader = workbook.Worksheets.Add("B");
            reader.Cells[0, 0].Value = "=A!A1*3";
            reader.Cells[1, 0].Value = 7.0;
            reader.Cells[1, 0].DefinedName = "onB";
            workbook.Worksheets.Insert(0, "Front");
            // The reference to sheet A follows it to its new place, and so does the name on B.
            Assert.Equal("'A'!A1*3", FormulaParser.RPNToString(reader.Rows[0][0].RPN, workbook));
            Assert.Equal(7.0, workbook.GetCellByName("onB").Value);
            // Cells made after the insert carry the sheet's new number, so the formula finds them.
            sheet.Cells[0, 0].Value = 1;
            sheet.Cells[1, 0].Value = "=A1+1";
            sheet.Rows[0][0].ParseValue("5");
            Assert.Equal(6.0, sheet.Cells[1, 0].Value);
            Assert.Equal(15.0, reader.Cells[0, 0].Value);
            Assert.True(workbook.Worksheets["Front"].Cells[1, 0].IsEmpty);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FormulasReadingARemovedOrMovedSheetKeepTheirValues(bool move)
        {
            // First!A1 is 10, so Second!A1 = 10*2 = 20 and Third!A1 = 20+1 = 21.
            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.Worksheets.Add("First").Cells[0, 0].Value = 10.0;
            ExcelWorksheet second = workbook.Worksheets.Add("Second");
            second.Cells[0, 0].Value = "=First!A1*2";
            second.Cells[1, 0].Value = 3.0;
            second.Cells[1, 0].DefinedName = "onSecond";
            workbook.Worksheets.Add("Third").Cells[0, 0].Value = "=Second!A1+1";
            // Either way First leaves the book, so Second and Third drop to positions 0 and 1. The
            // formulas that read First must keep their last values. The name on Second must still
            // resolve after the shift.
            if (move)
                workbook.Worksheets[0].MoveTo(new ExcelWorkbook());
            else
                workbook.Worksheets.Remove("First");

            Assert.Equal(3.0, workbook.GetCellByName("onSecond").Value);
            ExcelWorkbook read = RoundTrip(workbook, false);
            Assert.Equal(20.0, read.Worksheets[0].Cells[0, 0].Value);
            Assert.Equal(21.0, read.Worksheets[1].Cells[0, 0].Value);
            // The formula text read back names the sheet in quotes.
            Assert.Equal("='Second'!A1+1", read.Worksheets[1].Cells[0, 0].FormulaString);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FormulasReadingALaterSheetKeepTheirValuesWhenItIsRemovedOrMoved(bool move)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet notes = workbook.Worksheets.Add("Notes");
            ExcelWorksheet budget = workbook.Worksheets.Add("Budget");
            // B4 = B2+B3 = 900 + 350.5 = 1250.5, so Notes!A3 = 1250.5*2 = 2501, and Notes!A4
            // copies the text in Budget!A1.
            budget.Cells[1, 1].Value = 900.0;
            budget.Cells[2, 1].Value = 350.5;
            budget.Cells[3, 1].Value = "=B2+B3";
            budget.Cells[0, 0].Value = "text";
            notes.Cells[2, 0].Value = "=Budget!B4*2";
            notes.Cells[3, 0].Value = "=Budget!A1";
            // Budget sits after Notes, so Notes keeps position 0. The formulas must keep their
            // number and text values once Budget leaves, both in memory and after RoundTrip.
            if (move)
            {
                ExcelWorkbook other = new ExcelWorkbook();
                other.Worksheets.Add("Other");
                budget.MoveTo(other, "Moved");
            }
            else
                workbook.Worksheets.Remove("Budget");

            Assert.Equal(2501.0, notes.Cells[2, 0].Value);
            Assert.Equal("text", notes.Cells[3, 0].Value);
            Assert.Equal(2501.0, RoundTrip(workbook).Worksheets[0].Cells[2, 0].Value);
        }

        [Fact]
        public void ASheetMovedToAnotherNumberKeepsTheFormulasNamingIt()
        {
            // Data is at position 1 in the source; the target already holds two sheets, so Data
            // lands at position 2.
            ExcelWorkbook source = new ExcelWorkbook();
            source.Worksheets.Add("Front");
            ExcelWorksheet data = source.Worksheets.Add("Data");
            data.Cells[0, 0].Value = 4.0;
            // A self-reference by name, which must follow the sheet to its new position.
            data.Cells[1, 0].Value = "=Data!A1*2";
            ExcelWorkbook target = new ExcelWorkbook();
            target.Worksheets.Add("One");
            target.Worksheets.Add("Two");
            data.MoveTo(target);
            // After the move, parsing "5" into A1 gives A2 = 5*2 = 10, so the formula still reads
            // its own sheet.
            data.Rows[0][0].ParseValue("5");
            Assert.Equal(10.0, data.Cells[1, 0].Value);
            Assert.Equal("'Data'!A1*2", FormulaParser.RPNToString(data.Rows[1][0].RPN, target));
        }

        [Fact]
        public void InsertingARowAboveEmptyRowsMovesTheRowsBelow()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("G");
            // Rows 1 to 3 are empty. Inserting at 1 must still push row 4 to row 5, not just the
            // rows that hold cells.
            sheet.Cells[0, 0].Value = "Title";
            sheet.Cells[4, 0].Value = 5.0;
            sheet.Rows.Insert(1);

            ExcelWorksheet read = RoundTrip(workbook, false).Worksheets[0];
            Assert.True(read.Cells[4, 0].IsEmpty);
            Assert.Equal(5.0, read.Cells[5, 0].Value);
        }

        [Fact]
        public void MovingARowUpOrDownPastEmptyRowsKeepsEveryRow()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("R");
            // Fills rows 0, 2 and 4, leaving 1 and 3 empty.
            for (int r = 0; r < 5; r += 2)
                sheet.Cells[r, 0].Value = "r" + r;
            // Moving row 4 to 1 gives r0, r4, empty, r2, empty. Moving row 0 to 3 then gives r4,
            // empty, r2, r0, empty.
            sheet.Rows.MoveRow(4, 1);
            sheet.Rows.MoveRow(0, 3);
            string[] column = new string[5];
            for (int r = 0; r < 5; r++)
                column[r] = sheet.Cells[r, 0].Value as string;
            Assert.Equal(new[] { "r4", null, "r2", "r0", null }, column);
        }

        [Fact]
        public void FourthSheetHitsTheTrialCap()
        {
            // Three sheets are accepted. The fourth Add throws ExcelTrialException and leaves the
            // count at three.
            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.Worksheets.Add("1");
            workbook.Worksheets.Add("2");
            workbook.Worksheets.Add("3");
            Assert.Throws<ExcelTrialException>(() => workbook.Worksheets.Add("4"));
            Assert.Equal(3, workbook.Worksheets.Count);
        }

        [Fact]
        public void SameNameGetsACounter()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            // A repeated name gets the next free counter in parentheses rather than being refused.
            workbook.Worksheets.Add("S");
            workbook.Worksheets.Add("S");
            workbook.Worksheets.Add("S");
            Assert.Equal(new[] { "S", "S(1)", "S(2)" }, workbook.Worksheets.Names);
        }

        [Fact]
        public void ValuesOfEachKindSurviveXlsRoundTrip()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("Values");
            sheet.Cells[0, 0].Value = 12.5;
            // The int 7 comes back as the double 7.0.
            sheet.Cells[0, 1].Value = 7;
            sheet.Cells[0, 2].Value = "text";
            sheet.Cells[0, 3].Value = true;
            sheet.Cells[0, 4].Value = new DateTime(2021, 3, 4, 12, 0, 0);
            // ParseValue turns numeric text into a double and leaves other text as a string.
            sheet.Rows[1][0].ParseValue("42.25");
            sheet.Rows[1][1].ParseValue("abc");

            ExcelWorksheet read = RoundTrip(workbook, true).Worksheets[0];

            Assert.Equal(12.5, read.Cells[0, 0].Value);
            Assert.Equal(7.0, read.Cells[0, 1].Value);
            Assert.Equal("text", read.Cells[0, 2].Value);
            // A boolean read from BOOLERR comes back as its text.
            Assert.Equal("true", read.Cells[0, 3].Value);
            Assert.Equal(new DateTime(2021, 3, 4, 12, 0, 0), read.Cells[0, 4].Value);
            Assert.Equal(42.25, read.Cells[1, 0].Value);
            Assert.Equal("abc", read.Cells[1, 1].Value);
        }

        [Fact]
        public void NumberFormatDrivesValueWithFormat()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelCell cell = workbook.Worksheets.Add("F").Cells[0, 0];
            cell.Value = 1234.5;
            // With "0.00", 1234.5 formats as "1234.50". Bold and right alignment are checked after
            // the round trip as well.
            cell.Style.StringFormat = "0.00";
            cell.Style.Font.Bold = true;
            cell.Style.HorizontalAlignment = TypeOfHAlignment.Right;
            cell.SetFillColorOfCell(Color.Yellow, Color.Yellow, TypeOfFillPattern.Solid);

            Assert.Equal("1234.50", cell.ValueWithFormat());
            ExcelCell read = RoundTrip(workbook, true).Worksheets[0].Cells[0, 0];
            Assert.Equal("1234.50", read.ValueWithFormat());
            Assert.True(read.Style.Font.Bold);
            Assert.Equal(TypeOfHAlignment.Right, read.Style.HorizontalAlignment);
        }

        [Fact]
        public void ValueWithFormatTakesFractionsMonthNamesAndConditions()
        {
            ExcelCell cell = new ExcelWorkbook().Worksheets.Add("F").Cells[0, 0];
            // "# ?/2" on a whole number leaves no fraction part; TrimEnd lets the check ignore
            // trailing space where the fraction would go.
            cell.Value = 2;
            cell.Style.StringFormat = "# ?/2";
            Assert.Equal("2", cell.ValueWithFormat().TrimEnd());
            cell.Value = 2.5;
            // 2.5 with "# ?/?" splits into the whole part 2 and the fraction 1/2.
            cell.Style.StringFormat = "# ?/?";
            Assert.Equal("2 1/2", cell.ValueWithFormat());
            cell.Value = 50;
            // 50 fails the [>100] condition, so the second section, "0.000", applies.
            cell.Style.StringFormat = "[>100]0.0;0.000";
            Assert.Equal("50.000", cell.ValueWithFormat());
            cell.Value = 5;
            // 5 meets [=5], so the first section, "0.0", applies.
            cell.Style.StringFormat = "[=5]0.0;0.000";
            Assert.Equal("5.0", cell.ValueWithFormat());
            cell.Value = new DateTime(2021, 3, 4);
            // "mmmm" gives the full month name in the current culture, here for March.
            cell.Style.StringFormat = "mmmm";
            Assert.Equal(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(3), cell.ValueWithFormat());
        }

        [Fact]
        public void NullInATextFormattedCellLeavesItBlank()
        {
            ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Text");
            sheet.Cells[0, 0].Value = "a";
            // Assigning null after the "@" text format must empty the cell rather than keep an
            // empty text value.
            sheet.Cells[0, 0].Style.StringFormat = "@";
            sheet.Cells[0, 0].Value = null;
            Assert.True(sheet.Cells[0, 0].IsEmpty);
            // A column inserted into a sheet of text format makes its cells with a null value.
            sheet.Style.StringFormat = "@";
            sheet.Cells[1, 0].Value = "b";
            // Inserting column 0 moves "b" from column 0 to column 1 in the same row.
            sheet.Columns.Insert(0);
            Assert.Equal("b", sheet.Cells[1, 1].Value);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MergedRangeWithOutsideBordersSurvivesRoundTrip(bool xls)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("M");
            // B2:C3 covers rows 1 to 2 and columns 1 to 2.
            sheet.Cells["B2:C3"].IsMerged = true;
            sheet.Cells[1, 1].Value = "merged";
            // The indexer gives the whole merged area, so Outside becomes All on its shared style.
            sheet.Cells[1, 1].SetBordersStyles(TypeOfMultipleBorders.Outside, TypeOfBorderLine.Thick, Color.Red);

            ExcelWorksheet read = RoundTrip(workbook, xls).Worksheets[0];

            Assert.True(read.Cells[1, 1].IsMerged);
            Assert.Equal("merged", read.Cells[1, 1].Value);
            Assert.Equal(2, read.Cells[1, 1].Height + read.Cells[1, 1].Width);
            // C3 is the bottom-right cell of the area, so it must carry both the bottom and the
            // right edge.
            ExcelCellBorder corner = read.Rows[2][2].Style.Borders;
            Assert.Equal(TypeOfBorderLine.Thick, corner.BottomLineStyle);
            Assert.Equal(TypeOfBorderLine.Thick, corner.RightLineStyle);
            Assert.Equal(Color.Red.ToArgb(), corner.RightLineColor.ToArgb());
        }

        [Fact]
        public void BorderChangeOnAReadMergedCellReachesTheEdgeCells()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("M");
            // A1:B3 covers rows 0 to 2 and columns 0 to 1.
            sheet.Cells["A1:B3"].IsMerged = true;
            sheet.Cells[0, 0].Value = "m";
            ExcelWorksheet read = RoundTrip(workbook, true).Worksheets[0];

            // A cell read from a file carries a style of its own that passes border changes to
            // the matching edge of its merged area.
            ExcelCellBorder topLeft = read.Rows[0][0].Style.Borders;
            topLeft.BottomLineStyle = TypeOfBorderLine.Double;
            topLeft.RightLineStyle = TypeOfBorderLine.Dotted;

            // The bottom edge reaches both cells of row 2 but not the inner cell A2.
            Assert.Equal(TypeOfBorderLine.Double, read.Rows[2][0].Style.Borders.BottomLineStyle);
            Assert.Equal(TypeOfBorderLine.Double, read.Rows[2][1].Style.Borders.BottomLineStyle);
            Assert.Equal(TypeOfBorderLine.None, read.Rows[1][0].Style.Borders.BottomLineStyle);
            // The right edge reaches B2 in column 1 but not A2 in column 0.
            Assert.Equal(TypeOfBorderLine.Dotted, read.Rows[1][1].Style.Borders.RightLineStyle);
            Assert.Equal(TypeOfBorderLine.None, read.Rows[1][0].Style.Borders.RightLineStyle);
        }

        [Fact]
        public void UnmergingAnyCellClearsTheWholeArea()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("M");
            sheet.Cells["A1:B2"].IsMerged = true;
            // Clearing the merge through the bottom-right cell must also clear it on the top-left
            // cell.
            sheet.Rows[1][1].IsMerged = false;
            Assert.False(sheet.Rows[0][0].IsMerged);
            Assert.False(sheet.Rows[1][1].IsMerged);
        }

        [Fact]
        public void InsertingARowShiftsEachMergedCellOnce()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("M");
            // A2:B4 covers rows 1 to 3. Inserting row 0 must move it to rows 2 to 4 once. Both
            // corners must report that same range, not a range shifted again for each cell in the
            // area.
            sheet.Cells["A2:B4"].IsMerged = true;
            sheet.Rows.Insert(0);
            foreach (BasicExcelCell cell in new[] { sheet.Rows[2][0], sheet.Rows[4][1] })
            {
                Assert.Equal(2, cell.MergedCells.FirstRow);
                Assert.Equal(4, cell.MergedCells.LastRow);
            }
        }

        [Fact]
        public void AColumnMovedLeftLandsAtTheGivenPosition()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("C");
            for (int c = 0; c < 5; c++)
                sheet.Cells[0, c].Value = "c" + c;
            // Removing column 3 and inserting it at 1 gives c0, c3, c1, c2, c4.
            sheet.Columns.MoveColumn(3, 1);
            string[] row = new string[5];
            for (int c = 0; c < 5; c++)
                row[c] = (string)sheet.Cells[0, c].Value;
            Assert.Equal(new[] { "c0", "c3", "c1", "c2", "c4" }, row);
        }

        [Fact]
        public void RowAndColumnStylesReachTheirCells()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("S");
            sheet.Cells[0, 0].Value = 1;
            sheet.Cells[0, 3].Value = 2;
            sheet.Cells[5, 2].Value = 3;
            // Row 0 reaches D1, and column 2 reaches C6. C6 keeps no top line, since row 5 has no
            // style.
            sheet.Rows[0].Style.Borders.TopLineStyle = TypeOfBorderLine.Medium;
            sheet.Columns[2].Style.Borders.LeftLineColor = Color.Green;

            Assert.Equal(TypeOfBorderLine.Medium, sheet.Rows[0][3].Style.Borders.TopLineStyle);
            Assert.Equal(Color.Green, sheet.Rows[5][2].Style.Borders.LeftLineColor);
            Assert.Equal(TypeOfBorderLine.None, sheet.Rows[5][2].Style.Borders.TopLineStyle);
            // A cell first reached through its column takes its own row's style.
            sheet.Rows[7].Style.Borders.BottomLineStyle = TypeOfBorderLine.Thin;
            Assert.Equal(TypeOfBorderLine.Thin, sheet.Columns[1].Cells[7].Style.Borders.BottomLineStyle);
        }

        [Fact]
        public void RowsAndColumnsReachTheCellsAcrossThem()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("S");
            sheet.Cells[0, 0].Value = "a";
            // A column's cells run to the last row, a row's to the last column.
            sheet.Columns[1].Cells[20000].Value = 2.0;
            Assert.Equal(2.0, sheet.Cells[20000, 1].Value);
            Assert.Throws<ExcelColumnIndexException>(() => sheet.Rows[0].Cells[16384]);
            // A cell assigned through a row or a column lands at that row and column.
            sheet.Rows[1].Cells[3] = sheet.Cells[0, 0];
            sheet.Columns[4].Cells[5] = sheet.Cells[0, 0];
            Assert.Equal("a", sheet.Cells[1, 3].Value);
            Assert.Equal("a", sheet.Cells[5, 4].Value);
            Assert.True(sheet.Cells[4, 5].IsEmpty);
        }

        [Fact]
        public void ColumnWidthsAndRowHeightsSurviveXlsRoundTrip()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("W");
            sheet.Cells[3, 2].Value = "x";
            // Width and height are set on row 3 and column 2, which hold a value, and on row 40 at
            // the end of the filled rows.
            sheet.Columns[2].Width = 120;
            sheet.Rows[3].Height = 40;
            // With 41 rows, row 40 lies in the second 32-row block of ROW records.
            for (int r = 0; r <= 40; r++)
                sheet.Cells[r, 0].Value = r;
            sheet.Rows[40].Height = 30;

            ExcelWorksheet read = RoundTrip(workbook, true).Worksheets[0];

            Assert.Equal(120, read.Columns[2].Width);
            Assert.Equal(40, read.Rows[3].Height);
            Assert.Equal(30, read.Rows[40].Height);
        }

        /// <summary>
        /// Writes a PNG that is 10 pixels high and filled with one color to a temp file with a
        /// unique name. The width lets tests tell the images apart after a read: 10 for red, 20 for
        /// blue.
        /// </summary>
        private static string ImageFile(Color color, int width)
        {
            string file = Path.Combine(Path.GetTempPath(), "picture-" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bitmap = new Bitmap(width, 10))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        [Fact]
        public void RemovingAPictureLeavesTheOthersOnTheirImages()
        {
            string red = ImageFile(Color.Red, 10), blue = ImageFile(Color.Blue, 20);
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet first = workbook.Worksheets.Add("A");
            ExcelWorksheet second = workbook.Worksheets.Add("B");
            // The first sheet holds red, blue and red, and the second holds blue; removing index 0
            // leaves blue and red on the first.
            first.Pictures.Add(red);
            first.Pictures.Add(blue);
            first.Pictures.Add(red);
            second.Pictures.Add(blue);
            first.Pictures.RemoveAt(0);
            // The last picture is now the only user of the red image, which goes from the book.
            first.Pictures.RemoveAt(1);
            // Both remaining pictures must still show the 20-pixel blue image after the red one is
            // gone.
            Assert.Equal(20, first.Pictures[0].Image.Width);
            Assert.Equal(20, second.Pictures[0].Image.Width);
            // An image that another sheet still shows stays in the book.
            second.Pictures.Add(red);
            first.Pictures.Add(red);
            first.Pictures.RemoveAt(1);
            Assert.Equal(10, second.Pictures[1].Image.Width);
        }

        [Fact]
        public void SheetCopiesAndMovesIntoAnotherWorkbook()
        {
            ExcelWorkbook source = new ExcelWorkbook();
            ExcelWorksheet first = source.Worksheets.Add("First");
            // SetPosition with two values puts both ends of the anchor on row 2. The copy's own
            // four-value SetPosition below must not move it.
            first.Pictures.Add(ImageFile(Color.Red, 10)).SetPosition(2, 1);
            first.Cells[0, 0].Value = "one";
            first.Cells[0, 0].DefinedName = "onFirst";
            first.Cells[0, 1].Value = 1;
            first.Cells[1, 1].Value = "=B1*2";
            ExcelWorksheet second = source.Worksheets.Add("Second");
            second.Cells[1, 1].Value = 2.5;
            second.Cells[1, 1].DefinedName = "onSecond";
            ExcelWorkbook target = new ExcelWorkbook();

            first.CopyTo(target, "Copy");
            // The copy keeps "one", since the later change to the source cell must not reach it.
            first.Cells[0, 0].Value = "changed";
            // The copy's picture has a place of its own.
            target.Worksheets[0].Pictures[0].SetPosition(5, 3, 6, 4);
            Assert.Equal(2, first.Pictures[0].Anchor.From.Row);
            Assert.Equal(2, first.Pictures[0].Anchor.To.Row);
            second.MoveTo(target);
            // The copied formula is linked to the copied cells, not to the original ones.
            target.Worksheets[0].Rows[0][1].ParseValue("4");
            Assert.Equal(8.0, target.Worksheets[0].Cells[1, 1].Value);
            Assert.Equal(2.0, first.Cells[1, 1].Value);

            // The moved sheet takes its own defined names along and leaves the others.
            Assert.Equal(new[] { "First" }, source.Worksheets.Names);
            Assert.Equal(new[] { "onFirst" }, source.GetListNamesOfCells());
            ExcelWorkbook read = RoundTrip(target, true);
            Assert.Equal(new[] { "Copy", "Second" }, read.Worksheets.Names);
            Assert.Equal("one", read.Worksheets[0].Cells[0, 0].Value);
            Assert.Equal(2.5, read.Worksheets[1].Cells[1, 1].Value);
            Assert.Equal(2.5, read.GetCellByName("onSecond").Value);
        }

        [Fact]
        public void HeaderTextSurvivesXlsRoundTrip()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("H");
            // In header text, &C and &L open the centre and the left section.
            sheet.Header.DefaultString = "&CReport";
            sheet.Header.FirstPageString = "&LFirst";

            ExcelWorksheet read = RoundTrip(workbook, true).Worksheets[0];

            // FirstPageString was set without IsDifferentFirst, so the first page reads back the
            // default text. The footer, never set, reports no header or footer.
            Assert.Equal("&CReport", read.Header.FirstPage);
            Assert.True(read.Header.IsHeader);
            Assert.False(read.Footer.HasHeaderFooter);
        }

        [Fact]
        public void FirstAndEvenPageTextsSurviveXlsxRoundTrip()
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            ExcelWorksheet sheet = workbook.Worksheets.Add("H");
            sheet.Header.DefaultString = "&CReport";
            sheet.Header.FirstPageString = "&LFirst";
            // The first-page and even-page texts are kept only with their switches on, and the odd
            // page takes the default text.
            sheet.Header.IsDifferentFirst = true;
            sheet.Footer.DefaultString = "&ROdd";
            sheet.Footer.EvenPageString = "&REven";
            sheet.Footer.IsDifferentOddEven = true;

            ExcelWorksheet read = RoundTrip(workbook, false).Worksheets[0];

            Assert.Equal("&LFirst", read.Header.FirstPage);
            Assert.Equal("&CReport", read.Header.OddPage);
            Assert.Equal("&REven", read.Footer.EvenPage);
            // Without a first-page text of its own, the first page shows the default text.
            Assert.Equal("&ROdd", read.Footer.FirstPage);
        }
    }
}
