namespace Docs.Excel
{
    /// <summary>
    /// Page orientation. Portrait is bit 0x02 of the SETUP options.
    /// </summary>
    public enum WorksheetOrientation
    {
        Landscape = 0,
        Portrait = 2
    }
}
