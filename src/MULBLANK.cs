/*
 * Reads a MULBLANK record, which lists formatting indexes for a run of adjacent blank cells in one
 * row, from FirstCol to LastCol.
 */
using System;      
using System.IO;    

namespace Docs.Excel
{
    /// <summary>
    /// Contains data of MULBLANK biff record.
    /// </summary>
    internal struct MULBLANK
    {
        public short RowIndex;
        public short FirstCol;
        public short[] XfIndex;
        private int Count;
        public short LastCol;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param> 
        public MULBLANK(GenericBiff Biff)
        {
            try
            {
                Stream MulBlankStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(MulBlankStream);
                RowIndex = reader.ReadInt16();
                FirstCol = reader.ReadInt16();
                // Row, first column and last column take 6 bytes, and each XF index takes 2. A
                // 12-byte payload therefore gives (12 - 6) / 2 = 3 entries.
                Count = ((int)MulBlankStream.Length - 6) / 2;
                XfIndex = new short[Count];            
                for (int i = 0; i < Count; i++)
                {
                    XfIndex[i] = reader.ReadInt16();
                }
                // LastCol follows the index list in the payload, so it can only be read after the
                // loop has consumed every entry.
                LastCol = reader.ReadInt16();
            }
            catch(Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of MULBLANK record.", ex);
            }  
        }
    }             
}
