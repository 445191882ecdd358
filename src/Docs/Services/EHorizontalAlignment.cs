namespace Docs.Services
{
    /// <summary>
    /// Horizontal alignment of an HTML node, set from CSS text-align or the align attribute.
    /// </summary>
    internal enum EHorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }
}
