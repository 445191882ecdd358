/*
 * A style that pushes each property change out to every cell of a cell group. It starts as a copy
 * of a prototype style and captures the group's cells at construction. Each ToMakeChanges overload
 * copies the one named property from this style to each captured cell's own style: one for border
 * parts, one for font parts, and one for whole style properties. Parameters a switch does not list
 * change nothing.
 */
using System.Drawing;

namespace Docs.Excel
{
    internal class CellStyle : ExcelStyle
    {
        /// <summary>
        /// A snapshot of the group's cells taken at construction; cells added to the group later
        /// are not updated.
        /// </summary>
        private BasicExcelCell[] cells;

        public CellStyle(ExcelStyle prototip, ExcelCell cell)
            : base(prototip)
        {
            // ToArray copies the list, so later changes to cell.cells do not reach this style.
            cells = cell.cells.ToArray();
        }

        /// <summary>
        /// Unlike the merged-cell style, every edge setting goes to every cell, not only the cells
        /// on that edge. There are no cases here for diagonal line color or style.
        /// </summary>
        internal override void ToMakeChanges(ExcelCellBorder changed, int parameter)
        {
            switch (parameter)
            {
                case StyleParameter.BottomLineColor:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.bottomLineColor = borders.bottomLineColor;
                    break;
                case StyleParameter.BottomLineStyle:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.bottomLineStyle = borders.bottomLineStyle;
                    break;
                case StyleParameter.Diagonal:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.diagonal = borders.diagonal;
                    break;
                case StyleParameter.LeftLineColor:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.leftLineColor = borders.leftLineColor;
                    break;
                case StyleParameter.LeftLineStyle:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.leftLineStyle = borders.leftLineStyle;
                    break;
                case StyleParameter.RightLineColor:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.rightLineColor = borders.rightLineColor;
                    break;
                case StyleParameter.RightLineStyle:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.rightLineStyle = borders.rightLineStyle;
                    break;
                case StyleParameter.TopLineColor:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.topLineColor = borders.topLineColor;
                    break;
                case StyleParameter.TopLineStyle:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders.topLineStyle = borders.topLineStyle;
                    break;
            }
        }

        /// <summary>
        /// The value comes from this style's font, not from the changed argument.
        /// </summary>
        internal override void ToMakeChanges(ExcelCellFont changed, int parameter)
        {
            switch (parameter)
            {
                case StyleParameter.Attributes:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Atributes = font._Atributes;
                    break;
                case StyleParameter.BoldStyle:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._BoldStyle = font._BoldStyle;
                    break;
                case StyleParameter.Color:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Color = font._Color;
                    break;
                case StyleParameter.Family:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Family = font._Family;
                    break;
                case StyleParameter.Height:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Height = font._Height;
                    break;
                case StyleParameter.Name:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Name = font._Name;
                    break;
                case StyleParameter.Script:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Script = font._Script;
                    break;
                case StyleParameter.Underline:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font._Underline = font._Underline;
                    break;
            }
        }

        /// <summary>
        /// Properties that are not part of a border or a font. Borders and Font replace the cell's
        /// whole border or font value instead of one part of it.
        /// </summary>
        internal override void ToMakeChanges(int parameter)
        {
            switch (parameter)
            {
                case StyleParameter.BackgroundColor:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.backgroundColor = backgroundColor;
                    break;
                case StyleParameter.Borders:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.borders = borders;
                    break;
                case StyleParameter.CellDataFormat:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.cellDataFormat = cellDataFormat;
                    break;
                case StyleParameter.PatternFillStyle:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.patternFillStyle = patternFillStyle;
                    break;
                case StyleParameter.Font:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.font = font;
                    break;
                case StyleParameter.PatternForeColor:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.patternForeColor = patternForeColor;
                    break;
                case StyleParameter.HAlignment:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.hAlignment = hAlignment;
                    break;
                case StyleParameter.Hidden:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.hidden = hidden;
                    break;
                case StyleParameter.Indent:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.indent = indent;
                    break;
                case StyleParameter.Locked:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.locked = locked;
                    break;
                case StyleParameter.Rotation:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.rotation = rotation;
                    break;
                case StyleParameter.ShrinkToFit:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.shrinkToFit = shrinkToFit;
                    break;
                case StyleParameter.StringFormat:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.stringFormat = stringFormat;
                    break;
                case StyleParameter.VAlignment:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.vAlignment = vAlignment;
                    break;
                case StyleParameter.WrapText:
                    for (int i = 0; i < cells.Length; i++)
                        cells[i]._CellStyle.wrapText = wrapText;
                    break;
            }
        }
    }
}
