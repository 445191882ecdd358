/*
 * Reads a LABEL cell record: the cell position, then a one-byte length that
 * StringFactory.ReadComplexString uses to read the cell text from the same reader.
 */
using System;            
using System.IO;      

namespace Docs.Excel
{
    /// <summary>
    /// Contains data of LABEL biff record.
    /// </summary>
    internal struct LABEL
    {
        public BasicProperties BasicProperts;
        private byte Length;
        public string Label;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public LABEL(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicProperts  = new BasicProperties(reader);               
                // Because the length is a single byte it can never exceed 255. A payload that ends
                // early fails inside the try and is rewrapped as ExcelDataFormatException.
                Length = reader.ReadByte();               
                Label = StringFactory.ReadComplexString(reader, Length);
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of Label record.", ex);
            }
        }      
    }  
}
