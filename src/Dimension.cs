using System;                 
using System.IO; 


namespace Docs.Excel
{
    /// <summary>
    /// Contains data of Dimension biff record.
    /// </summary>
	internal struct Dimension	
	{
        public int FirstRow;
        public int LastRow;        
        public int FirstColumn;        
        public int LastColumn;      
        private short Reserved;

        /// <summary>
        /// Constructor of a structure.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public Dimension(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                // Rows are 32-bit and columns 16-bit, followed by 2 reserved bytes. That is 4 + 4
                // + 2 + 2 + 2 = 14 bytes, the same length WriteTo declares.
                FirstRow = reader.ReadInt32();
                LastRow = reader.ReadInt32();
                FirstColumn = reader.ReadInt16();
                LastColumn = reader.ReadInt16();         
                Reserved = reader.ReadInt16();
            }
            catch(Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of Dimension record.", ex);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="FirstRow">First row of worksheet.</param>
        /// <param name="LastRow">Last row of worksheet.</param>
        /// <param name="FirstColumn">First column of worksheet.</param>
        /// <param name="LastColumn">Last column of worksheet.</param>
        internal Dimension(int FirstRow, int LastRow, int FirstColumn, int LastColumn)
        {
            this.FirstRow = FirstRow;
            this.LastRow = LastRow;
            this.FirstColumn = FirstColumn;
            this.LastColumn = LastColumn;
            // Reserved is always written as zero by the constructors that build a record.
            Reserved = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Worksheet">Object of worksheet.</param>
        internal Dimension(ExcelWorksheet Worksheet)
        {
            // The ranges are copied from the row collection unchanged and written out as they are.
            FirstRow = Worksheet.Rows.FirstRow;
            LastRow = Worksheet.Rows.LastRow;
            FirstColumn = Worksheet.Rows.FirstColumnIndex;
            LastColumn = Worksheet.Rows.LastColumnIndex;
            Reserved = 0;
        }

        /// <summary>
        /// The declared length of 14 must equal the body written below. Columns are narrowed to 16
        /// bits, so keep the field types in step with this length.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((Int16)BiffIdRecords.DIMENSION);
            writer.NotCryptedWrite((Int16)14);
            writer.Write(FirstRow);
            writer.Write(LastRow);
            writer.Write((Int16)FirstColumn);
            writer.Write((Int16)LastColumn);
            writer.Write(Reserved);
        }
	}  
}
