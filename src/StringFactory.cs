using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Builds and reads the string layouts of BIFF8 records.
    /// </summary>
    internal static class StringFactory
    {
        /// <summary>
        /// Size in bytes of the fields that follow the url in a URL moniker: the serial GUID, the
        /// serial version and the uri flags that BasicExcelCellWriter writes after the link.
        /// </summary>
        private const int URL_MONIKER_TAIL = 24;

        /// <summary>
        /// Encodes value as UTF-16 in the layout the record around it expects:
        /// FormulaOrSST - 2-byte character count, flag 0x01, characters (STRING, HEADER, FOOTER);
        /// Description - 4-byte character count including the terminating null, characters, null
        /// (hyperlink display name and location);
        /// Link - 4-byte byte count of the rest of the URL moniker (characters, null and the 24
        /// trailing bytes), characters, null;
        /// NullTerminated - characters, null (hyperlink tooltip).
        /// </summary>
        public static byte[] GetUnicodeBytes(string value, TypeOfInputString type)
        {
            byte[] chars = Encoding.Unicode.GetBytes(value);
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            switch (type)
            {
                case TypeOfInputString.FormulaOrSST:
                    writer.Write((ushort)value.Length);
                    writer.Write((byte)1);
                    writer.Write(chars);
                    break;
                case TypeOfInputString.Description:
                    writer.Write(value.Length + 1);
                    writer.Write(chars);
                    writer.Write((short)0);
                    break;
                case TypeOfInputString.Link:
                    writer.Write(chars.Length + 2 + URL_MONIKER_TAIL);
                    writer.Write(chars);
                    writer.Write((short)0);
                    break;
                case TypeOfInputString.NullTerminated:
                    writer.Write(chars);
                    writer.Write((short)0);
                    break;
            }
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// Reads a BIFF8 unicode string whose character count the caller has already read: a flag
        /// byte, then length characters, 2 bytes each when bit 0 of the flag is set, otherwise 1
        /// byte each (the low byte of the UTF-16 code).
        /// </summary>
        public static string ReadComplexString(BinaryReader reader, int length)
        {
            byte flag = reader.ReadByte();
            if ((flag & 0x01) != 0)
            {
                return Encoding.Unicode.GetString(reader.ReadBytes(length * 2));
            }
            return ReadSimpleAsciiString(reader, length);
        }

        /// <summary>
        /// Reads length 8-bit characters, one byte each.
        /// </summary>
        public static string ReadSimpleAsciiString(BinaryReader reader, int length)
        {
            byte[] bytes = reader.ReadBytes(length);
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                chars[i] = (char)bytes[i];
            }
            return new string(chars);
        }
    }
}
