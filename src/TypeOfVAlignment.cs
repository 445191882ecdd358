namespace Docs.Excel
{
    /// <summary>
    /// Vertical alignment of a cell: the XF codes of BIFF8.
    /// </summary>
    public enum TypeOfVAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4
    }
}
