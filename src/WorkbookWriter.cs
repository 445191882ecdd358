/*
 * The BinaryWriter used to emit workbook records. Here NotCryptedWrite and ForcedWrite write
 * straight through, so a subclass can encrypt the other writes while keeping these plain.
 * PendingWrite reserves zero bytes for a value not yet known. WritePended later fills the reserved
 * slots in first-in, first-out order and then returns to the end of the stream.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Docs.Excel
{
    class WorkbookWriter : BinaryWriter
    {
        protected Encoding encoding = null;
        protected Queue<Pending> pendingWrites = null;

        public WorkbookWriter(Stream baseStream)
            : base(baseStream)        
        {
            // Without a byte-order mark; with the second argument true, invalid characters throw
            // instead of being replaced.
            encoding = new UTF8Encoding(false, true);
            pendingWrites = new Queue<Pending>();
        }

        public WorkbookWriter(Stream baseStream, Encoding encoding)
            : base(baseStream, encoding)
        {
            this.encoding = encoding;
            pendingWrites = new Queue<Pending>();
        }

        public virtual void NotCryptedWrite(short value)
        {
            base.Write(value);
        }

        public virtual void NotCryptedWrite(int value)
        {
            base.Write(value);
        }

        public virtual void ForcedWrite(short value)
        {
            base.Write(value);
        }

        public virtual void NotCryptedWrite(byte[] buffer)
        {
            base.Write(buffer);
        }

        
        /// <summary>
        /// Slots are kept in a queue, so WritePended fills them in the order they were reserved.
        /// </summary>
        public virtual void PendingWrite(int length)
        {
            pendingWrites.Enqueue(new Pending((int)base.BaseStream.Position, new byte[length]));
            Write(new byte[length]);
        }

        public virtual void WritePended(int value)
        {
            Pending p = pendingWrites.Dequeue();
            base.BaseStream.Seek(p.offset, SeekOrigin.Begin);
            // Writes 4 bytes, so the reserved slot must be at least 4 bytes long.
            Write(value);
            base.BaseStream.Seek(0, SeekOrigin.End);
         }
    }
}
