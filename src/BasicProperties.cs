using System.IO;

namespace Docs.Excel 
{
    /// <summary>
    /// Contains basic properties of each excel records which used to identify cell.
    /// </summary>
    internal struct BasicProperties
    {
        public int RowIndex;
        public int ColumnIndex;       
        public int XfIndex;

        /// <summary>
        /// Constructor with using the BinaryReader.
        /// </summary>
        /// <param name="reader">The object of BinaryReader.</param>
        public BasicProperties(BinaryReader reader)
        {
            // Row, column and XF index are read in this order, 2 bytes each, 6 in total. They are
            // read unsigned so values above 32767 stay positive in the int fields.
            RowIndex = reader.ReadUInt16();
            ColumnIndex = reader.ReadUInt16();
            XfIndex = reader.ReadUInt16();        
        }           
    }
}
