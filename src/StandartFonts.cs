using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// The five FONT records (0x0031) a new workbook starts with. They get the keys 0, 1, 2, 3
    /// and 5, since BIFF8 has no font 4. All five are the default cell font: "Arial Cyr", 10 pt,
    /// normal weight, automatic colour, Cyrillic character set - the font ExcelStyle.IsDefaultStyle
    /// expects.
    /// </summary>
    internal class StandartFonts
    {
        private const int FONT_COUNT = 5;
        private const short HEIGHT = 200;           // 10 pt in 1/20 pt
        private const short ATTRIBUTES = 0;
        private const short COLOR = 0x7FFF;         // automatic (window text)
        private const short WEIGHT = 400;           // normal
        private const short SCRIPT = 0;
        private const byte UNDERLINE = 0;
        private const byte FAMILY = 0;
        private const byte CHARSET = 204;           // RUSSIAN_CHARSET
        private const string NAME = "Arial Cyr";

        /// <summary>
        /// Returns the records one after another, positioned at the start.
        /// </summary>
        public Stream GetData()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            for (int i = 0; i < FONT_COUNT; i++)
            {
                writer.Write((short)0x0031);
                writer.Write((short)(16 + NAME.Length * 2));
                writer.Write(HEIGHT);
                writer.Write(ATTRIBUTES);
                writer.Write(COLOR);
                writer.Write(WEIGHT);
                writer.Write(SCRIPT);
                writer.Write(UNDERLINE);
                writer.Write(FAMILY);
                writer.Write(CHARSET);
                writer.Write((byte)0);              // unused
                writer.Write((byte)NAME.Length);
                writer.Write((byte)1);              // 16-bit characters
                writer.Write(Encoding.Unicode.GetBytes(NAME));
            }
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
