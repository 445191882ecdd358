namespace Docs.Excel
{
    /// <summary>
    /// BIFF8 record identifiers.
    /// </summary>
    internal enum RecordTypes
    {
        EOF = 0x000A,
        NAME = 0x0018,
        FilePass = 0x002F
    }
}
