/*
 * Builds a BasicExcelCell from one "c" element of worksheet XML. Read handles the element's
 * attributes first, which set the index, style and declared type. It then walks the f, v and is
 * children in document order. SetFormula and SetCellValue both write into the same cell, and
 * SetCellValue picks how to parse by the type already set, so a formula child that comes before
 * the value makes the value stay raw text. At the end the cell is linked both ways with the cells
 * held in its column's UsedInCell list.
 */
using System;
using System.Globalization;

using Docs.Services;

namespace Docs.Excel
{
    class BasicExcelCellReader
    {
        //Read Information of XML.
        public static BasicExcelCell Read(XmlNode xmlCell, ExcelWorksheet Wsheet)
        {
            BasicExcelCell Cell = new BasicExcelCell(Wsheet);

            // A cell with no "t" attribute keeps Number, so its "v" text is parsed as a double.
            Cell._CellType = TypeOfCells.Number;
            XmlAttribute[] xmlCellAttribute = xmlCell.Attributes;    //Attributes of "c" - tag. 
            int styleId;
            foreach (XmlAttribute xmlAtt in xmlCellAttribute)
            {
                switch (xmlAtt.Name)
                {
                    case "r":       //Ссылка на ячейку
                        // The "r" reference gives the index that later picks the column in
                        // Wsheet.ColumnWidths, so a cell without "r" keeps its default index.
                        Cell._CellIndex = ExcelCellCollection.GetSimpleIndex(xmlAtt.Value, Wsheet.WorksheetNumber);
                        break;
                    case "s":       //Style Id
                        if (!Int32.TryParse(xmlAtt.Value, out styleId))
                            throw new ExcelDataFormatException("Incorrect value of s - attribute of \"c\" - tag. Value of s - attribute = " + xmlAtt.Value + ".");

                        // The style id is shifted by 21 before indexing XfTable, e.g. s="3" reads
                        // XfTable[24]; a non-numeric id has already thrown above.
                        Cell._CellStyle = new ExcelStyle(Wsheet.ParentWbook.XfTable[styleId + 21]);
                        break;
                    case "t":       //Тип данных варианта
                        // An unrecognized "t" value makes SetCellType throw a plain Exception, not
                        // ExcelDataFormatException.
                        Cell._CellType = SetCellType(xmlAtt.Value);
                        break;
                    case "vm":      //Ссылка на метаданные(ALL).
                        break;
                    case "cm":      //Cell metadata (dynamic array formulas).
                        break;
                    case "ph":      //Ячейке показывать фонетику(East_Asian).
                        break;
                    // The three attributes above are accepted and dropped; any other attribute
                    // name aborts the whole cell with an exception.
                    default:
                        throw new ExcelDataFormatException("Unknown name of attribute of \"c\" - tag. Name of attribute - " + xmlAtt.Name + ".");
                }
            }

            // пустая ячейка
            if (xmlCell.EndData)
            {
                // A cell with no children becomes Blank even if "t" declared another type, and the
                // loop below is skipped.
                Cell._CellType = TypeOfCells.Blank;
            }

            while (!xmlCell.EndData)
            {
                XmlNode CellChild = xmlCell.Next();    //New child node (It can be f or v tag).
                switch (CellChild.Name)
                {
                    case "f": //Formula
                        // A formula that fails to parse is swallowed here: the cell keeps its
                        // earlier type and gets no formula, and reading goes on with the next
                        // child.
                        try
                        {
                            SetFormula(CellChild, Cell);
                        }
                        catch
                        {
                            break;
                        }
                        // Set only after SetFormula returns without error, so a following "v"
                        // child is stored as raw text by SetCellValue.
                        Cell._CellType = TypeOfCells.Formula;
                        break;
                    case "v": //Value
                        // Parsing depends on _CellType at this moment, so with "f" first the value
                        // stays text, and a "str" cell without a parsed formula reaches the
                        // default case of SetCellValue and throws.
                        SetCellValue(CellChild, Wsheet.ParentWbook.Sst, Cell);
                        break;
                    // An inline string is read as an item of the shared strings is: text from its
                    // "t" child, or rich text from several "r" runs.
                    case "is": //Value Inline String
                        SSTString[] inlineString = SSTReader.ReadStringItem(CellChild, Wsheet.ParentWbook);
                        if (inlineString.Length > 1)
                            Cell.RichString = new RichTextString(inlineString, Cell, Wsheet.ParentWbook.Fonts);
                        else
                            Cell._Value = new String(inlineString[0].StringChars);
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown name of child node of \"c\" - tag. Name of child - " + CellChild.Name + ".");
                }
            }
            // Done only after the children are read, because SetCellValue still needs Boolean and
            // Error apart to parse "1"/"0" versus raw error text.
            if (Cell._CellType == TypeOfCells.Error || Cell._CellType == TypeOfCells.Boolean)
                Cell._CellType = TypeOfCells.BoolErr;

            // The column index must lie within ColumnWidths; every cell in that column's
            // UsedInCell list is added to this cell's UsedInCells and gets this cell in its own
            // UsingCells.
            if (Wsheet.ColumnWidths[Cell._CellIndex.ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell UsedInCell in Wsheet.ColumnWidths[Cell._CellIndex.ColumnIndex].UsedInCell)
                {
                        Cell.UsedInCells.Add(UsedInCell);
                        UsedInCell.UsingCells.Add(Cell);
                }
            }

            return Cell;
        }

        /// <summary>
        /// Parses an "f" element into the cell: a shared formula with text registers a SHRFMLA
        /// range on the worksheet, and any other type is compiled directly into the cell's RPN.
        /// Exceptions propagate to Read, which then drops the formula.
        /// </summary>
        private static void SetFormula(XmlNode formulaNode, BasicExcelCell cell)
        {
            // Without a "t" attribute the formula counts as normal, and every type other than
            // "shared" takes that same path.
            string formulaType = "normal";
            ExcelCellAddress[] FormulaBounds = new ExcelCellAddress[0];
            if (formulaNode.Attributes.Length > 0)
            {
                XmlAttribute[] formulaAttribute = formulaNode.Attributes;    //Attributes of "f" - tag. 
                foreach (XmlAttribute xmlAtt in formulaAttribute)
                {
                    switch(xmlAtt.Name)
                    {
                        case "t":
                            formulaType = xmlAtt.Value;
                            break;
                        case "ref":
                            // For ref="A1:B3" the split gives two references; only the first and
                            // last entries of the returned array set the shared range.
                            string[] rangeBound = xmlAtt.Value.Split(':');
                            FormulaBounds = ExcelCellCollection.GetComplexIndex(rangeBound, cell.ParentWsheet.WorksheetNumber);
                            break;
                        case "aca":
                        case "bx":
                        case "ca":
                        case "del1":
                        case "del2":
                        case "dt2D":
                        case "dtr":
                        case "r1":
                        case "r2":
                        case "si":
                            // These attributes are accepted and ignored; any other attribute name
                            // throws.
                            break;
                        default:
                            throw new ExcelDataFormatException("Unknown name of attribute of \"f\" - tag. Name of attribute - " + xmlAtt.Name + ".");
        
                    }
                }
            }

            if (formulaType == "shared")
            {
                // A shared cell with empty text sets neither RPN nor formula string, yet Read
                // still marks it as Formula. A shared formula with no "ref" leaves FormulaBounds
                // empty, so the indexing below throws and Read drops the formula.
                if (formulaNode.text != "")
                {
                    SHRFMLA sharedFormula = new SHRFMLA();
                    sharedFormula.FirstRow = FormulaBounds[0].RowIndex;
                    sharedFormula.FirstCol = (short)FormulaBounds[0].ColumnIndex;
                    sharedFormula.LastRow = FormulaBounds[(FormulaBounds.Length-1)].RowIndex;
                    sharedFormula.LastCol = (short)FormulaBounds[(FormulaBounds.Length - 1)].ColumnIndex;
                    sharedFormula.RPN = FormulaParser.StringToRPN(formulaNode.text, cell.ParentWsheet);
                    // The text is stored with a leading "=", e.g. SUM(A1:A3) becomes
                    // "=SUM(A1:A3)"; the shared record and the cell get the same string.
                    sharedFormula.FormulaString = "=" + formulaNode.text;
                    cell.ParentWsheet.ShrFmlaList.Add(sharedFormula);
                    cell._FormulaString = "=" + formulaNode.text;
                }
            }
            else
            {
                cell._RPN = FormulaParser.StringToRPN(formulaNode.text, cell.ParentWsheet);
                cell._FormulaString = "=" + formulaNode.text;   //Value of Cell.
            }
        }

        /// <summary>
        /// Maps the "t" attribute to a cell type; both "s" and "inlineStr" map to LabelSST.
        /// </summary>
        private static TypeOfCells SetCellType(string value)
        {
            switch(value)
            {
                case "s": return TypeOfCells.LabelSST;
                case "b": return TypeOfCells.Boolean;
                case "e": return TypeOfCells.Error;
                case "n": return TypeOfCells.Number;
                case "str": return TypeOfCells.Str;
                case "inlineStr": return TypeOfCells.LabelSST;
                default: throw new Exception("Unknown type of t_attribute of Cell.");
            }
        }

        private static void SetCellValue(XmlNode CellChild_v, SST Sst, BasicExcelCell  cell)
        {
            // en-US makes "." the decimal mark whatever the current culture is; NumberStyles.Any
            // also accepts exponents such as "1.5E3".
            CultureInfo provider = new CultureInfo("en-US");
            switch (cell._CellType)
            {
                case TypeOfCells.LabelSST:
                    Int32 SSTIndex;
                    // The "v" text of a shared-string cell is an index into Sst.SSTStrings.
                    if (!Int32.TryParse(CellChild_v.text, out SSTIndex))
                        throw new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.text + ".");
                    // An SST entry with more than one run becomes rich text, whose plain text is the
                    // value. A single run becomes a plain string built from its characters.
                    if (Sst.SSTStrings[SSTIndex].Length > 1)
                        cell.RichString = new RichTextString(Sst.SSTStrings[SSTIndex], cell, cell.ParentWsheet.ParentWbook.Fonts);
                    else
                        cell._Value = new String(Sst.SSTStrings[SSTIndex][0].StringChars);
                    break;
                case TypeOfCells.Number:
                    double value;
                    if (!Double.TryParse(CellChild_v.text, NumberStyles.Any, provider, out value))
                        throw new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.text + ".");
                    cell._Value = value;
                    break;
                case TypeOfCells.Boolean:
                    // Only "1" and "0" are accepted; "true" or any other text throws.
                    if( CellChild_v.text == "1")
                        cell._Value = true;
                    else
                        if( CellChild_v.text == "0")
                            cell._Value = false;
                        else
                            throw new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.text + ".");
                    break;
                case TypeOfCells.Error:
                    // Error text such as "#DIV/0!" is kept unchanged as a string.
                    cell._Value = CellChild_v.text;
                    break;
                case TypeOfCells.Formula:
                    // For a formula cell the cached result is kept as text, not parsed as a
                    // number.
                    cell._Value = CellChild_v.text;     //Value of Cell.
                    break;
                default:
                    // Reached for the Str and Blank types, among others.
                    throw new Exception("Incorrect type of cell.");
            }

        }

    }
}
