namespace Docs.Excel.Enums
{
    /// <summary>
    /// Kind of a drawing object; the values are those of ExcelPicture.PictureType.
    /// </summary>
    internal enum ObjectType
    {
        Picture = 0,
        Chart = 1,
        Unknown = 3
    }
}
