using System;

namespace Docs.Excel
{
    /// <summary>
    /// DEFCOLWIDTH record (0x0055): default column width of a sheet, in characters.
    /// </summary>
    internal class DefColWidth
    {
        /// <summary>
        /// Default width in characters of the default font.
        /// </summary>
        public short Width;

        /// <summary>
        /// The default of a new sheet: 8 characters.
        /// </summary>
        public DefColWidth()
        {
            this.Width = 8;
        }

        public DefColWidth(GenericBiff biff)
        {
            try
            {
                this.Width = BitConverter.ToInt16(biff.Data, 0);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of DefColWidth record.", e);
            }
        }
    }
}
