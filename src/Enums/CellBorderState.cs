namespace Docs.Excel.Enums
{
    /// <summary>
    /// Codes of ExcelStyle.ToMakeChanges(ExcelCellBorder, int), under the names that WorksheetStyle uses: plain names for a line colour, W for a line style.
    /// </summary>
    internal enum CellBorderState
    {
        bottom = StyleParameter.BottomLineColor,
        bottomW = StyleParameter.BottomLineStyle,
        diagonal = StyleParameter.Diagonal,
        left = StyleParameter.LeftLineColor,
        leftW = StyleParameter.LeftLineStyle,
        right = StyleParameter.RightLineColor,
        rightW = StyleParameter.RightLineStyle,
        top = StyleParameter.TopLineColor,
        topW = StyleParameter.TopLineStyle
    }
}
