using System;
using System.Drawing;
using System.Text.RegularExpressions;
using Docs.Services;
namespace Docs.Excel
{
    /// <summary>
    /// Граница ячейки сетки: the Docs.Excel counterpart of HtmlBorder, read from CSS border
    /// declarations and written to an Excel cell border.
    /// </summary>
    class GridBorder
    {
        /// <summary>
        /// Цвет линии
        /// </summary>
        public Color Color;
        EBorderStyle style;
        int width;
        static readonly string[] typesOfLine = { "none", "hidden", "dotted", "dashed", "solid", "double", "groove", "ridge", "inset", "outset" };
        static readonly string[] typesOfWidth = { "thin", "medium", "thick" };

        /// <summary>
        /// Создает новую границу: no line, width 0, black.
        /// </summary>
        public GridBorder()
        {
            style = EBorderStyle.None;
            width = 0;
            Color = Color.Black;
        }

        /// <summary>
        /// Создает копию границы
        /// </summary>
        /// <param name="prototip">граница, с которой копируются значения</param>
        public GridBorder(GridBorder prototip)
        {
            style = prototip.style;
            width = prototip.width;
            Color = prototip.Color;
        }

        /// <summary>
        /// Reads every term of a border declaration ("1px solid red"); a later term of the same
        /// kind overrides an earlier one.
        /// </summary>
        /// <param name="declaration">объявление границы</param>
        public void SetGridBorder(Declaration declaration)
        {
            foreach (Term term in declaration.Expression.Terms)
                SetGridBorder(term);
        }

        /// <summary>
        /// One term sets the colour, the width (a number; only its leading digits count, whatever
        /// the unit) or the line style / width keyword. The keywords thin, medium and thick give
        /// 1, 2 and 3, the widths of Excel's thin, medium and thick lines. A term that is none of
        /// these is ignored.
        /// </summary>
        /// <param name="term">значение границы</param>
        public void SetGridBorder(Term term)
        {
            if (term.IsColor)
            {
                Color = ColorConverter.GetColor(term.ToString());
            }
            else if (term.Type == TermType.Number)
            {
                Match digits = Regex.Match(term.Value, "^[0-9]+");
                if (digits.Success)
                    width = int.Parse(digits.Value);
            }
            else
            {
                string value = term.Value.ToLower();
                int index = Array.IndexOf(typesOfLine, value);
                if (index >= 0)
                    style = (EBorderStyle)index;
                switch (Array.IndexOf(typesOfWidth, value))
                {
                    case 0: width = 1; break;
                    case 1: width = 2; break;
                    case 2: width = 3; break;
                }
            }
        }

        /// <summary>
        /// Тип линии Excel for this border.
        /// </summary>
        public TypeOfBorderLine ToExcelBorderStyle()
        {
            return ToExcelBorderStyle(style, width);
        }

        /// <summary>
        /// Maps a CSS line style and a width in pixels onto an Excel line. The widths follow the
        /// lines Excel draws and BordersWriter writes: 1px (or no width given) is thin, 2px medium,
        /// 3px and more thick. none and hidden give no line; groove, ridge, inset and outset are
        /// drawn as solid.
        /// </summary>
        internal static TypeOfBorderLine ToExcelBorderStyle(EBorderStyle style, int width)
        {
            switch (style)
            {
                case EBorderStyle.None:
                case EBorderStyle.Hidden:
                    return TypeOfBorderLine.None;
                case EBorderStyle.Dotted:
                    return width >= 2 ? TypeOfBorderLine.MediumDashDot : TypeOfBorderLine.Dotted;
                case EBorderStyle.Dashed:
                    return width >= 2 ? TypeOfBorderLine.MediumDashed : TypeOfBorderLine.Dashed;
                case EBorderStyle.Double:
                    return TypeOfBorderLine.Double;
                default:
                    if (width >= 3)
                        return TypeOfBorderLine.Thick;
                    if (width == 2)
                        return TypeOfBorderLine.Medium;
                    return TypeOfBorderLine.Thin;
            }
        }
    }
}
