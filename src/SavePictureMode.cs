namespace Docs.Excel
{
    /// <summary>
    /// How WriteHTML saves pictures: not at all, inside the page, or as files beside it.
    /// </summary>
    public enum SavePictureMode
    {
        None,
        Internal,
        ExternalFile
    }
}
