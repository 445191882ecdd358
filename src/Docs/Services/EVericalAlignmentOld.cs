namespace Docs.Services
{
    /// <summary>
    /// Vertical alignment of a grid cell style (GridStyle).
    /// </summary>
    internal enum EVericalAlignmentOld
    {
        Top,
        Center,
        Bottom
    }
}
