using System;      
using System.IO;
         
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of BLANK biff record.
    /// </summary>
    internal struct BLANK
    {       
        public BasicProperties BasicProperts;
        
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>        
        public BLANK(GenericBiff Biff)
        {
            // A blank cell carries only the 6-byte row, column and XF header and no value. A
            // shorter record surfaces as ExcelDataFormatException.
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicProperts = new BasicProperties(reader);         
            }
            catch(Exception ex)
            {
                throw new ExcelDataFormatException("Invalid Blank record.", ex);
            }
        }                 
    }  
}
