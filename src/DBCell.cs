using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Record is used to define the location of the first cell of a block in the database as well as the number of cells that can be found between the beginning of each block and the row that contains the current cell. 
    /// </summary>
    internal class DBCell
    {
        /// <summary>
        /// stores offset of first row in data-block from the start of the DBCell record.
        /// </summary>
        public int FirstRowOffset;

        /// <summary>
        /// stores arrays of values records. Each value defines offset of exact cell from dbcell 
        /// </summary>
        public short[] ArrayOffsets;

        private int Count;

        /// <summary>
        /// Initializes a new instance of the <see cref="DBCell"/> class.
        /// </summary>
        /// <param name="biff">The bif to load.</param>
        public DBCell(GenericBiff biff)
        {
            try
            {
                MemoryStream memStream = new MemoryStream(biff.Data);
                BinaryReader reader = new BinaryReader(memStream);

                // Layout is a 32-bit first-row offset, then 16-bit cell offsets filling the rest.
                // A 10-byte payload gives 3 offsets, and an odd trailing byte is ignored.
                FirstRowOffset = reader.ReadInt32();
                Count = ((int)(memStream.Length - memStream.Position)) / 2;
                ArrayOffsets = new short[Count];
                for (int i = 0; i < Count; i++)
                {
                    ArrayOffsets[i] = reader.ReadInt16();
                }
            }
            catch (Exception ex)
            {
                // Any read failure, including a payload shorter than 4 bytes, surfaces as
                // ExcelDataFormatException with the cause kept as the inner exception.
                throw new ExcelDataFormatException("Invalid data of DBCell record.", ex);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DBCell"/> class.
        /// BIFF - Generate new instance of DBCell object.
        /// </summary>
        /// <param name="rowCount">Number of rows in the block.</param>
        public DBCell(Int32 rowCount)
        {
            // FirstRowOffset and every offset start at 0 until set.
            this.ArrayOffsets = new short[rowCount];
        }

        /// <summary>
        /// Appends this DBCell record to the specified wrier.
        /// </summary>
        /// <param name="writer">Binary writer for writing to</param>
        public void WriteTo(WorkbookWriter writer)
        {
            // Write record ID
            writer.NotCryptedWrite((short)0xD7);

            // Write record length
            writer.NotCryptedWrite((short)(4 + 2 * this.ArrayOffsets.Length));

            // Write first row offset
            writer.Write(this.FirstRowOffset);

            // The count of these writes must match the declared length: 4 bytes for the first-row
            // offset plus 2 per entry, so 3 entries give 10.
            foreach (Int16 Offset in ArrayOffsets)
            {
                writer.Write(Offset);
            }
        }
    }//end DBCell
}
