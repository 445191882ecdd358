/*
 * Serializes one worksheet cell in two forms: WriteTo writes it as binary BIFF records through a
 * WorkbookWriter, and CreateTagCell returns it as a SpreadsheetML <c> element string. WriteTo
 * picks the record layout from the cell type. It writes each record's id and byte length with
 * NotCryptedWrite and the body with Write, so every length constant must match the bytes the body
 * writes. CreateTagCell relies on the private GetCellType for the t attribute and may change the
 * cell while it runs: Boolean cells become BoolErr, and a formula that fails to convert gets the
 * value "#N/A". Numbers are parsed and printed with the en-US culture in both paths.
 */
using System;
using System.Globalization;
using System.Text;
namespace Docs.Excel
{
	internal class BasicExcelCellWriter
	{

		static public void WriteTo(WorkbookWriter writer, BasicExcelCell cell)
		{

			// A fixed en-US culture without user overrides, so stored numeric text such as "1.5"
			// converts the same way whatever the machine locale is.
			CultureInfo enUsCulture = new CultureInfo("en-US",false);
			
            switch (cell._CellType)
            {
                case TypeOfCells.Number:
                case TypeOfCells.RK:

                    // Number and RK cells share one record: id 515 and a 14-byte body made of row,
                    // column and style index (2 bytes each) plus the 8-byte double.
                    writer.NotCryptedWrite((short)515);
                    writer.NotCryptedWrite((short)14);
                    writer.Write((short)cell._CellIndex.RowIndex);
                    writer.Write((short)cell._CellIndex.ColumnIndex);
                    writer.Write(cell._CellStyle.indXF);
                    writer.Write(Convert.ToDouble(cell._Value, enUsCulture));
                    break;

                case TypeOfCells.LabelSST:

                    // Shared-string label: the body is row, column and style index followed by the
                    // cell's index into the shared string table instead of the text itself.
                    writer.NotCryptedWrite((short)253);
                    writer.NotCryptedWrite((short)10);
                    writer.Write((short)cell._CellIndex.RowIndex);
                    writer.Write((short)cell._CellIndex.ColumnIndex);
                    writer.Write(cell._CellStyle.indXF);
                    writer.Write(Convert.ToInt32(cell.IndSst, enUsCulture));
                    break;

                case TypeOfCells.Formula:

                    writer.NotCryptedWrite((short)6);
                    // The token array is rewritten and stored back before its length is used, so
                    // the record length written next matches the tokens written later.
                    cell._RPN = FormulaParser.RemoveNegativeIndex(cell._RPN);
                    // 22 fixed bytes precede the tokens: position and style (6), the 8-byte
                    // result, a 2-byte option word, a 4-byte zero and the 2-byte token count. A
                    // 5-byte token array gives 27.
                    writer.NotCryptedWrite((short)(22 + cell._RPN.Length));
                    writer.Write((short)cell._CellIndex.RowIndex);
                    writer.Write((short)cell._CellIndex.ColumnIndex);
                    writer.Write(cell._CellStyle.indXF);

                    // Every branch writes the same tail after the result (zero options, zero int,
                    // token count, tokens); they differ only in how the cached result is produced.
                    if (Functions.IsBool(cell._Value.ToString()))
                    {
                        writer.Write(Functions.ValidValueOfFormula(cell._Value.ToString()));
                        writer.Write((short)0);
                        writer.Write(0);
                        writer.Write((short)cell._RPN.Length);
                        writer.Write(cell._RPN);

                    }

                    else if (Functions.IsErorr(cell._Value.ToString()))
                    {

                        double value = Functions.ValidValueOfFormula(cell._Value.ToString());
                        writer.Write(value);
                        writer.Write((short)0);
                        writer.Write(0);
                        writer.Write((short)cell._RPN.Length);
                        writer.Write(cell._RPN);

                    }

                    else if (Functions.IsDouble(cell._Value))
                    {

                        double value = Convert.ToDouble(cell._Value, enUsCulture);
                        writer.Write(value);
                        writer.Write((short)0);
                        writer.Write(0);
                        writer.Write((short)cell._RPN.Length);
                        writer.Write(cell._RPN);

                    }

                    else
                    {

                        writer.Write(Functions.ValidValueOfFormula(cell._Value.ToString()));
                        writer.Write((short)0);
                        writer.Write(0);
                        writer.Write((short)cell._RPN.Length);
                        writer.Write(cell._RPN);

                        // A text result doesn't fit the 8-byte result slot, so the text follows in
                        // a separate STRING record right after the formula record, with its length
                        // taken from the encoded bytes.
                        writer.NotCryptedWrite((short)BiffIdRecords.STRING);
                        byte[] text = StringFactory.GetUnicodeBytes(cell._Value.ToString(), TypeOfInputString.FormulaOrSST);
                        writer.NotCryptedWrite((short)text.Length);
                        writer.Write(text);
                    }

                    break;

                case TypeOfCells.Blank:   // the attributes only

                    // Blank cell: only the 6-byte position and style, with no value.
                    writer.NotCryptedWrite((short)0x0201);
                    writer.NotCryptedWrite((short)6);
                    writer.Write((short)cell._CellIndex.RowIndex);
                    writer.Write((short)cell._CellIndex.ColumnIndex);
                    writer.Write(cell._CellStyle.indXF);

                    break;

                case TypeOfCells.BoolErr:  // bool or error
                case TypeOfCells.Boolean:
                    
                    writer.NotCryptedWrite((short)0x0205);
                    writer.NotCryptedWrite((short)8);
                    writer.Write((short)cell._CellIndex.RowIndex);
                    writer.Write((short)cell._CellIndex.ColumnIndex);
                    writer.Write(cell._CellStyle.indXF);
                    bool boolValue;

                     // Text that parses as a boolean writes its value byte (1 for true, 0 for
                     // false) followed by a 0 flag. Any other text is looked up as an error id and
                     // followed by a 1 flag, so one 8-byte layout holds both kinds.
                     if (Boolean.TryParse((cell._Value.ToString()), out boolValue))
                     {
                    if (boolValue.ToString() == Boolean.TrueString)
                        writer.Write((byte)1);
                    else
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                     }
                    else
                     {
                        writer.Write(ErrorType.GetIdOfError(cell._Value.ToString()));
                        writer.Write((byte)1);
                     }

                    break;

                case TypeOfCells.Hyperlink:

                    int length = 0;

                    // A hyperlink cell becomes two records: a shared-string label for its visible
                    // text, then the link record covering the same single cell.
                    writer.NotCryptedWrite((short)253); // labelsst
                    writer.NotCryptedWrite((short)10);
                    writer.Write((short)cell._CellIndex.RowIndex);
                    writer.Write((short)cell._CellIndex.ColumnIndex);
                    writer.Write(cell._CellStyle.indXF);
                    writer.Write(cell.IndSst);

                    writer.NotCryptedWrite((short)440);  // hyperlink
                    // length collects the variable part of the link record: each string counts two
                    // bytes per character plus 6, and the description counts only when present.
                    // With no description and the link "Sheet1!A1" (9 chars), length is 24.
                    if (cell._Hyperlink.Description != null)
                    length = (cell._Hyperlink.Description.Length) * 2 + 6;
                    length += (cell._Hyperlink.Link.Length) * 2 + 6;

                    // Bookmark links take 32 fixed bytes and no moniker. Other links take 72 fixed
                    // bytes, and their body adds the moniker GUID and the block written after the
                    // link text.
                    if (cell._Hyperlink.TypeOfLink == TypeOfHyperlink.BOOKMARK)
                    {
                        // With the example above, this header is 32 + 34 = 66.
                        writer.NotCryptedWrite((short)(32 + length));
                        // The range is first row, last row, first column, last column; repeating
                        // each index limits it to this one cell.
                        writer.Write((short)cell._CellIndex.RowIndex);
                        writer.Write((short)cell._CellIndex.RowIndex);
                        writer.Write((short)cell._CellIndex.ColumnIndex);
                        writer.Write((short)cell._CellIndex.ColumnIndex);

                        writer.Write(cell._Hyperlink.HyperlinkClsid);

                        writer.Write(2);

                        writer.Write(cell._Hyperlink.Description != null ? 28 : 0x08); // flags: location, description if any

                        if (cell._Hyperlink.Description != null)
                        writer.Write(StringFactory.GetUnicodeBytes(cell._Hyperlink.Description, TypeOfInputString.Description));

                        writer.Write(StringFactory.GetUnicodeBytes(cell._Hyperlink.Link, TypeOfInputString.Description));
                    }
                    else
                    {
                        writer.NotCryptedWrite((short)(72 + length));
                        writer.Write((short)cell._CellIndex.RowIndex);
                        writer.Write((short)cell._CellIndex.RowIndex);
                        writer.Write((short)cell._CellIndex.ColumnIndex);
                        writer.Write((short)cell._CellIndex.ColumnIndex);

                        writer.Write(cell._Hyperlink.HyperlinkClsid);

                        writer.Write(2);
                        // The word written here changes with whether a description exists, and the
                        // description bytes follow only when it is non-null.
                        if (cell._Hyperlink.Description != null)
                        {
                            writer.Write(0x17);             // length szDesc
                            writer.Write(StringFactory.GetUnicodeBytes(cell._Hyperlink.Description, TypeOfInputString.Description));
                        }
                        else writer.Write(0x03);

                        writer.Write(cell._Hyperlink.MonikerGuid);
                        writer.Write(StringFactory.GetUnicodeBytes(cell._Hyperlink.Link, TypeOfInputString.Link));
                        // This fixed block is written unchanged after the link text for every
                        // non-bookmark link.
                        writer.Write(new byte [] {0x79, 0x58, 0x81, 0xF4, 0x3B, 0x1D, 0x7F, 0x48, 0xAF, 0x2C,
		                                          0x82, 0x5D, 0xC4, 0x85, 0x27, 0x63, 0x00, 0x00, 0x00, 0x00,
		                                          0xA5, 0xAB, 0x00, 0x00});

                    }

                    // The tooltip record is optional and follows the link record for both link
                    // kinds; its body repeats its own id before the one-cell range and the text.
                    if (cell._Hyperlink.Tooltip != null)
                    {
                        writer.NotCryptedWrite((short)2048);
                        // length is reused here after the hyperlink record is complete. A tooltip
                        // "Open" gives 12 + 8 = 20.
                        length = 12 + cell._Hyperlink.Tooltip.Length * 2;
                        writer.NotCryptedWrite((short)length);
                        writer.Write((short)2048);
                        writer.Write((short)cell._CellIndex.RowIndex);
                        writer.Write((short)cell._CellIndex.RowIndex);
                        writer.Write((short)cell._CellIndex.ColumnIndex);
                        writer.Write((short)cell._CellIndex.ColumnIndex);

                        writer.Write(StringFactory.GetUnicodeBytes(cell._Hyperlink.Tooltip, TypeOfInputString.NullTerminated)); 
                        
                    }

                    break;
            }
        }

        /// <summary>
        /// The r attribute turns the zero-based indices into a one-based reference, so row index 4
        /// becomes row 5 and column index 0 is passed to ColumnIndexToName as 1.
        /// </summary>
        static public string CreateTagCell(BasicExcelCell cell)
        {
            StringBuilder cellStr = new StringBuilder();

            // Boolean is folded into BoolErr before GetCellType runs, so both produce t="b" and
            // take the BoolErr branch below; the change stays on the cell.
            if (cell._CellType == TypeOfCells.Boolean)
                cell._CellType = TypeOfCells.BoolErr;

            cellStr.Append("<c r=" + '"' + ExcelColumn.ColumnIndexToName(cell._CellIndex.ColumnIndex + 1) + (cell._CellIndex.RowIndex + 1) + '"' + ' ');
            cellStr.Append("s=" + '"' + cell._CellStyle.indXF.ToString() + '"' + ' ' + GetCellType(cell));
            // Blank cells close the element right after the attributes, with no value.
            if (cell._CellType != TypeOfCells.Blank)
            {
                cellStr.Append('>');
                if (cell._CellType == TypeOfCells.Formula)
                {
                    string formula = ""; 
                    // If conversion fails for any reason, the formula is written as NA(). The
                    // cell's stored value is also overwritten with "#N/A", and the t attribute
                    // already written for the old value becomes e.
                    try
                   {
                    formula = FormulaParser.RPNToString(cell._RPN, cell.ParentWsheet.ParentWbook);
                   }
                    catch
                   {
                       formula = "NA()";
                       // GetCellType runs again before _Value changes, so it returns the old t
                       // text. For a numeric result it returns empty and the lone '>' of the open
                       // tag matches, turning s="3" > into s="3" t="e" >.
                       cellStr.Replace(GetCellType(cell) + ">", "t=\"e\" >");
                       cell._Value = "#N/A";
                   }

                    // Argument separators ';' in the converted text are written as ',' inside <f>.
                    formula = formula.Replace(';', ',');
                    cellStr.Append("<f>" + WriterHelper.XmlValidateString(formula) + "</f>");
                    // The cached result follows the formula: numbers in en-US form, booleans as 1
                    // or 0, anything else as escaped text.
                    if (Functions.IsDouble(cell._Value))
                        cellStr.Append("<v>" + Convert.ToDouble(cell._Value, new CultureInfo("en-US", false)).ToString(new CultureInfo("en-US", false)) + "</v>");
                    else
                        if (Functions.IsBool(cell._Value.ToString()))
                            if (cell.Value.ToString() == "True")
                                cellStr.Append("<v>1</v>");
                            else
                                cellStr.Append("<v>0</v>");
                        else
                            cellStr.Append("<v>" + WriterHelper.XmlValidateString(cell._Value.ToString()) + "</v>");
                }
                // Formula cells match none of these checks, so only the <v> written above is
                // emitted for them. Hyperlink cells, like labels, store only their shared-string
                // index.
                if (cell._CellType == TypeOfCells.LabelSST || cell._CellType == TypeOfCells.Hyperlink)
                    cellStr.Append("<v>" + cell.IndSst.ToString() + "</v>");
                else if (cell._CellType == TypeOfCells.RK || cell._CellType == TypeOfCells.Number)
                {
                    // Infinity and NaN can't be written as numbers, so the cell gets the #NUM!
                    // error text, matching the t="e" that GetCellType picks for the same value.
                    if (Double.IsInfinity(Convert.ToDouble(cell._Value, new CultureInfo("en-US", false))) || Double.IsNaN(Convert.ToDouble(cell._Value, new CultureInfo("en-US", false))))
                        cellStr.Append("<v>#NUM!</v>");
                    else
                        cellStr.Append("<v>" + Convert.ToDouble(cell._Value, new CultureInfo("en-US", false)).ToString(new CultureInfo("en-US", false)) + "</v>");
                }
                else if (cell._CellType == TypeOfCells.BoolErr)
                {
                    // Only text equal to TRUE in any letter case writes 1; every other value
                    // writes 0.
                    if (cell.Value.ToString().ToUpper() == "TRUE")
                        cellStr.Append("<v>1</v>");
                    else
                        cellStr.Append("<v>0</v>");
                }
                cellStr.Append("</c>");
            }
            else
                cellStr.Append(" />");
            return cellStr.ToString();
        }

        /// <summary>
        /// Returns the t attribute with a trailing space, or an empty string for plain numbers,
        /// which need no t attribute. The number and formula checks read _Value, so the result
        /// depends on the value at the moment of the call.
        /// </summary>
        static private string GetCellType(BasicExcelCell cell)
        {
            switch (cell._CellType)
            {
                case TypeOfCells.LabelSST:
                case TypeOfCells.Hyperlink:
                    return "t=\"s\" ";
                case TypeOfCells.BoolErr:
                    return "t=\"b\" ";
                case TypeOfCells.RK:
                case TypeOfCells.Number:
                    if (Double.IsInfinity(Convert.ToDouble(cell._Value, new CultureInfo("en-US", false))) || Double.IsNaN(Convert.ToDouble(cell._Value, new CultureInfo("en-US", false))))
                        return "t=\"e\" ";
                    return string.Empty;
                case TypeOfCells.Formula:
                    // A formula's type follows its cached value, checked in order: a number needs
                    // none, then boolean, then error, and anything else is a str result.
                    if (Functions.IsDouble(cell._Value))
                        return string.Empty;
                    else
                        if (Functions.IsBool(cell._Value.ToString()))
                            return "t=\"b\" ";
                        else
                            if (Functions.IsErorr(cell._Value))
                                return "t=\"e\" ";
                            else
                                return "t=\"str\" ";
                default:
                    return string.Empty;
            }
        }
	}
}
