using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Body of a BIFF8 FONT record (0x0031). The record header, id and length, is written by
    /// FontWriter; the fields follow in the order FontReader reads them.
    /// </summary>
    internal class FontRecord
    {
        private ExcelCellFont font;

        public FontRecord(ExcelCellFont font)
        {
            this.font = font;
        }

        /// <summary>
        /// Writes 14 fixed bytes, then the name as a short unicode string: a 1-byte character
        /// count, the flag 0x01 and the UTF-16 characters. That makes 16 + 2 per character, the
        /// length FontWriter declares.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.Write(font._Height);                             // dyHeight, in 1/20 pt
            writer.Write(font._Atributes);                          // italic 0x02, strikeout 0x08, ...
            writer.Write(XfWriter.GetColorIndex(font._Color));      // icv; 0x7FFF is the automatic text color
            writer.Write(font._BoldStyle);                          // bls: 400 normal, 700 bold
            writer.Write((short)font._Script);                      // sss
            writer.Write((byte)font._Underline);                    // uls
            writer.Write(font._Family);
            writer.Write(font._CharSet);
            writer.Write(font._Reserved);
            writer.Write((byte)font._Name.Length);
            writer.Write((byte)1);
            writer.Write(Encoding.Unicode.GetBytes(font._Name));
        }
    }
}
