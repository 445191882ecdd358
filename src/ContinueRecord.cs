using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Record defines a continutation of the data from a preceding Data record.
    /// </summary>
    internal class ContinueRecord
    {
        /// <summary>
        /// Data of record.
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContinueRecord"/> class.
        /// </summary>
        /// <param name="Biff">The raw biff to load.</param>
        public ContinueRecord(GenericBiff Biff)
        {
            // Data is taken only from a record with id 0x3C. For any other id it stays null.
            if (Biff.Id == Record.Continue)
            {
                this.Data = Biff.Data;
            }
        }

        /// <summary>
        /// Gets the data stream.
        /// </summary>
        /// <returns>Data stream</returns>
        public Stream GetDataStream()
        {
            return new MemoryStream(Data);
        }

        /// <summary>
        /// Gets the binary represenation of this record.
        /// </summary>
        /// <returns>Memory stream with ContinueRecord binary data</returns>
        public MemoryStream GetStream()
        {
            // Layout is a 16-bit id, a 16-bit payload length, then the payload bytes. Position is
            // reset to 0 so the caller reads from the start.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream); 
            
            writer.Write(Record.Continue);
            writer.Write((short)Data.Length);
            writer.Write(Data);
            
            stream.Position = 0;
            return stream;
        }
    }
}
