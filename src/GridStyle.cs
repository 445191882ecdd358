/*
 * Gathers a cell's look from a list of CSS-like declarations and writes it onto an Excel cell
 * style: four borders, a font, horizontal and vertical alignment, and a background. A style starts
 * from defaults or from a prototype, whose font and borders are rebuilt as new objects and whose
 * alignment and background are copied. SetStyle then applies the declarations in list order, so
 * later ones override earlier ones. GridFont and GridBorder parse their own parts, and
 * ToExcelStyle maps the internal alignment enums to the Excel ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Docs.Services;
namespace Docs.Excel
{
    /// <summary>
    /// Стиль ячейки сетки
    /// </summary>
    class GridStyle
    {
        /// <summary>
        /// Each side has its own border object so that sides can be styled separately.
        /// </summary>
        public GridBorder BorderLeft;
        public GridBorder BorderRight;
        public GridBorder BorderTop;
        public GridBorder BorderBottom;
        public GridFont GridFont;
        public EHorizontalAlignmentOld HAlignment;
        public EVericalAlignmentOld VAlignment;
        public Color Background;
        /// <summary>
        /// Создает новый экземпляр стиля ячейки грида
        /// </summary>
        public GridStyle()
        {
            // Defaults: fresh borders, the GridFont defaults, left and top alignment, and the
            // system window colour as background.
            BorderLeft = new GridBorder();
            BorderRight = new GridBorder();
            BorderTop = new GridBorder();
            BorderBottom = new GridBorder();

            GridFont = new GridFont();

            HAlignment = EHorizontalAlignmentOld.Left;
            VAlignment = EVericalAlignmentOld.Top;

            Background = Color.FromKnownColor(KnownColor.Window);
        }
        /// <summary>
        /// Создает новый экземпляр стиля ячейки грида
        /// </summary>
        /// <param name="declarationList">список объялвений</param>
        public GridStyle(List<Declaration> declarationList)
            : this()
        {
            // this() sets the defaults first, and the declarations then override them.
            SetStyle(declarationList);
        }
        /// <summary>
        /// Создает новый экземпляр стиля ячейки грида
        /// </summary>
        /// <param name="declarationList">список объялвений</param>
        /// <param name="prototip">экземпляр,
        /// с которого будут скопированны значения переменных</param>
        public GridStyle(List<Declaration> declarationList, GridStyle prototip)
        {
            // Borders and font are built as new objects from the prototype's, so the SetStyle call
            // below changes this style's instances; alignment and background are plain values and
            // are copied directly.
            BorderLeft = new GridBorder(prototip.BorderLeft);
            BorderRight = new GridBorder(prototip.BorderRight);
            BorderTop = new GridBorder(prototip.BorderTop);
            BorderBottom = new GridBorder(prototip.BorderBottom);

            GridFont = new GridFont(prototip.GridFont);

            HAlignment = prototip.HAlignment;
            VAlignment = prototip.VAlignment;

            Background = prototip.Background;

            SetStyle(declarationList);
        }
        /// <summary>
        /// Устанавливает стиль
        /// </summary>
        /// <param name="declarationList">список объявлений</param>
        public void SetStyle(List<Declaration> declarationList)
        {
            // Declarations are applied in list order, so the last one for a property wins; names
            // not listed are ignored.
            foreach (Declaration declaration in declarationList)
            {
                switch (declaration.Name)
                {
                    case "font":
                        GridFont.SetFont(declaration);
                        break;
                    case "font-family":
                        // Only the first term is kept, so a list of fallback families yields just
                        // its first entry.
                        GridFont.Name = declaration.Expression.Terms[0].Value;
                        break;
                    case "font-size":
                        GridFont.SetSize(declaration.Expression.Terms[0].Value);
                        break;
                    case "font-weight":
                        {
                            // A weight of 600 or more switches Bold on; any other result switches
                            // it off. The keywords bold and bolder count as 700, others as 400.
                            double weight = 400;
                            if (!Double.TryParse(declaration.Expression.Terms[0].Value, out weight))
                                weight = declaration.Expression.Terms[0].Value.StartsWith("bold") ? 700 : 400;
                            if (weight >= 600) GridFont.Bold = true;
                            else GridFont.Bold = false;
                        } break;
                    case "color":
                        // The colour is taken from the term's string form, while the background
                        // cases below use the term's Value.
                        GridFont.Color = ColorConverter.GetColor(declaration.Expression.Terms[0].ToString());
                        break;
                    case "text-decoration":
                        GridFont.SetDecoration(declaration);
                        break;
                    case "border":
                        // The border shorthand is handed whole to the parser of every side.
                        BorderBottom.SetGridBorder(declaration);
                        BorderLeft.SetGridBorder(declaration);
                        BorderRight.SetGridBorder(declaration);
                        BorderTop.SetGridBorder(declaration);
                        break;
                    case "border-width":
                    case "border-style":
                    case "border-color":
                        {
                            // Follows the CSS rule for one to four values. One sets all sides, two
                            // set top and bottom and then left and right, three set top, then left
                            // and right, then bottom, and four go clockwise from the top; more
                            // than four values are ignored.
                            switch (declaration.Expression.Terms.Count)
                            {
                                case 1:
                                    // A single value is passed as the whole declaration rather
                                    // than as a term, the same way as the border shorthand.
                                    BorderBottom.SetGridBorder(declaration);
                                    BorderLeft.SetGridBorder(declaration);
                                    BorderRight.SetGridBorder(declaration);
                                    BorderTop.SetGridBorder(declaration);
                                    break;
                                case 2:
                                    BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
                                    BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                    BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
                                    BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                    break;
                                case 3:
                                    BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                    BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
                                    BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                    BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
                                    break;
                                case 4:
                                    BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                    BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                    BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
                                    BorderLeft.SetGridBorder(declaration.Expression.Terms[3]);
                                    break;
                                default:
                                    break;
                            }
                        } break;
                    case "border-bottom":
                        BorderBottom.SetGridBorder(declaration);
                        break;
                    case "border-bottom-width":
                    case "border-bottom-style":
                    case "border-bottom-color":
                        // The per-side width, style and colour properties use only their first
                        // term.
                        BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
                        break;
                    case "border-left":
                        BorderLeft.SetGridBorder(declaration);
                        break;
                    case "border-left-width":
                    case "border-left-style":
                    case "border-left-color":
                        BorderLeft.SetGridBorder(declaration.Expression.Terms[0]); break;
                    case "border-right":
                        BorderRight.SetGridBorder(declaration); break;
                    case "border-right-width":
                    case "border-right-style":
                    case "border-right-color":
                        BorderRight.SetGridBorder(declaration.Expression.Terms[0]); break;
                    case "border-top":
                        BorderTop.SetGridBorder(declaration);
                        break;
                    case "border-top-width":
                    case "border-top-style":
                    case "border-top-color":
                        BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                        break;
                    case "background":
                        SetBackground(declaration);
                        break;
                    case "background-color":
                    case "bgcolor":
                        // The background changes only when the first term is recognised as a
                        // colour; the HTML attribute name bgcolor is treated the same as
                        // background-color.
                        if (declaration.Expression.Terms[0].IsColor)
                            Background = ColorConverter.GetColor(declaration.Expression.Terms[0].Value);
                        break;
                    case "text-align":
                    case "align":
                        // The HTML attribute names align and valign are handled like their CSS
                        // counterparts.
                        SetHorizontalAlignment(declaration.Expression.Terms[0].Value);
                        break;
                    case "vertical-align":
                    case "valign":
                        SetVerticalAlignment(declaration.Expression.Terms[0].Value);
                        break;
                }
            }
        }
        /// <summary>
        /// Устанавливает цвет фона
        /// </summary>
        /// <param name="declaration">объявление стиля фона</param>
        void SetBackground(Declaration declaration)
        {
            // Takes the first colour term in the shorthand and ignores the other parts; without a
            // colour term the background stays unchanged.
            foreach (Term term in declaration.Expression.Terms)
            {
                if (term.IsColor)
                {
                    Background = StyleConverter.GetColor(term.Value);
                    break;
                }
            }
        }
        /// <summary>
        /// Устанавливает вертикальное выравнивание текста
        /// </summary>
        /// <param name="Value">значение типа стиля вертикального выравнивания</param>
        public void SetVerticalAlignment(string Value)
        {
            // Case is ignored, and any value other than top or bottom, such as middle, centres the
            // text vertically.
            Value = Value.ToLower();
            switch (Value)
            {
                case "top": VAlignment = EVericalAlignmentOld.Top;
                    break;
                case "bottom": VAlignment = EVericalAlignmentOld.Bottom;
                    break;
                default: VAlignment = EVericalAlignmentOld.Center;
                    break;
            }
        }
        /// <summary>
        /// Устанавливает горизонтальное выравнивание текста
        /// </summary>
        /// <param name="Value">значение типа стиля горизонтального выравнивания</param>
        public void SetHorizontalAlignment(string Value)
        {
            // Case is ignored, and unknown values fall back to left.
            Value = Value.ToLower();
            switch (Value)
            {
                case "center": HAlignment = EHorizontalAlignmentOld.Center;
                    break;
                case "justify": HAlignment = EHorizontalAlignmentOld.Justify;
                    break;
                case "left": HAlignment = EHorizontalAlignmentOld.Left;
                    break;
                case "right": HAlignment = EHorizontalAlignmentOld.Right;
                    break;
                default: HAlignment = EHorizontalAlignmentOld.Left;
                    break;
            }
        }
        /// <summary>
        /// Записывает стиль в ячейку
        /// </summary>
        /// <param name="cellStyle">стиль ячейки Excel</param>
        public void ToExcelStyle(ExcelStyle cellStyle)
        {
           
            // The font and border settings are written into the Excel style's existing font and
            // border objects.
            GridFont.ToExcelFont(cellStyle.font);

            cellStyle.borders.bottomLineColor = BorderBottom.Color;
            cellStyle.borders.bottomLineStyle = BorderBottom.ToExcelBorderStyle();
            cellStyle.borders.leftLineColor = BorderLeft.Color;
            cellStyle.borders.leftLineStyle = BorderLeft.ToExcelBorderStyle();
            cellStyle.borders.rightLineColor = BorderRight.Color;
            cellStyle.borders.rightLineStyle = BorderRight.ToExcelBorderStyle();
            cellStyle.borders.topLineColor = BorderTop.Color;
            cellStyle.borders.topLineStyle = BorderTop.ToExcelBorderStyle();

            // Middle and Center both become centred, and any enum value not listed becomes
            // General.
            switch (HAlignment)
            {
                case EHorizontalAlignmentOld.Justify:
                    cellStyle.hAlignment = TypeOfHAlignment.Justify;
                    break;
                case EHorizontalAlignmentOld.Middle:
                case EHorizontalAlignmentOld.Center:
                    cellStyle.hAlignment = TypeOfHAlignment.Center;
                    break;
                case EHorizontalAlignmentOld.Left:
                    cellStyle.hAlignment = TypeOfHAlignment.Left;
                    break;
                case EHorizontalAlignmentOld.Right:
                    cellStyle.hAlignment = TypeOfHAlignment.Right;
                    break;
                default:
                    cellStyle.hAlignment = TypeOfHAlignment.General;
                    break;
            }
            // Any vertical value not listed is written as centred.
            switch (VAlignment)
            {
                case EVericalAlignmentOld.Bottom:
                    cellStyle.vAlignment = TypeOfVAlignment.Bottom;
                    break;
                case EVericalAlignmentOld.Center:
                    cellStyle.vAlignment = TypeOfVAlignment.Center;
                    break;
                case EVericalAlignmentOld.Top:
                    cellStyle.vAlignment = TypeOfVAlignment.Top;
                    break;
                default:
                    cellStyle.vAlignment = TypeOfVAlignment.Center;
                    break;
            }
            

            cellStyle.backgroundColor = Background;
        }
    }
}
