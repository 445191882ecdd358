namespace Docs.Excel
{
    /// <summary>
    /// BIFF8 record identifiers.
    /// </summary>
    internal enum TypeofRecord
    {
        Header = 0x0014,
        Footer = 0x0015,
        Format = 0x041E
    }
}
