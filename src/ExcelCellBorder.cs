using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// Borders of a cell: line style and colour of the four sides and of the diagonal. Every
    /// property setter stores the value and then calls style.ToMakeChanges with the StyleParameter
    /// code of that property, so the owning style can pass the change on (to the edges of a merged
    /// range, to the cells of a range, a row, a column or a worksheet). The lower-case fields are
    /// written directly by the styles and by XF and send no notification.
    /// </summary>
    public class ExcelCellBorder
    {
        #region Internal fields
        /// <summary>
        /// The style these borders belong to; ExcelStyle.Borders rebinds it.
        /// </summary>
        internal ExcelStyle style;

        /// <summary>
        /// Line styles are the 4-bit XF line codes of TypeOfBorderLine; None means no line.
        /// </summary>
        internal TypeOfBorderLine bottomLineStyle;
        internal TypeOfBorderLine topLineStyle;
        internal TypeOfBorderLine leftLineStyle;
        internal TypeOfBorderLine rightLineStyle;
        internal TypeOfBorderLine diagonalLineStyle;
        /// <summary>
        /// Which diagonals are drawn: none, down, up or both (XF bits 14-15).
        /// </summary>
        internal TypeOfDiagonal diagonal;
        /// <summary>
        /// Colours start as palette entry 0, which the styles treat as "no colour set".
        /// </summary>
        internal Color bottomLineColor;
        internal Color topLineColor;
        internal Color leftLineColor;
        internal Color rightLineColor;
        internal Color diagonalLineColor;
        #endregion

        #region Constructors
        /// <summary>
        /// Borders with no lines, bound to the given style.
        /// </summary>
        public ExcelCellBorder(ExcelStyle style)
        {
            this.style = style;
            bottomLineStyle = TypeOfBorderLine.None;
            topLineStyle = TypeOfBorderLine.None;
            leftLineStyle = TypeOfBorderLine.None;
            rightLineStyle = TypeOfBorderLine.None;
            diagonalLineStyle = TypeOfBorderLine.None;
            diagonal = TypeOfDiagonal.None;
            bottomLineColor = ColorPalette.GetColor(0);
            topLineColor = ColorPalette.GetColor(0);
            leftLineColor = ColorPalette.GetColor(0);
            rightLineColor = ColorPalette.GetColor(0);
            diagonalLineColor = ColorPalette.GetColor(0);
        }

        /// <summary>
        /// A copy of the prototype's lines and colours, bound to the given style. No notification
        /// is sent while copying.
        /// </summary>
        public ExcelCellBorder(ExcelStyle style, ExcelCellBorder prototype)
        {
            this.style = style;
            bottomLineStyle = prototype.bottomLineStyle;
            topLineStyle = prototype.topLineStyle;
            leftLineStyle = prototype.leftLineStyle;
            rightLineStyle = prototype.rightLineStyle;
            diagonalLineStyle = prototype.diagonalLineStyle;
            diagonal = prototype.diagonal;
            bottomLineColor = prototype.bottomLineColor;
            topLineColor = prototype.topLineColor;
            leftLineColor = prototype.leftLineColor;
            rightLineColor = prototype.rightLineColor;
            diagonalLineColor = prototype.diagonalLineColor;
        }

        /// <summary>
        /// Borders read from an XF record, whose colours are already palette colours.
        /// </summary>
        internal ExcelCellBorder(ExcelStyle style, XF xf)
        {
            this.style = style;
            bottomLineStyle = (TypeOfBorderLine)xf.BottomLineStyle;
            topLineStyle = (TypeOfBorderLine)xf.TopLineStyle;
            leftLineStyle = (TypeOfBorderLine)xf.LeftLineStyle;
            rightLineStyle = (TypeOfBorderLine)xf.RightLineStyle;
            diagonalLineStyle = (TypeOfBorderLine)xf.DiagonalLineStyle;
            diagonal = (TypeOfDiagonal)xf.Diagonal;
            bottomLineColor = xf.BottomLineColor;
            topLineColor = xf.TopLineColor;
            leftLineColor = xf.LeftLineColor;
            rightLineColor = xf.RightLineColor;
            diagonalLineColor = xf.DiagonalLineColor;
        }
        #endregion

        #region Properties
        public Color BottomLineColor
        {
            get { return bottomLineColor; }
            set
            {
                bottomLineColor = value;
                style.ToMakeChanges(this, StyleParameter.BottomLineColor);
            }
        }

        public TypeOfBorderLine BottomLineStyle
        {
            get { return bottomLineStyle; }
            set
            {
                bottomLineStyle = value;
                style.ToMakeChanges(this, StyleParameter.BottomLineStyle);
            }
        }

        public TypeOfDiagonal Diagonal
        {
            get { return diagonal; }
            set
            {
                diagonal = value;
                style.ToMakeChanges(this, StyleParameter.Diagonal);
            }
        }

        public Color DiagonalLineColor
        {
            get { return diagonalLineColor; }
            set
            {
                diagonalLineColor = value;
                style.ToMakeChanges(this, StyleParameter.DiagonalLineColor);
            }
        }

        public TypeOfBorderLine DiagonalLineStyle
        {
            get { return diagonalLineStyle; }
            set
            {
                diagonalLineStyle = value;
                style.ToMakeChanges(this, StyleParameter.DiagonalLineStyle);
            }
        }

        public Color LeftLineColor
        {
            get { return leftLineColor; }
            set
            {
                leftLineColor = value;
                style.ToMakeChanges(this, StyleParameter.LeftLineColor);
            }
        }

        public TypeOfBorderLine LeftLineStyle
        {
            get { return leftLineStyle; }
            set
            {
                leftLineStyle = value;
                style.ToMakeChanges(this, StyleParameter.LeftLineStyle);
            }
        }

        public Color RightLineColor
        {
            get { return rightLineColor; }
            set
            {
                rightLineColor = value;
                style.ToMakeChanges(this, StyleParameter.RightLineColor);
            }
        }

        public TypeOfBorderLine RightLineStyle
        {
            get { return rightLineStyle; }
            set
            {
                rightLineStyle = value;
                style.ToMakeChanges(this, StyleParameter.RightLineStyle);
            }
        }

        public Color TopLineColor
        {
            get { return topLineColor; }
            set
            {
                topLineColor = value;
                style.ToMakeChanges(this, StyleParameter.TopLineColor);
            }
        }

        public TypeOfBorderLine TopLineStyle
        {
            get { return topLineStyle; }
            set
            {
                topLineStyle = value;
                style.ToMakeChanges(this, StyleParameter.TopLineStyle);
            }
        }
        #endregion
    }
}
