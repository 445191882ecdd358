using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// BOF record (0x0809) that opens every substream: the workbook globals and each worksheet.
    /// </summary>
    internal class BeginOfFile
    {
        /// <summary>
        /// BIFF version; 0x0600 is BIFF8.
        /// </summary>
        public short Version;

        /// <summary>
        /// Kind of the substream this record opens.
        /// </summary>
        public TypeBOF Type;

        /// <summary>
        /// Reads a BOF record: version, substream type, then build and history fields that are not
        /// kept.
        /// </summary>
        public BeginOfFile(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                this.Version = reader.ReadInt16();
                this.Type = (TypeBOF)reader.ReadInt16();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of BOF record.", e);
            }
        }

        /// <summary>
        /// A BIFF8 BOF of the given substream type (0x0005 globals, 0x0010 worksheet).
        /// </summary>
        public BeginOfFile(short type)
        {
            this.Version = 0x0600;
            this.Type = (TypeBOF)type;
        }

        /// <summary>
        /// Writes the 16-byte record. A BOF is never encrypted, so every field goes through
        /// NotCryptedWrite; the reader skips exactly these 20 bytes of keystream per sheet BOF.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)0x0809);
            writer.NotCryptedWrite((short)16);
            writer.NotCryptedWrite(this.Version);
            writer.NotCryptedWrite((short)this.Type);
            writer.NotCryptedWrite((short)0x0DBB);  // rupBuild
            writer.NotCryptedWrite((short)0x07CC);  // rupYear
            writer.NotCryptedWrite((int)0x00000000); // file history flags
            writer.NotCryptedWrite((int)0x00000006); // lowest BIFF version that can read the file
        }
    }
}
