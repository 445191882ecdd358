namespace Docs.Services
{
    /// <summary>
    /// Vertical alignment of an HTML node, set from CSS vertical-align or the valign attribute.
    /// </summary>
    internal enum EVericalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
