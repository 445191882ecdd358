namespace Docs.Excel
{
    /// <summary>
    /// Substream type of a BOF record.
    /// </summary>
    internal enum TypeBOF : short
    {
        WorkbookGlobals = 0x0005,
        Worksheet = 0x0010
    }
}
