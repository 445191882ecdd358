namespace Docs.Services
{
    /// <summary>
    /// Underline of a grid font (GridFont), mapped one to one onto TypeOfUnderline.
    /// </summary>
    internal enum EFontUnderline
    {
        None,
        Single,
        Double,
        SingleAccounting,
        DoubleAccounting
    }
}
