namespace Docs.Excel
{
    /// <summary>
    /// Kind of a cell hyperlink: none, an address, or a place in the workbook.
    /// </summary>
    internal enum TypeOfHyperlink
    {
        NONE,
        URL,
        BOOKMARK
    }
}
