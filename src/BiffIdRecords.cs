namespace Docs.Excel
{
    /// <summary>
    /// BIFF8 record identifiers.
    /// </summary>
    internal enum BiffIdRecords
    {
        DIMENSION = 0x0200,
        STRING = 0x0207,
        MERGEDCELLS = 0x00E5
    }
}
