namespace Docs.Excel
{
    /// <summary>
    /// Values of ExcelPicture.PictureType.
    /// </summary>
    internal static class PictureType
    {
        public const int Image = ExcelPicture.TYPE_IMAGE;
        public const int Chart = ExcelPicture.TYPE_CHART;
    }
}
