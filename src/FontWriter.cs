/*
 * Outputs fonts either as binary font records through a WorkbookWriter or as an inline CSS style
 * string.
 */
using System.Text;
using System.Collections.Generic;
using System.Drawing;

namespace Docs.Excel
{
    internal class FontWriter
    {
        public static void Write(WorkbookWriter writer, ExcelCellFontCollection fontList)
        {
            IList<short> fonts = fontList.Keys;
            // Fonts are written in the order of the collection's keys.
            for (int i = 0; i < fonts.Count; i++)
            {
                Write(writer, fontList[fonts[i]]);
            }
        }

        private static void Write(WorkbookWriter writer, ExcelCellFont font)
        {
            // Each record starts with type 49 and a length of 16 bytes plus 2 per character of the
            // name; FontRecord then writes the body.
            writer.NotCryptedWrite((short)49);
            writer.NotCryptedWrite((short)(16 + font._Name.Length * 2));

            new FontRecord(font).WriteTo(writer);
        }

        public static string Write(ExcelCellFont font)
        {
            StringBuilder bldr = new StringBuilder();
            
            bldr.Append("font-family: " + font.Name + "; ");

            bldr.Append("font-size: " + font.Size + "pt; ");

            if (font.Bold)
                bldr.Append("font-weight: 900;");
            else
                bldr.Append("font-weight: 400;");

            if (font.Italic)
                bldr.Append("font-style: italic; ");

            int color = font._Color.ToArgb();
            // The mask keeps the low 24 bits and drops alpha, so opaque red FFFF0000 gives
            // #FF0000.
            color = color & 16777215;
            bldr.Append("color: #" + string.Format("{0:X6}", color) + "; ");
            return bldr.ToString();
        }
    }
}
