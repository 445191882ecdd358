using System;
using System.Globalization;

using Docs.Services;

namespace Docs.Excel
{
    //ReadColumnInfoRecord
    class ColumnInfoReader
    {
        //Read information from the XMLColumnInfo.
        public static ColumnDescriptor[] Read(XmlNode xmlColumnInfo, ExcelWorksheet worksheet)
        {
            //Initialize attributes.
            NumberStyles style = NumberStyles.Any;
            // Numbers use en-US with user overrides off, so width "8.43" parses the same on every
            // machine.
            CultureInfo provider = new CultureInfo("en-US", false);
            int firstColumn = 0;              //Index of first column with this descriptor.
            int lastColumn = 0;               //Index of last column with this descriptor.
            double width = 0;             //Width of columns with this descriptor.
            byte customWidth = 0;         //Contains 1 if the columns with this descriptor have have custom widths. Otherwaise - 0.
            int style_id = 0;                 //XF-index of columns with this descriptor.
            byte hidden = 0;              //Contains 1 if the columns with this descriptor are hidden. Otherwaise - 0.
            byte bestFit = 0;               //Contains 1 if the columns with this descriptor are well fit. Otherwaise - 0.
            foreach (XmlAttribute curAttribute in xmlColumnInfo.Attributes)
            {
                // The flags are xsd:boolean, which also allows "true" and "false" (LibreOffice writes them).
                string flag = curAttribute.Value == "true" ? "1" : (curAttribute.Value == "false" ? "0" : curAttribute.Value);
                switch (curAttribute.Name)
                {
                    case "min":
                        if (!Int32.TryParse(curAttribute.Value, style, provider, out firstColumn))
                            throw new ExcelDataFormatException("Incorrect value of min - attribute. Value of min - attribute = " + curAttribute.Value + ".");
                        break;
                    case "max":
                        if (!Int32.TryParse(curAttribute.Value, style, provider, out lastColumn))
                            throw new ExcelDataFormatException("Incorrect value of max - attribute. Value of max - attribute = " + curAttribute.Value + ".");
                        break;
                    case "width":
                        if (!Double.TryParse(curAttribute.Value, style, provider, out width))
                            throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + curAttribute.Value + ".");
                        break;
                    case "style":
                        if (!Int32.TryParse(curAttribute.Value, style, provider, out style_id))
                            throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + curAttribute.Value + ".");
                        break;
                    case "customWidth":
                        if (!Byte.TryParse(flag, style, provider, out customWidth))
                            throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + curAttribute.Value + ".");
                        break;
                    case "hidden":
                        if (!Byte.TryParse(flag, style, provider, out hidden))
                            throw new ExcelDataFormatException("Incorrect value of hidden - attribute. Value of hidden - attribute = " + curAttribute.Value + ".");
                        break;
                    case "bestFit":
                        if (!Byte.TryParse(flag, style, provider, out bestFit))
                            throw new ExcelDataFormatException("Incorrect value of hidden - attribute. Value of hidden - attribute = " + curAttribute.Value + ".");
                        break;
                    case "collapsed":
                    case "phonetic":
                    case "outlineLevel":
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown attribute of col tag. Name of unknown attribute - " + curAttribute.Name + ".");
                }
            }

            // Width counts only when customWidth is exactly 1, and is then scaled by 256: 8.43
            // becomes 2158.08, stored as 2158. Otherwise the sheet default is used and the width
            // attribute is ignored.
            if (customWidth == 1)
                width *= 256;
            else
                width = worksheet.ColumnWidths.defaultWidth;        //Set the default value of width.

            //A worksheet holds at most 16384 columns (A..XFD).
            if (firstColumn < 0 || lastColumn < firstColumn || lastColumn > 16384)
                throw new ExcelDataFormatException("Incorrect range of col tag. min = " + firstColumn + ", max = " + lastColumn + ".");

            int index = 0;
            ColumnDescriptor curColumnDesc;
            // One descriptor per column in the range: min=2, max=4 gives three entries.
            ColumnDescriptor[] intervalDesc = new ColumnDescriptor[lastColumn - firstColumn + 1]; //Create ColumnDescriptor array containing all interval with this descriptor.

            for (int curcol = firstColumn; curcol <= lastColumn; curcol++)
            {
                // min and max are 1-based, so curcol - 1 gives a 0-based column: min=1 maps to
                // column 0. The style index is offset by 21, as for cells.
                curColumnDesc = new ColumnDescriptor(curcol - 1, (int)width, hidden, new ExcelStyle(worksheet.ParentWbook.XfTable[style_id + 21]));
                // bestFit is copied as given. It is never checked for 0 or 1.
                curColumnDesc.bestFit = bestFit;
                intervalDesc[index++] = curColumnDesc;
            }

            return intervalDesc;
        }

        //Read information from the ColInfo.
        public static ColumnDescriptor[] Read(ColInfo colInfo, ExcelWorksheet worksheet)
        {
            // Binary column records are already 0-based, and their XF index is used without the 21
            // offset that the XML path adds.
            int index = 0;
            ColumnDescriptor[] intervalDesc = new ColumnDescriptor[colInfo.LastColumn - colInfo.FirstColumn + 1];
            // LastColumn below FirstColumn makes the array size negative, and the allocation
            // throws.
            for (int curcol = colInfo.FirstColumn; curcol <= colInfo.LastColumn; curcol++)
                intervalDesc[index++] = new ColumnDescriptor(curcol, colInfo.Width, colInfo.Hidden, new ExcelStyle(worksheet.ParentWbook.XfTable[colInfo.XFIndex]));

            return intervalDesc;
        }
    }
}
