/*
 * Collects the ToMakeChanges codes under one set of names. The eleven border codes are literals
 * from 0 to 10. The font and style names only repeat the constants of ExcelCellFont and
 * ExcelStyle, so the values are defined in those classes. The style names match the StyleState
 * members, which alias the same ExcelStyle constants.
 */
namespace Docs.Excel
{
    /// <summary>
    /// Codes passed to ExcelStyle.ToMakeChanges: the border codes that ExcelCellBorder sends (its own), the font codes of ExcelCellFont and the style codes of ExcelStyle.
    /// </summary>
    internal static class StyleParameter
    {
        /// <summary>
        /// The codes come in colour-then-style pairs for each side, ordered Bottom, Diagonal, Left,
        /// Right, Top. Diagonal on its own sits at 2, between the bottom pair and the diagonal
        /// pair.
        /// </summary>
        public const int BottomLineColor = 0;
        public const int BottomLineStyle = 1;
        public const int Diagonal = 2;
        public const int DiagonalLineColor = 3;
        public const int DiagonalLineStyle = 4;
        public const int LeftLineColor = 5;
        public const int LeftLineStyle = 6;
        public const int RightLineColor = 7;
        public const int RightLineStyle = 8;
        public const int TopLineColor = 9;
        public const int TopLineStyle = 10;
        /// <summary>
        /// These const aliases are resolved at compile time, so they equal the ExcelCellFont values
        /// built alongside them.
        /// </summary>
        public const int Height = ExcelCellFont.PARAM_HEIGHT;
        public const int Attributes = ExcelCellFont.PARAM_ATRIBUTES;
        public const int Script = ExcelCellFont.PARAM_SCRIPT;
        public const int Color = ExcelCellFont.PARAM_COLOR;
        public const int BoldStyle = ExcelCellFont.PARAM_BOLD;
        public const int Underline = ExcelCellFont.PARAM_UNDERLINE;
        public const int Family = ExcelCellFont.PARAM_FAMILY;
        public const int Name = ExcelCellFont.PARAM_NAME;
        /// <summary>
        /// These hold the same values as StyleState; for example, (int)StyleState.hAlignment equals
        /// HAlignment.
        /// </summary>
        public const int HAlignment = ExcelStyle.PARAM_H_ALIGNMENT;
        public const int VAlignment = ExcelStyle.PARAM_V_ALIGNMENT;
        public const int Locked = ExcelStyle.PARAM_LOCKED;
        public const int StringFormat = ExcelStyle.PARAM_STRING_FORMAT;
        public const int Rotation = ExcelStyle.PARAM_ROTATION;
        public const int Hidden = ExcelStyle.PARAM_HIDDEN;
        public const int WrapText = ExcelStyle.PARAM_WRAP_TEXT;
        public const int Indent = ExcelStyle.PARAM_INDENT;
        public const int ShrinkToFit = ExcelStyle.PARAM_SHRINK_TO_FIT;
        public const int PatternFillStyle = ExcelStyle.PARAM_FILL_STYLE;
        public const int PatternForeColor = ExcelStyle.PARAM_FORE_COLOR;
        public const int BackgroundColor = ExcelStyle.PARAM_BACKGROUND;
        public const int CellDataFormat = ExcelStyle.PARAM_DATA_FORMAT;
        public const int Font = ExcelStyle.PARAM_FONT;
        public const int Borders = ExcelStyle.PARAM_BORDERS;
    }
}
