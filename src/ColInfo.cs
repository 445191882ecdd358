using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// COLINFO record (0x007D): width, style and visibility of a range of columns.
    /// </summary>
    internal class ColInfo
    {
        public short FirstColumn;
        public short LastColumn;

        /// <summary>
        /// Width in 1/256 of a character (unsigned in the record).
        /// </summary>
        public int Width;

        public short XFIndex;

        /// <summary>
        /// 1 if the columns are hidden, otherwise 0.
        /// </summary>
        public int Hidden;

        public ColInfo(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                this.FirstColumn = reader.ReadInt16();
                this.LastColumn = reader.ReadInt16();
                this.Width = reader.ReadUInt16();
                this.XFIndex = reader.ReadInt16();
                this.Hidden = reader.ReadInt16() & 0x0001;
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of ColInfo record.", e);
            }
        }
    }
}
