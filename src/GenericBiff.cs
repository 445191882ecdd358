/*
 * Reads and rewrites one BIFF record as an opaque block: a 16-bit id, a 16-bit length and that
 * many payload bytes. The payload is kept without interpretation, so the record can be copied and
 * written back unchanged.
 */
using System;
using System.IO;

namespace Docs.Excel
{
    internal class GenericBiff
    {
        public short Id;
        public short Length;
        public byte[] Data;

        public GenericBiff(System.IO.Stream InputStream)
        {
            try
            {
                System.IO.BinaryReader reader = new System.IO.BinaryReader(InputStream);
                this.Id = reader.ReadInt16();
                this.Length = reader.ReadInt16();
                this.Data = reader.ReadBytes(this.Length);
            }
            catch (Exception error)
            {
                // Any read failure, such as the stream ending inside the header, surfaces as
                // ExcelDataFormatException, with the original error kept as the inner exception.
                throw new ExcelDataFormatException("Invalid data of GenericBiff record.", error);
            }
        }

        public GenericBiff(GenericBiff prototip)
        {
            this.Id = prototip.Id;
            this.Length = prototip.Length;
            // The Data array is shared with the prototype, not copied.
            this.Data = prototip.Data;
        }

        public System.IO.Stream GetDataStream()
        {
            return new MemoryStream(this.Data);
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite(this.Id);
            writer.NotCryptedWrite(this.Length);
            writer.Write(this.Data);
        }
    }
}
