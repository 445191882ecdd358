using System;				
using System.IO;      
         
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of STRING biff record.
    /// </summary>
	internal struct StringRecord 
	{
        public short Length;
        public string UserString;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public StringRecord(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                // A 16-bit length followed by the text. FORMULA reaches this record by scanning
                // ahead for a string result.
                Length = reader.ReadInt16();                
                UserString = StringFactory.ReadComplexString(reader, Length);           
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of StringRecord record.", ex);
            }
        }        
	}   
}
