namespace Docs.Excel.Enums
{
    /// <summary>
    /// Codes of ExcelStyle.ToMakeChanges(ExcelCellFont, int), under the names that WorksheetStyle uses.
    /// </summary>
    internal enum FontState
    {
        height = ExcelCellFont.PARAM_HEIGHT,
        atributes = ExcelCellFont.PARAM_ATRIBUTES,
        script = ExcelCellFont.PARAM_SCRIPT,
        color = ExcelCellFont.PARAM_COLOR,
        BoldStyle = ExcelCellFont.PARAM_BOLD,
        underline = ExcelCellFont.PARAM_UNDERLINE,
        family = ExcelCellFont.PARAM_FAMILY,
        name = ExcelCellFont.PARAM_NAME
    }
}
