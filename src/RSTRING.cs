/*
 * Reads an RSTRING cell record: the cell position, a 16-bit text length, the text via
 * StringFactory.ReadComplexString, then a count byte and that many two-byte formatting runs.
 */
using System;                
using System.IO;    

namespace Docs.Excel
{   
    /// <summary>
    /// Contains data of RSTRING biff record.
    /// </summary>
    internal struct RSTRING
    {
        public BasicProperties BasicProperts;
        public short Length;
        public string UserString;
        public byte NumOfStuct;
        public STRUN[] Struns;
       
        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public RSTRING(GenericBiff Biff)
        {
            try
            {
                // Unlike the other parsers here, this one takes its stream from Biff.GetDataStream
                // instead of building a MemoryStream over Biff.Data.
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());
                BasicProperts = new BasicProperties(reader);
                Length = reader.ReadInt16();
                UserString = StringFactory.ReadComplexString(reader, Length); 
                NumOfStuct = reader.ReadByte();    
                Struns = new STRUN[NumOfStuct];   
                for (int i = 0; i < NumOfStuct; i++)
                {
                    // Arguments evaluate left to right, so the first byte becomes firstChar and
                    // the second becomes indexFont. A count of 0 leaves Struns empty.
                    Struns[i] = new STRUN(reader.ReadByte(), reader.ReadByte());
                } 
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of RSTRING record.", ex);
            }
        }        
    }
}
