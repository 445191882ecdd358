namespace Docs.Excel
{
    /// <summary>
    /// Borders that ExcelCell.SetBordersStyles changes at once. Outside means the edges of a block only.
    /// </summary>
    [System.Flags]
    public enum TypeOfMultipleBorders
    {
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        All = Top | Bottom | Left | Right,
        DiagonalDown = 16,
        DiagonalUp = 32,
        Diagonal = DiagonalDown | DiagonalUp,
        Outside = 64
    }
}
