/*
 * Reads a MULRK record holding numbers for adjacent cells in one row. Each entry pairs an XF index
 * with an RK value decoded by RkValue.
 */
using System;			
using System.IO;    
         
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of MULRK biff record.
    /// </summary>
	internal struct MULRK
	{
        public short RowIndex;
        public short FirstCol;
        public RKREC[] RkRec;
        public short LastCol;
        private int Count;  
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>      
        public MULRK(GenericBiff Biff)
        {
            try
            {
                Stream MulRkStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(MulRkStream);
                RowIndex = reader.ReadInt16();
                FirstCol = reader.ReadInt16();
                // Each entry is 6 bytes (2 for XF, 4 for RK) and the fixed fields take 6, so an
                // 18-byte payload yields (18 - 6) / 6 = 2 entries.
                Count = ((int)MulRkStream.Length - 6) / 6;
                RkRec = new RKREC[Count];
                for (int i = 0; i < Count; i++)
                {
                    // C# evaluates arguments left to right, so the Int16 XF index is read before
                    // the Int32 RK value, matching their order in the payload.
                    RkRec[i] = new RKREC(reader.ReadInt16(), reader.ReadInt32());
                }
                LastCol = reader.ReadInt16();
            }
            catch(Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of MULRK record.", ex);
            }  
        }               
	}   
}
