/*
 * Holds the XTI entries of an EXTERNSHEET record and writes them back as one. The entries come
 * either from parsing a record's bytes or from a list. Each entry is three 16-bit values: SUPBOOK
 * index, first sheet and last sheet. Any failure while reading is rethrown as
 * ExcelDataFormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// EXTERNSHEET record (0x0017): the table of XTI entries that 3-D references and names index.
    /// </summary>
    internal class ExternSheet
    {
        private RefStructures[] refs;

        /// <summary>
        /// Reads the entry count, then 6 bytes per entry: SUPBOOK index, first and last sheet.
        /// </summary>
        public ExternSheet(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                int count = reader.ReadUInt16();
                refs = new RefStructures[count];
                for (int i = 0; i < count; i++)
                {
                    // C# evaluates arguments left to right, so the three reads are passed in file
                    // order.
                    refs[i] = new RefStructures(reader.ReadInt16(), reader.ReadInt16(), reader.ReadInt16());
                }
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of ExternSheet record.", e);
            }
        }

        public ExternSheet(List<RefStructures> refs)
        {
            // ToArray takes a snapshot, so later adds or removals on the list do not change this
            // record.
            this.refs = refs.ToArray();
        }

        public RefStructures[] GetREFStructures
        {
            get
            {
                // This is the stored array itself, so changes a caller makes to its elements show
                // up in WriteTo.
                return refs;
            }
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)0x0017);
            // The length covers the 2-byte count plus 6 bytes per entry, so 3 entries give 20.
            writer.NotCryptedWrite((short)(2 + 6 * refs.Length));
            writer.Write((short)refs.Length);
            for (int i = 0; i < refs.Length; i++)
            {
                writer.Write(refs[i].IndSupBookRec);
                writer.Write(refs[i].IndFirstSheet);
                writer.Write(refs[i].IndLastSheet);
            }
        }
    }
}
