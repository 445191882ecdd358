using System;			
using System.IO;       
       
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of LABELSST biff record.
    /// </summary>
	internal struct LABELSST 
	{
        public BasicProperties BasicProperts;
        public bool IsRichText;
        public int IndSST;
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        /// <param name="Sst">Object of shared string table.</param>
        public LABELSST(GenericBiff Biff, SST Sst)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                BasicProperts = new BasicProperties(reader);              
                // The index is 32-bit. The shared string table must already be filled when this
                // record is parsed, because IsRichText is looked up immediately.
                IndSST = reader.ReadInt32();
                IsRichText = Sst.RichStringList[IndSST].IsRichString; 
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of LabelSST record.", ex);
            }
        }      
	} 
}
