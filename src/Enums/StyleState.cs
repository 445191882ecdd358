/*
 * Each member takes its value from an ExcelStyle constant, so casting a member to int gives
 * exactly the code that ExcelStyle.ToMakeChanges takes.
 */
namespace Docs.Excel.Enums
{
    /// <summary>
    /// Codes of ExcelStyle.ToMakeChanges(int), under the names that WorksheetStyle uses.
    /// </summary>
    internal enum StyleState
    {
        /// <summary>
        /// Member order carries no meaning here. Adding a member needs a matching PARAM constant in
        /// ExcelStyle, because every value comes from there.
        /// </summary>
        hAlignment = ExcelStyle.PARAM_H_ALIGNMENT,
        vAlignment = ExcelStyle.PARAM_V_ALIGNMENT,
        locked = ExcelStyle.PARAM_LOCKED,
        stringFormat = ExcelStyle.PARAM_STRING_FORMAT,
        rotation = ExcelStyle.PARAM_ROTATION,
        hidden = ExcelStyle.PARAM_HIDDEN,
        wrapText = ExcelStyle.PARAM_WRAP_TEXT,
        indent = ExcelStyle.PARAM_INDENT,
        shrinkToFit = ExcelStyle.PARAM_SHRINK_TO_FIT,
        cellPatternFillStyle = ExcelStyle.PARAM_FILL_STYLE,
        cellPatternForeColor = ExcelStyle.PARAM_FORE_COLOR,
        backgroundColor = ExcelStyle.PARAM_BACKGROUND,
        cellDataFormat = ExcelStyle.PARAM_DATA_FORMAT,
        cellFont = ExcelStyle.PARAM_FONT,
        borders = ExcelStyle.PARAM_BORDERS
    }
}
