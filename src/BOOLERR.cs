/*
 * Decodes a BOOLERR cell record into its cell position, a flag byte and a display string built by
 * ErrorType.GetTypeError.
 */
using System;			
using System.IO;      
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of BOOLERR biff record.
    /// </summary>
	internal struct BOOLERR
	{        
        public BasicProperties BasicPropers;
        public string BoolError;
        public byte FlagError; 
        private byte Value;
        
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public BOOLERR(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicPropers = new BasicProperties(reader);           
                // The payload stores the value byte before the flag byte. With flag 0, Value 1
                // gives "true" and anything else "false". Otherwise Value is an error code: 0x07
                // gives "#DIV/0!", and unknown codes give an empty string.
                Value = reader.ReadByte();
                FlagError = reader.ReadByte();
                BoolError = ErrorType.GetTypeError(Value, FlagError);      
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of BOOLERR record.", ex);
            }               
        }        
	}   
}
