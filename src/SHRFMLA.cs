/*
 * Reads a SHRFMLA record: the cell range a shared formula covers, a count byte, and a
 * length-prefixed block of formula bytes kept raw in Data.
 */
using System;		
using System.IO;      
          
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of SHRFMLA biff record.
    /// </summary>    
	internal struct SHRFMLA 
	{
        public int FirstRow;
        public int LastRow;
        public short FirstCol;
        public short LastCol;
        public byte NumOfExistFORMULA;
        public short Length;
        public byte[] Data;
        public byte[] RPN;
        public string FormulaString;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public SHRFMLA(GenericBiff Biff)
        {
            try
            {
                Stream ShrFormulaStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(ShrFormulaStream);
                // Rows are read as 16-bit values and columns as single bytes, even though the
                // fields that hold them are wider.
                FirstRow = reader.ReadInt16();
                LastRow = reader.ReadInt16();
                FirstCol = reader.ReadByte();
                LastCol = reader.ReadByte();
                // This byte is read and discarded so that the count and length after it line up
                // with the payload.
                reader.ReadByte();
                NumOfExistFORMULA = reader.ReadByte();
                Length = reader.ReadInt16();
                Data = reader.ReadBytes(Length);
                // RPN and FormulaString start empty rather than null, and this constructor never
                // derives them from Data.
                RPN = new byte[0];
                FormulaString = "";
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of RSTRING record.", ex);                
            }                        
        }                   
	} 
}
