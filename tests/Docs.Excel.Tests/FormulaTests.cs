/*
 * Checks formula handling from start to end. A string starting with "=" set as a cell value is
 * parsed into tokens, calculated, linked to the cells it reads and recalculated when they change.
 * Most tests build a fresh workbook through NewSheet, whose column A holds 2, 3, a blank and 7, so
 * each expected value can be traced by hand against those four cells. Calc places a formula in a
 * cell away from that data and returns its result. Other tests call FormulaParser directly, shift
 * rows and columns, or pass the workbook through an XLS and check that formulas, constants and
 * names come through intact.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;
using static Docs.Excel.Tests.Workbooks;

namespace Docs.Excel.Tests
{
    public class FormulaTests
    {
        /// <summary>
        /// Gives every test the same data in column A. Indexes are row then column, counted from
        /// zero. The workbook is passed out so a test can add more sheets to it.
        /// </summary>
        private static ExcelWorksheet NewSheet(out ExcelWorkbook book)
        {
            book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("Sheet1");
            ws.Cells[0, 0].Value = 2.0;   // A1
            ws.Cells[1, 0].Value = 3.0;   // A2
            ws.Cells[3, 0].Value = 7.0;   // A4, A3 stays blank
            return ws;
        }

        /// <summary>
        /// Each call builds a new workbook, so formulas never see one another. J10 lies outside
        /// A1:A4, so no formula here refers to its own cell. Setting the text assigns the formula,
        /// and reading Value then returns the calculated result, not the text.
        /// </summary>
        private static object Calc(string formula)
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            ws.Cells[9, 9].Value = formula;
            return ws.Cells[9, 9].Value;
        }

        [Fact]
        public void FormulaStringIsParsedAndCalculated()
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            ExcelWorksheet other = book.Worksheets.Add("Sheet2");
            other.Cells[0, 0].Value = 10.0;

            ws.Cells[0, 2].Value = "=SUM(A1:A4)+AVERAGE(A1:A4)*IF(A1<A2;2;0)";
            ws.Cells[1, 2].Value = "=Sheet2!A1*A1&\" units\"";

            Assert.Equal("=SUM(A1:A4)+AVERAGE(A1:A4)*IF(A1<A2;2;0)", ws.Cells[0, 2].FormulaString);
            // SUM gives 2+3+7 = 12 and AVERAGE gives 12/3 = 4, because the blank is not counted.
            // IF gives 2 because 2 < 3, so the result is 12 + 4*2 = 20. Arguments are separated by
            // semicolons.
            Assert.Equal(12.0 + 4.0 * 2, ws.Cells[0, 2].Value);
            // Sheet2!A1 * A1 is 10 * 2 = 20, and & joins the number as text without a decimal
            // part.
            Assert.Equal("20 units", ws.Cells[1, 2].Value);

            ExcelCell[] precedents = ws.Cells[0, 2].GetTracePrecedents();
            // All four cells of A1:A4 are listed, including the blank A3, with A1 first.
            Assert.Equal(4, precedents.Length);
            Assert.Equal(2.0, precedents[0].Value);
            // The precedent of the second formula is the cell on the other sheet, so references
            // across sheets are traced as well.
            Assert.Equal(10.0, ws.Cells[1, 2].GetTracePrecedents()[0].Value);   // Sheet2!A1

            // A number set on a cell that a formula reads recalculates the formula.
            other.Cells[0, 0].Value = 5;
            // 5 * 2 = 10, and an int value drives the recalculation just as a double does.
            Assert.Equal("10 units", ws.Cells[1, 2].Value);
            // A number set on the formula cell leaves it unlinked.
            ws.Cells[1, 2].Value = 1.0;
            other.Cells[0, 0].Value = 6;
            Assert.Equal(1.0, ws.Cells[1, 2].Value);
        }

        [Theory]
        [InlineData("=1+2*3", 7.0)]
        [InlineData("=(1+2)*3", 9.0)]
        [InlineData("=10-4-3", 3.0)]
        [InlineData("=1+10/4*2", 6.0)]
        [InlineData("=-A1^2", 4.0)]
        [InlineData("=2*-3", -6.0)]
        [InlineData("=2*--A1", 4.0)]
        [InlineData("=2*(-3+1)", -4.0)]
        [InlineData("=2*(1*2+3)", 10.0)]
        [InlineData("=SUM(1;-2)", -1.0)]
        [InlineData("=+A1*2", 4.0)]
        [InlineData("=50%*4", 2.0)]
        [InlineData("=(A1+A2)%", 0.05)]
        public void OperatorsFollowPriority(string formula, double expected)
        {
            // Results are compared to 10 decimal places, since results such as 0.05 are not exact
            // in binary. 1+10/4*2 works left to right as 1 + 2.5*2 = 6. -A1^2 is 4 because the
            // unary minus binds before the power, giving (-2)^2.
            Assert.Equal(expected, (double)Calc(formula), 10);
        }

        [Theory]
        [InlineData("=A1<A2", true)]
        [InlineData("=A1>=A2", false)]
        [InlineData("=A1<>A2", true)]
        [InlineData("=A1=2", true)]
        [InlineData("=false", false)]
        [InlineData("=NOT(A1>A2)", true)]
        [InlineData("=AND(A1<A2;A2>A1)", true)]
        [InlineData("=OR(A1>A2;FALSE())", false)]
        [InlineData("=AND(A1;0)", false)]          // a number is false only when it is zero
        [InlineData("=OR(0;A1)", true)]
        [InlineData("=NOT(0)", true)]
        public void ComparisonsAndLogicalValues(string formula, bool expected)
        {
            // Both sides are lowered to text, so the check holds whether the result comes back as
            // a bool or as text. The lower-case "=false" shows that the name is read without
            // regard to case.
            Assert.Equal(expected.ToString().ToLower(), Calc(formula).ToString().ToLower());
        }

        [Theory]
        [InlineData("=\"a\"&\"b\"&A1", "ab2")]
        [InlineData("=IF(A1>A2;\"big\";\"small\")", "small")]
        [InlineData("=IF(A1<A2;\"yes\")", "yes")]
        [InlineData("=IF(A1;\"yes\";\"no\")", "yes")]
        [InlineData("=\"é\"&A1", "é2")]
        [InlineData("=REPLACE(\"abc\";2;5;\"X\")", "aX")]
        [InlineData("=PROPER(\"hello wORLD\")", "Hello World")]
        [InlineData("=PROPER(A3)", "")]
        [InlineData("=FIXED(1234.5;2)", "1,234.50")]
        [InlineData("=CONCATENATE(\"x\";LEFT(\"abc\";2))", "xab")]
        [InlineData("=LEFT(\"abc\";A1)", "ab")]
        [InlineData("=1/0", "#DIV/0!")]
        [InlineData("=MOD(1;0)", "#DIV/0!")]
        [InlineData("=REPT(\"a\";-1)", "#VALUE!")]
        [InlineData("=\"a\"+1", "#VALUE!")]
        public void TextResultsAndErrorValues(string formula, string expected)
        {
            // Errors come back as their text, such as "#DIV/0!", and a number joined to text loses
            // its decimal part, so A1 gives "2". REPLACE with a length past the end drops the rest
            // of the text: "abc" from position 2 gives "a" plus "X".
            Assert.Equal(expected, Calc(formula));
        }

        [Theory]
        [InlineData("=SUM(A1:A4)", 12.0)]          // tAttrSum over a range with a blank
        [InlineData("=SUM(A1:A2;A4;1)", 13.0)]     // tFuncVar, the range flattened
        [InlineData("=AVERAGE(A1:A4)", 4.0)]       // the blank is left out
        [InlineData("=MAX(A1:A4)-MIN(A1:A4)", 5.0)]
        [InlineData("=SUBTOTAL(9;A1:A2)", 5.0)]
        [InlineData("=COUNT(A1:A4)", 3.0)]
        public void RangesPassTheirCellValues(string formula, double expected)
        {
            // Blank cells inside a range are skipped, so COUNT(A1:A4) is 3 and AVERAGE is 12/3 =
            // 4. SUBTOTAL with code 9 sums, giving 2+3 = 5. The SUM with a flattened range gives
            // 2+3+7+1 = 13.
            Assert.Equal(expected, Calc(formula));
        }

        [Fact]
        public void ReferencesToAnotherSheetReadThatSheet()
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            ExcelWorksheet other = book.Worksheets.Add("Data 2");
            other.Cells[0, 0].Value = 4.0;
            other.Cells[1, 0].Value = 6.0;

            // A sheet name with a space is quoted. A reference without a sheet reads the formula's
            // own sheet, so the result is 6 - 2 = 4.
            ws.Cells[5, 0].Value = "='Data 2'!A2-A1";
            ws.Cells[6, 0].Value = "=SUM('Data 2'!A1:A2)";
            Assert.Equal(4.0, ws.Cells[5, 0].Value);
            Assert.Equal(10.0, ws.Cells[6, 0].Value);
        }

        [Theory]
        [InlineData("1=>2")]
        [InlineData("1<<2")]
        [InlineData("YEAR(1)")]          // no such function
        [InlineData("ROUND(2.5)")]       // too few arguments
        [InlineData("IF(1;2;3;4)")]      // too many arguments
        public void WrongFormulaThrowsFormulaException(string formula)
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            // StringToRPN takes the formula without its leading "=", unlike a cell value.
            Assert.ThrowsAny<FormulaException>(() => FormulaParser.StringToRPN(formula, ws));

            // Set on a cell, the wrong formula leaves the cell blank without a formula or value.
            ws.Cells[5, 5].Value = 123.0;
            // The cell gets 123 first so that the test can show the failed formula removes an
            // existing value.
            ws.Cells[5, 5].Value = "=" + formula;
            Assert.True(ws.Cells[5, 5].IsEmpty);
            Assert.Equal(string.Empty, ws.Cells[5, 5].FormulaString);
            Assert.Equal(string.Empty, ws.Cells[5, 5].Value);
            // The written HTML no longer holds the earlier 123, so the failed formula cleared the
            // cell rather than keeping its old content.
            Assert.DoesNotContain(">123<", book.WriteHTML());
        }

        // Results of LibreOffice Calc for the same formulas.
        [Theory]
        [InlineData("=ATAN2(1;2)", 1.10714871779409)]
        [InlineData("=LOG(100)", 2.0)]
        [InlineData("=MOD(-7;3)", 2.0)]
        [InlineData("=MOD(7;-3)", -2.0)]
        [InlineData("=ROUND(-2.5;0)", -3.0)]
        [InlineData("=ROUND(1234.5;-2)", 1200.0)]
        [InlineData("=ROUND(1.005;2)", 1.01)]        // 1.005 * 100 is 100.49999999999999
        [InlineData("=ROUNDUP(-2.345;1)", -2.4)]
        [InlineData("=ROUNDDOWN(0.29;2)", 0.29)]
        [InlineData("=ROUNDDOWN(-1234;-2)", -1200.0)]
        [InlineData("=ODD(-1.5)", -3.0)]
        [InlineData("=CEILING(-7;3)", -6.0)]
        [InlineData("=FLOOR(-7;3)", -9.0)]
        [InlineData("=FLOOR(0.3;0.1)", 0.3)]     // 0.3 / 0.1 is 2.9999999999999996
        [InlineData("=COMBIN(5;2)", 10.0)]
        [InlineData("=SLN(1000;100;5)", 180.0)]
        [InlineData("=DATE(2020;2;29)", 43890.0)]
        [InlineData("=MINUTE(0.51)", 14.0)]
        [InlineData("=MONTH(61)", 3.0)]          // serial 60 is the nonexistent 29 February 1900
        [InlineData("=HOUR(61.5)", 12.0)]
        public void FunctionsGiveTheResultsOfLibreOffice(string formula, double expected)
        {
            // Whole results are exact, others to 10 decimals.
            Assert.Equal(expected, Convert.ToDouble(Calc(formula)), expected == Math.Floor(expected) ? 15 : 10);
        }

        [Fact]
        public void NowGivesTheSerialOfToday()
        {
            DateTime today = DateTime.Today;
            // INT drops the time of day from NOW, so today's serial at midnight must match the
            // DATE built from today's year, month and day.
            Assert.Equal(Convert.ToDouble(Calc(string.Format("=DATE({0};{1};{2})", today.Year, today.Month, today.Day))),
                Convert.ToDouble(Calc("=INT(NOW())")));
        }

        [Fact]
        public void DollarUsesTheCurrencyFormatOfTheCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is fixed so that the currency sign and separators are known. The finally
            // block restores the old culture so other tests run under their usual one.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal("$1,234.50", Calc("=DOLLAR(1234.5)"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MathRoundingOfNegativeAndLargeValues()
        {
            // -1.2346 rounds to the nearest value at 3 decimals, -1.235. 3000000000.5 lies beyond
            // the range of a 32-bit int and keeps its half when rounded to one decimal.
            Assert.Equal(-1.235, MathUtilities.round(-1.2346, 3));
            Assert.Equal(3000000000.5, MathUtilities.round(3000000000.5, 1));
        }

        [Fact]
        public void RegistryIsIndexedByBiffId()
        {
            // Creating a workbook fills the function registry that these checks read.
            new ExcelWorkbook();
            Assert.True(Functions.IsInitialized);
            Assert.Equal("IF", Functions.GetFunction((short)1).Name);
            Assert.Equal("SUM", Functions.GetFunction((short)4).Name);
            Assert.Equal("FALSE", Functions.FunctionsList[35].Name);
            // Lookup by name ignores case.
            Assert.Equal((short)4, Functions.GetFunction("sum").ID);
            // Each registered function sits at the index equal to its own ID, so the list can be
            // read directly with the ID taken from a token. Null entries are IDs with no function.
            for (int id = 0; id < Functions.FunctionsList.Length; id++)
                if (Functions.FunctionsList[id] != null)
                    Assert.Equal(id, Functions.FunctionsList[id].ID);
            // An unknown ID throws when it is looked up directly. Calculate turns the same case
            // into the "#NAME?" error value instead of throwing. No worksheet is passed, since
            // these tokens refer to no cells.
            Assert.Throws<IdOfFunctionException>(() => Functions.GetFunction((short)2));
            // tInt 1, then tFunc with the unknown id 2.
            Assert.Equal("#NAME?", FormulaParser.Calculate(new byte[] { 0x1E, 1, 0, 0x41, 2, 0 }, null));
        }

        [Fact]
        public void ReferencesAtTheInsertedRowAndColumnMove()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("I");
            ws.Cells[0, 0].Value = 11.0;
            ws.Cells[0, 1].Value = "=A1*2";
            ws.Rows.Insert(0);
            ws.Columns.Insert(0);
            // The insert moves the formula from B1 to C2 and its reference from A1 to B2, which
            // still holds 11. So 11*2 = 22 comes back through RoundTrip.
            Assert.Equal(22.0, RoundTrip(book, false).Worksheets[0].Cells[1, 2].Value);
        }

        [Fact]
        public void NumbersInAFormulaSurviveAnInsert()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("N");
            ws.Cells[0, 0].Value = "=A3+36";   // 36 is the byte of a cell reference token
            ws.Cells[1, 0].Value = 1.0;
            ws.Cells[2, 0].Value = 2.0;
            ws.Rows.Insert(1);
            // The insert at row index 1 moves the 2.0 from A3 to A4, and the formula's reference
            // moves with it. The result stays 2 + 36 = 38, because the constant 36 is left as a
            // number.
            Assert.Equal(38.0, RoundTrip(book).Worksheets[0].Cells[0, 0].Value);
        }

        [Fact]
        public void FormulaStringFollowsAnInsertAndARemoval()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("F");
            ws.Cells[0, 0].Value = "=SUM(C1:C5)";
            // The row insert at index 2 falls inside C1:C5 and widens it to C1:C6. The column
            // insert at index 1 lies left of C, so the range moves to column D.
            ws.Rows.Insert(2);
            ws.Columns.Insert(1);
            Assert.Equal("=SUM(D1:D6)", ws.Cells[0, 0].FormulaString);
            // Removing the row and then the column undoes each step, giving back C1:C5.
            ws.Rows.Remove(2);
            Assert.Equal("=SUM(D1:D5)", ws.Cells[0, 0].FormulaString);
            ws.Columns.Remove(1);
            Assert.Equal("=SUM(C1:C5)", ws.Cells[0, 0].FormulaString);
        }

        [Fact]
        public void CellsAnInsertMakesInsideARangeAreLinked()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("L");
            ws.Cells[0, 0].Value = 10.0;
            ws.Cells[1, 0].Value = 20.0;
            ws.Cells[0, 2].Value = "=SUM(A1:B2)";
            // The new row at index 1 falls inside A1:B2, which grows to A1:B3. A value set in the
            // new A2 is added, 10 + 20 + 5 = 35, so the formula is linked to cells that the insert
            // created.
            ws.Rows.Insert(1);
            ws.Cells[1, 0].Value = 5.0;
            Assert.Equal(35.0, ws.Cells[0, 2].Value);
            // The new column B widens the range to A1:C3 and moves the formula to D1, so the sum
            // becomes 35 + 4 = 39.
            ws.Columns.Insert(1);
            ws.Cells[0, 1].Value = 4.0;
            Assert.Equal(39.0, ws.Cells[0, 3].Value);
        }

        [Fact]
        public void ChainsRecalculate()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("C");
            ws.Cells[0, 0].Value = 1.0;
            ws.Cells[0, 1].Value = "=A1*2";
            ws.Cells[0, 2].Value = "=B1+1";
            // A1 = 5 gives B1 = 10 and then C1 = 11, so a change flows on through a formula that
            // reads another formula.
            ws.Cells[0, 0].Value = 5.0;
            Assert.Equal(11.0, ws.Cells[0, 2].Value);
        }

        [Fact]
        public void RangeNameOnAnotherSheetIsReadAndLinked()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet data = book.Worksheets.Add("Data");
            data.Cells[0, 0].Value = 1.0;
            data.Cells[1, 0].Value = 2.0;
            // The name covers Data!A1:A2 and is used from the other sheet.
            data.Cells["A1:A2"].DefinedName = "Prices";
            ExcelWorksheet ws = book.Worksheets.Add("Sum");
            ws.Cells[0, 0].Value = "=SUM(Prices)";
            // The sum is 1 + 5 = 6 after the change. The same value after RoundTrip shows the name
            // reference is kept there too.
            data.Cells[1, 0].Value = 5.0;
            Assert.Equal(6.0, ws.Cells[0, 0].Value);
            Assert.Equal(6.0, RoundTrip(book).Worksheets[1].Cells[0, 0].Value);
        }

        [Fact]
        public void NamesOfEmptyCellsReadAsBlank()
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            ws.Cells["B1"].DefinedName = "Rate";
            ws.Cells["A3:A4"].DefinedName = "Some";   // A3 is blank
            ws.Cells[0, 2].Value = "=Rate*2";
            ws.Cells[1, 2].Value = "=AND(Some)";
            // B1 was never set, so Rate reads as 0 and Rate*2 gives 0. AND skips the blank A3 and
            // sees only 7, which is nonzero, so it gives true.
            Assert.Equal(0.0, ws.Cells[0, 2].Value);
            Assert.Equal("true", ws.Cells[1, 2].Value.ToString().ToLower());
        }

        [Fact]
        public void FormulaThatCannotBeCalculatedKeepsTheCellValue()
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            ws.Cells[0, 2].Value = "=SUM('Sheet1'!A:A)";   // a whole column of another sheet
            // The formula is dropped. C1 keeps its earlier content, which was empty, and no
            // formula text is stored.
            Assert.Equal(string.Empty, ws.Cells[0, 2].Value);
            Assert.Equal(string.Empty, ws.Cells[0, 2].FormulaString);
        }

        [Fact]
        public void FormulaTextIsRebuiltFromItsTokens()
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            string formula = "IF(A1=TRUE;\"é\";\"€\")&\"c\"";
            // The text rebuilt from the tokens matches the input character for character. So the
            // semicolon separator, the upper-case TRUE, the Latin-1 é and the euro sign outside
            // Latin-1 all survive.
            Assert.Equal(formula, FormulaParser.RPNToString(FormulaParser.StringToRPN(formula, ws), book));
        }

        [Fact]
        public void FormulasOfAnXlsKeepTheirConstants()
        {
            // B1:B4 hold the shared formula =A1+44, and 44 is the byte of a relative reference token.
            ExcelWorkbook book = ExcelWorkbook.ReadXLS(Path.Combine("Data", "LibreOfficeFormulas.xls"));
            ExcelWorksheet ws = book.Worksheets[0];
            // The third row of the shared formula reads A3, its reference shifted to its own row,
            // while the constant 44 stays as it is.
            Assert.Equal("=A3+44", ws.Cells[2, 1].FormulaString);
            ws.Cells[2, 0].Value = 10.0;
            // Once A3 has a value the result is 10 + 44 = 54, so the shared formula is linked to
            // the cell it reads.
            Assert.Equal(54.0, ws.Cells[2, 1].Value);
            // Text of one byte (Latin-1) and of two bytes (UTF-16) a character.
            Assert.Equal("=\"Café \"&A1", ws.Cells[0, 2].FormulaString);
            Assert.Equal("€ 2", ws.Cells[1, 2].Value);
            // The tokens are written to an XLS as they are, so they take BIFF8's form too.
            Assert.Equal(new byte[] { 0x17, 1, 0, 0xE9 }, FormulaParser.StringToRPN("\"é\"", ws));
        }

        [Fact]
        public void NameInAFormulaSurvivesAnInsert()
        {
            ExcelWorkbook book = new ExcelWorkbook();
            ExcelWorksheet ws = book.Worksheets.Add("N");
            for (int i = 0; i < 45; i++)
                ws.Cells[i, 3].DefinedName = "N" + i;   // names 36 and 45 have the indexes 0x24 and 0x2D, token ids
            // N35 is read here as a defined name, not as a cell in column N. After the insert it
            // stays N35, while A3 moves to A4.
            ws.Cells[0, 0].Value = "=N35+A3";
            ws.Rows.Insert(1);
            Assert.Equal("=N35+A4", ws.Cells[0, 0].FormulaString);
            // Reading an XLS rewrites the relative areas of its formulas.
            ws.Cells[0, 1].Value = "=N44+A3";
            Assert.Equal("=N44+A3", RoundTrip(book).Worksheets[0].Cells[0, 1].FormulaString);
        }

        [Fact]
        public void FormulasSurviveXls()
        {
            ExcelWorkbook book;
            ExcelWorksheet ws = NewSheet(out book);
            ws.Cells[0, 1].Value = "=SUM(A1:A4)*2";
            ws.Cells[1, 1].Value = "=A1<A2";
            ws.Cells[2, 1].Value = "=\"n=\"&A1";
            ws.Cells[3, 1].Value = "=A1/0";

            // The workbook is written to XLS bytes and read back, so the results, text, errors and
            // formula tokens all pass through that format.
            ExcelWorkbook back = ExcelWorkbook.ReadXLS(book.WriteXLS());
            ExcelWorksheet rs = back.Worksheets[0];
            // SUM(A1:A4)*2 is 12*2 = 24.
            Assert.Equal(24.0, rs.Cells[0, 1].Value);
            Assert.Equal("true", rs.Cells[1, 1].Value.ToString().ToLower());
            Assert.Equal("n=2", rs.Cells[2, 1].Value);
            Assert.Equal("#DIV/0!", rs.Cells[3, 1].Value);
            // RPNToString rebuilds the text from the tokens read from the file, without the
            // leading "=".
            Assert.Equal("SUM(A1:A4)*2", FormulaParser.RPNToString(rs.Cells[0, 1].RPN, back));
        }
    }
}
