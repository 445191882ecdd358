/*
 * Builds an ExcelRow from a "row" element. Its attributes set the index, height, style and hidden
 * flag, and then every child is read as a cell by BasicExcelCellReader and stored under its column
 * index.
 */
using System;
using System.Globalization;

using Docs.Services;

namespace Docs.Excel
{
    class ExcelRowReader
    {
        public static ExcelRow Read ( XmlNode xmlRow, ExcelWorksheet Wsheet )
        {
            CultureInfo provider = new CultureInfo("en-US", false);
            NumberStyles style = NumberStyles.Any;

            // Index 0 stays if the element has no "r" attribute.
            ExcelRow row = new ExcelRow(0, Wsheet);

            XmlAttribute[] xmlRowAttribute = xmlRow.Attributes;    //Attributes of "row" - tag. 
            foreach (XmlAttribute xmlAtt in xmlRowAttribute)
            {
                switch (xmlAtt.Name)
                {
                    case "r":       //Ссылка на ячейку
                        if (!Int32.TryParse(xmlAtt.Value, out row.RowIndex))
                            throw new ExcelDataFormatException("Incorrect value of r - attribute. Value of r - attribute = " + xmlAtt.Value + ".");

                        // The "r" value is 1-based, so r="1" gives RowIndex 0.
                        row.RowIndex -= 1;
                        break;
                    case "ht":      //Высота строки
                        float rowHeight;
                        if (!Single.TryParse(xmlAtt.Value, style, provider, out rowHeight))
                            throw new ExcelDataFormatException("Incorrect value of ht - attribute. Value of ht - attribute = " + xmlAtt.Value + ".");

                        // Height is scaled by 20 and truncated, e.g. ht="12.75" gives 255.
                        row.RowHeight = (int)(rowHeight * 20);
                        break;
                    case "s":       //Style Id
                        int style_id;
                        if (!Int32.TryParse(xmlAtt.Value, out style_id))
                            throw new ExcelDataFormatException("Incorrect value of s - attribute. Value of s - attribute = " + xmlAtt.Value + ".");

                        // Uses the same shift by 21 into XfTable as cell styles.
                        row.style = new RowStyle(Wsheet.ParentWbook.XfTable[style_id + 21], row);
                        break;
                    case "hidden":      //Скрытая строка
                        int hidden;
                        // xsd:boolean also allows "true" and "false" (LibreOffice writes them).
                        if (!Int32.TryParse(xmlAtt.Value == "true" ? "1" : (xmlAtt.Value == "false" ? "0" : xmlAtt.Value), out hidden))
                            throw new ExcelDataFormatException("Incorrect value of s - attribute. Value of s - attribute = " + xmlAtt.Value + ".");

                        // Only 1 hides the row; 0 or any other integer leaves it shown.
                        row.Options.ZeroHeight = (hidden == 1) ? true : false;
                        break;
                    default:
                        // Unknown row attributes are ignored, unlike cell attributes, which throw.
                        break;
                }
            }

            while (!xmlRow.EndData)
            {
                // Every child is taken as a "c" element; the cell's own "r" decides its column
                // key, not its position among the children.
                BasicExcelCell curCell = BasicExcelCellReader.Read(xmlRow.Next(), row.parentWsheet);
                row.ExcelCells.Add(curCell._CellIndex.ColumnIndex, curCell);
            }

            return row;
        }
    }
}
