/*
 * Parses a FORMULA cell record and turns its cached eight-byte result into a usable value: a
 * double, a string, boolean or error text, or an empty string. The fixed fields come from the
 * record's own payload. A string result is held in a separate STRING record, so the constructor
 * also takes the outer workbook stream to fetch it.
 */
using System;                  
using System.Text;        
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Contains data of FORMULA biff record.
    /// </summary>
    /// <remarks>
    /// This record directly used for representation formulas as a result of formula in cell.
    /// </remarks>
	internal struct FORMULA
	{
        public BasicProperties BasicProperts;
        public object Num;             
        public short Options;
        private int Reserved;
        private short FormulaLen;
        public byte[] FormulaData;         
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        /// <param name="DataStream">The data stream of biff file.</param>
        public FORMULA(GenericBiff Biff, Stream DataStream)
        {
            try
            {
                Stream FormulaStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(FormulaStream);
                BasicProperts = new BasicProperties(reader);               
                // Num holds the raw double only until ValidValue replaces it below.
                Num = reader.ReadDouble();
                Options = reader.ReadInt16();
                Reserved = reader.ReadInt32();   
                FormulaLen = reader.ReadInt16();           
                // FormulaLen is read from the payload, and that many following bytes are kept
                // as-is in FormulaData.
                FormulaData = reader.ReadBytes(FormulaLen);
                Num = ValidValue((double)Num, DataStream);              
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of Formula record.", ex);
            }
        }

        public object ValidValue(double Value, Stream DataStream)
        {
            object result = null;
            byte[] b = BitConverter.GetBytes(Value);     
            // When bytes 6 and 7 of the value are both 0xFF, the value is treated as a tagged
            // result rather than a number, and b[0] selects which kind.
            if (BitConverter.ToUInt16(b, 6) == 0xFFFF)                      
            {
                switch (b[0])
                {
                    case 0x00:
                        // Records are built from DataStream one after another until one carries
                        // the STRING id. That record's text becomes the result.
                        GenericBiff Biff = new GenericBiff(DataStream);
                        while (Biff.Id != (Int16)BiffIdRecords.STRING)
                        {
                            Biff = new GenericBiff(DataStream);                         
                        }
                        StringRecord StringRec = new StringRecord(Biff);                       
                        result = StringRec.UserString;                                        
                        break;
                    case 0x01:                        
                        // Tag 1 is a boolean and tag 2 an error code, both read from b[2]. For
                        // example, b[2] = 0x24 with tag 2 gives "#NUM!". A tag above 3 leaves the
                        // result null.
                        result = ErrorType.GetTypeError(b[2], 0x00);                        
                        break;
                    case 0x02:                       
                        result = ErrorType.GetTypeError(b[2], 0x01);                        
                        break;
                    case 0x03:
                        result = "";                       
                        break;                  
                }  
            }
            else
            {
                result = Value;
            }
            return result;
        }                             
	}   
}
