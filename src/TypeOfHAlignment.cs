namespace Docs.Excel
{
    /// <summary>
    /// Horizontal alignment of a cell: the XF codes of BIFF8. None marks an alignment that is not set.
    /// </summary>
    public enum TypeOfHAlignment
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterAcross = 6,
        Distributed = 7,
        None = 255
    }
}
