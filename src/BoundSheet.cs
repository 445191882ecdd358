using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// BOUNDSHEET record (0x0085): name, visibility and stream position of one sheet.
    /// </summary>
    internal class BoundSheet
    {
        /// <summary>
        /// Visibility state: 0 visible, 1 hidden, 2 very hidden.
        /// </summary>
        public byte Type;

        /// <summary>
        /// Name of the sheet.
        /// </summary>
        public string Name;

        /// <summary>
        /// Where WriteTo left the sheet's stream offset to be filled in by WriteBOfPos; -1 until
        /// written.
        /// </summary>
        private long positionOffset = -1;

        /// <summary>
        /// Reads a BOUNDSHEET record: stream offset, visibility, sheet type, then the name as a
        /// short Unicode string (8-bit length, flag byte, characters).
        /// </summary>
        public BoundSheet(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                reader.ReadInt32();                            // lbPlyPos
                this.Type = (byte)(reader.ReadByte() & 0x03);  // hsState
                reader.ReadByte();                             // dt: worksheet, macro sheet, chart, VB module
                int cch = reader.ReadByte();
                byte fHighByte = reader.ReadByte();
                if ((fHighByte & 0x01) == 0x01)
                    this.Name = Encoding.Unicode.GetString(reader.ReadBytes(cch * 2));
                else
                {
                    // Compressed: each byte is the low byte of a character whose high byte is 0.
                    StringBuilder name = new StringBuilder(cch);
                    foreach (byte b in reader.ReadBytes(cch))
                        name.Append((char)b);
                    this.Name = name.ToString();
                }
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of BoundSheet record.", e);
            }
        }

        /// <summary>
        /// A worksheet entry to be written.
        /// </summary>
        /// <param name="name">Name of the sheet.</param>
        /// <param name="type">Visibility state: 0 visible, 1 hidden.</param>
        public BoundSheet(string name, byte type)
        {
            this.Name = name;
            this.Type = type;
        }

        /// <summary>
        /// Writes the record with a zero stream offset, which WriteBOfPos fills in once the
        /// sheet's BOF is placed. The offset is never encrypted.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            bool isUnicode = false;
            foreach (char ch in this.Name)
            {
                if (ch > 0xFF)
                {
                    isUnicode = true;
                    break;
                }
            }
            byte[] name;
            if (isUnicode)
            {
                name = Encoding.Unicode.GetBytes(this.Name);
            }
            else
            {
                // Compressed: only the low byte of each character is stored.
                name = new byte[this.Name.Length];
                for (int i = 0; i < name.Length; i++)
                    name[i] = (byte)this.Name[i];
            }

            writer.NotCryptedWrite((short)0x0085);
            writer.NotCryptedWrite((short)(8 + name.Length));
            this.positionOffset = writer.BaseStream.Position;
            writer.NotCryptedWrite((int)0);
            writer.Write(this.Type);
            writer.Write((byte)0x00);   // dt: worksheet
            writer.Write((byte)this.Name.Length);
            writer.Write((byte)(isUnicode ? 0x01 : 0x00));
            writer.Write(name);
        }

        /// <summary>
        /// Stores the stream offset of the sheet's BOF in the record written by WriteTo, then
        /// returns to the end of the stream.
        /// </summary>
        public void WriteBOfPos(WorkbookWriter writer, int position)
        {
            Stream stream = writer.BaseStream;
            stream.Seek(this.positionOffset, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes(position), 0, 4);
            stream.Seek(0, SeekOrigin.End);
        }
    }
}
