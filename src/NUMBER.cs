using System;		
using System.IO;    
         
namespace Docs.Excel
{
   /// <summary>
    /// Contains data of NUMBER biff record.
    /// </summary>
	internal struct NUMBER 
	{
        public BasicProperties BasicProperts;
        public double Num;   
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public NUMBER(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicProperts = new BasicProperties(reader);           
                // An 8-byte double follows the 6-byte header, 14 bytes in all. Unlike RK, no
                // decoding is needed.
                Num = reader.ReadDouble();      
            }
            catch(Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of NUMBER record.", ex);
            }
        }      
	}   
}
