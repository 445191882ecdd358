namespace Docs.Excel
{
    /// <summary>
    /// BIFF8 record identifiers, as short so that WorkbookWriter writes two bytes.
    /// </summary>
    internal static class Record
    {
        public const short Row = 0x0208;
        public const short SST = 0x00FC;
        public const short Continue = 0x003C;
    }
}
