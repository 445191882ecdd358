namespace Docs.Excel
{
    /// <summary>
    /// Whether the target of a package relationship is inside the package.
    /// </summary>
    internal enum TargetMode
    {
        Internal = 0,
        External = 1
    }
}
