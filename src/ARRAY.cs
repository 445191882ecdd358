/*
 * Parses an ARRAY record payload into a cell range header, with the remaining bytes kept raw in
 * Data. The reader works over a private MemoryStream on Biff.Data. Any read failure, such as a
 * payload shorter than the header, is rethrown as ExcelDataFormatException with the original
 * exception inside.
 */
using System;        
using System.IO;      
 
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of ARRAY biff record.
    /// </summary>
    internal struct ARRAY
    {        
        public short FirstRow;
        public short LastRow;
        public byte FirstCol;
        public byte LastCol;
        public short Options;
        public int Reserved;
        public byte[] Data;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public ARRAY(GenericBiff Biff)
        {
            Stream DataStream = new MemoryStream(Biff.Data);                       
            BinaryReader reader = new BinaryReader(DataStream);   
            try
            {                
                FirstRow = reader.ReadInt16(); 
                LastRow = reader.ReadInt16();
                FirstCol = reader.ReadByte();                      
                LastCol = reader.ReadByte();
                Options = reader.ReadInt16();
                Reserved = reader.ReadInt32(); 
                // The header takes 2+2+1+1+2+4 = 12 bytes and everything after it goes to Data, so
                // a 20-byte payload leaves 8 bytes here.
                Data = reader.ReadBytes((int)(DataStream.Length - DataStream.Position)); 
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of ARRAY record.", ex);
            }                                   
        }     
    }  
}
