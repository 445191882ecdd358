using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// The six built-in STYLE records (0x0293) of a new workbook, in the order they are written:
    /// Comma, Comma [0], Currency, Currency [0], Normal, Percent. Each refers to its style XF
    /// (0 for Normal, 16 to 20 for the others) and names the built-in style by number.
    /// </summary>
    internal class StandartDefinedStyle
    {
        private static readonly short[] XFIndexes = { 16, 17, 18, 19, 0, 20 };
        private static readonly byte[] BuiltInStyles = { 3, 6, 4, 7, 0, 5 };

        private const ushort BUILT_IN = 0x8000;     // fBuiltIn
        private const byte NO_LEVEL = 0xFF;         // iLevel, used only by the outline styles

        /// <summary>
        /// Returns the records one after another, positioned at the start.
        /// </summary>
        public Stream GetData()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            for (int i = 0; i < XFIndexes.Length; i++)
            {
                writer.Write((short)0x0293);
                writer.Write((short)4);
                writer.Write((ushort)(BUILT_IN | XFIndexes[i]));
                writer.Write(BuiltInStyles[i]);
                writer.Write(NO_LEVEL);
            }
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
