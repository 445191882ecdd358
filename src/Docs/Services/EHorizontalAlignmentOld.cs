namespace Docs.Services
{
    /// <summary>
    /// Horizontal alignment of a grid cell style (GridStyle). Middle is a separate value that is
    /// written to Excel as centred, like Center.
    /// </summary>
    internal enum EHorizontalAlignmentOld
    {
        Left,
        Center,
        Right,
        Justify,
        Middle
    }
}
