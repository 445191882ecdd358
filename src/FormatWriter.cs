/*
 * Emits one Format record for each number format in the collection that is not among its standard
 * formats.
 */
using System.Text;
using System.Collections.Generic;

namespace Docs.Excel
{
    internal class FormatWriter
    {
        public static void WriteTo(WorkbookWriter writer, FormatCollection formats)
        {
            IList<short> keys = formats.Keys;
            for (int i = 0; i < keys.Count; i++)
            {
                // Formats whose string matches a standard format are skipped.
                if (formats.StandartFormats.ContainsValue(formats.Formats[keys[i]]) == false)
                {
                    WriteTo(writer, new Format(formats.Formats[keys[i]], keys[i]));
                }
            }
        }

        public static void WriteTo(WorkbookWriter writer, Format format)
        {
            writer.NotCryptedWrite((short)TypeofRecord.Format);
            // The length covers 5 bytes of index, length and flag fields plus 2 bytes per UTF-16
            // character.
            writer.NotCryptedWrite((short)(5 + format.Length * 2));
            writer.Write(format.FormatIndex);
            writer.Write(format.Length);
            // Flag 1 precedes the UTF-16LE bytes that Encoding.Unicode produces.
            writer.Write((byte)1);
            writer.Write(Encoding.Unicode.GetBytes(format.FormatString));
        }
    }
}
