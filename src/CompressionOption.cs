namespace Docs.Excel
{
    /// <summary>
    /// Compression of the parts of an XLSX package.
    /// </summary>
    internal enum CompressionOption
    {
        NotCompressed = -1,
        SuperFast = 3
    }
}
