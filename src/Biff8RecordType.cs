namespace Docs.Excel
{
    /// <summary>
    /// BIFF8 record identifiers.
    /// </summary>
    internal enum Biff8RecordType
    {
        VPAGEBREAK = 0x001A,
        HPAGEBREAK = 0x001B
    }
}
