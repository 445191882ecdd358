using System;   
using System.IO;      
     
namespace Docs.Excel    
{
    /// <summary>
    /// Contains data of RK biff record.
    /// </summary>
    internal struct RK
    {
        public BasicProperties BasicProperts;
        public RkValue Rk;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public RK(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicProperts = new BasicProperties(reader);
                // A 4-byte packed value follows the 6-byte header, 10 bytes in all. It is decoded
                // by RkValue.
                Rk = new RkValue(reader.ReadInt32());
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of RK record.", ex);
            }
        }
    }  
}
