using System.Drawing;
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// Converts the styles read from HTML (HtmlStyle, HtmlFont) into Excel cell styles and fonts,
    /// and Excel fonts into System.Drawing fonts for measuring text.
    /// </summary>
    internal static class StyleConverter
    {
        /// <summary>
        /// CSS colour text as a colour; text that is not a colour gives Color.Empty.
        /// </summary>
        /// <param name="value">Colour text such as "red", "#ff0000" or "rgb(255, 0, 0)".</param>
        public static Color GetColor(string value)
        {
            return ColorConverter.GetColor(value);
        }

        /// <summary>
        /// A new Excel font with the name, size in points, colour, weight, italic, strikeout,
        /// script and underline of the HTML font. A subscript font that is also superscript stays
        /// subscript.
        /// </summary>
        /// <param name="font">Font of an HTML node.</param>
        public static ExcelCellFont FontConvert(HtmlFont font)
        {
            TypeOfScript script = TypeOfScript.None;
            if (font.Subscript)
                script = TypeOfScript.Subscript;
            else if (font.Superscript)
                script = TypeOfScript.Superscript;

            return new ExcelCellFont(font.Name, font.Size, font.Color, font.Bold, font.Italic, font.Strikeout,
                script, font.Underline ? TypeOfUnderline.Single : TypeOfUnderline.None);
        }

        /// <summary>
        /// A System.Drawing font of the same name and point size, with bold, italic, strikeout and
        /// underline. Script has no System.Drawing form and is dropped. The size must be above 0.
        /// </summary>
        /// <param name="font">Excel font.</param>
        public static Font FontConvert(ExcelCellFont font)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (font.Bold)
                fontStyle |= FontStyle.Bold;
            if (font.Italic)
                fontStyle |= FontStyle.Italic;
            if (font.Strikeout)
                fontStyle |= FontStyle.Strikeout;
            if (font.Underline != TypeOfUnderline.None)
                fontStyle |= FontStyle.Underline;
            return new Font(font.Name, font.Size, fontStyle, GraphicsUnit.Point);
        }

        /// <summary>
        /// Writes the font, the four borders, both alignments and the background of an HTML style
        /// into an Excel style. Everything goes through the style's public properties, so a
        /// CellStyle passes each change on to its cells. A border side gets a colour only when it
        /// has a line. A background of the window colour (white, as WriteHTML writes the default
        /// background) or a transparent one sets no fill; any other becomes a solid fill of that
        /// colour.
        /// </summary>
        /// <param name="htmlStyle">Resolved style of an HTML node.</param>
        /// <param name="excelStyle">Style of the target cell.</param>
        public static void StyleConvert(HtmlStyle htmlStyle, ExcelStyle excelStyle)
        {
            HtmlFont htmlFont = htmlStyle.GridFont;
            ExcelCellFont font = excelStyle.Font;
            font.Name = htmlFont.Name;
            font.Size = (short)htmlFont.Size;
            font.Color = htmlFont.Color;
            font.Bold = htmlFont.Bold;
            font.Italic = htmlFont.Italic;
            font.Strikeout = htmlFont.Strikeout;
            font.Underline = htmlFont.Underline ? TypeOfUnderline.Single : TypeOfUnderline.None;
            if (htmlFont.Subscript)
                font.Subscript = true;
            else if (htmlFont.Superscript)
                font.Superscript = true;
            else
            {
                font.Superscript = false;
                font.Subscript = false;
            }

            ExcelCellBorder borders = excelStyle.Borders;
            TypeOfBorderLine line = BorderConvert(htmlStyle.BorderTop);
            borders.TopLineStyle = line;
            if (line != TypeOfBorderLine.None)
                borders.TopLineColor = htmlStyle.BorderTop.Color;
            line = BorderConvert(htmlStyle.BorderBottom);
            borders.BottomLineStyle = line;
            if (line != TypeOfBorderLine.None)
                borders.BottomLineColor = htmlStyle.BorderBottom.Color;
            line = BorderConvert(htmlStyle.BorderLeft);
            borders.LeftLineStyle = line;
            if (line != TypeOfBorderLine.None)
                borders.LeftLineColor = htmlStyle.BorderLeft.Color;
            line = BorderConvert(htmlStyle.BorderRight);
            borders.RightLineStyle = line;
            if (line != TypeOfBorderLine.None)
                borders.RightLineColor = htmlStyle.BorderRight.Color;

            switch (htmlStyle.HAlignment)
            {
                case EHorizontalAlignment.Center: excelStyle.HorizontalAlignment = TypeOfHAlignment.Center; break;
                case EHorizontalAlignment.Right: excelStyle.HorizontalAlignment = TypeOfHAlignment.Right; break;
                case EHorizontalAlignment.Justify: excelStyle.HorizontalAlignment = TypeOfHAlignment.Justify; break;
                default: excelStyle.HorizontalAlignment = TypeOfHAlignment.Left; break;
            }
            switch (htmlStyle.VAlignment)
            {
                case EVericalAlignment.Center: excelStyle.VerticalAlignment = TypeOfVAlignment.Center; break;
                case EVericalAlignment.Bottom: excelStyle.VerticalAlignment = TypeOfVAlignment.Bottom; break;
                default: excelStyle.VerticalAlignment = TypeOfVAlignment.Top; break;
            }

            Color background = htmlStyle.Background;
            if (background.ToArgb() != Color.FromKnownColor(KnownColor.Window).ToArgb() && background.A != 0)
            {
                excelStyle.BackgroundColor = background;
                excelStyle.PatternForeColor = background;
                excelStyle.PatternFillStyle = TypeOfFillPattern.Solid;
            }
        }

        /// <summary>
        /// The Excel line of one HTML border side, by the same rules as GridBorder.
        /// </summary>
        private static TypeOfBorderLine BorderConvert(HtmlBorder border)
        {
            return GridBorder.ToExcelBorderStyle(border.Style, border.Width);
        }
    }
}
