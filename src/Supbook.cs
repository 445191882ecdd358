using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// SUPBOOK record (0x01AE): a workbook that 3-D references point into. For the workbook
    /// itself (internal references) OwnWorkbook holds the marker 0x0401.
    /// </summary>
    internal struct Supbook
    {
        /// <summary>
        /// Marker of the SUPBOOK that holds internal references.
        /// </summary>
        internal const short INTERNAL_REFERENCES = 0x0401;

        /// <summary>
        /// Number of sheets of the referenced workbook.
        /// </summary>
        public short NumberOfSheets;

        /// <summary>
        /// 0x0401 for the own workbook; otherwise the length of the external workbook's path
        /// (or 0x3A01 for add-in functions).
        /// </summary>
        public short OwnWorkbook;

        /// <summary>
        /// The bytes of a read record after the first four (path and sheet names of an external
        /// workbook), written back unchanged.
        /// </summary>
        private byte[] rest;

        public Supbook(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                NumberOfSheets = reader.ReadInt16();
                OwnWorkbook = reader.ReadInt16();
                rest = reader.ReadBytes(biff.Data.Length - 4);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Supbook record.", e);
            }
        }

        /// <summary>
        /// The SUPBOOK of internal references for a workbook of the given number of sheets.
        /// </summary>
        public Supbook(int numberOfSheets)
        {
            NumberOfSheets = (short)numberOfSheets;
            OwnWorkbook = INTERNAL_REFERENCES;
            rest = new byte[0];
        }

        public void WriteTo(WorkbookWriter writer)
        {
            byte[] tail = rest ?? new byte[0];
            writer.NotCryptedWrite((short)0x01AE);
            writer.NotCryptedWrite((short)(4 + tail.Length));
            writer.Write(NumberOfSheets);
            writer.Write(OwnWorkbook);
            if (tail.Length > 0)
                writer.Write(tail);
        }
    }
}
