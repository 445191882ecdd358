namespace Docs.Excel
{
    /// <summary>
    /// Record defines the date system used in the workbook. 
    /// </summary>
    internal class DateMode
    {
        /// <summary>
        /// Data of record.
        /// </summary>
        private byte[] Data;

        /// <summary>
        /// Initializes a new instance of the <see cref="DateMode"/> class.
        /// </summary>
        /// <param name="Biff">The bif to load.</param>
        public DateMode(GenericBiff Biff)
        {
            this.Data = Biff.Data;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateMode"/> class.
        /// BIFF - generates a new instance of the <see cref="DateMode"/> class.
        /// </summary>
        public DateMode()
        {
            // A new record always writes a two-byte payload.
            this.Data = new byte[2];
        }

        /// <summary>
        /// Appends this DataMode data to the specified writer.
        /// </summary>
        /// <param name="writer">Workbook writer containing DataMode data</param>
        public void WriteTo(WorkbookWriter writer)
        {
            // The id and length go through NotCryptedWrite and the payload through Write, the same
            // split DBCell uses. The length written is the payload size, so a loaded record writes
            // back at the size it was read.
            writer.NotCryptedWrite((short)0x22);
            writer.NotCryptedWrite((short)Data.Length);
            writer.Write(Data);
        }
    }
}
