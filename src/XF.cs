 /*
  * Holds one cell-format record and renders it as an xf element of the styles XML. A record is
  * built either from defaults, which take the first font and first number format of the given
  * collections, or from an ExcelStyle, whose font and format are turned into the indexes IndFont
  * and IndFormat. IndPatternFill and IndBorder are set by neither constructor and stay 0 until
  * someone assigns them. CreateTagXf writes these indexes, and adds alignment and protection
  * children only where the values differ from the defaults. The == operator compares the
  * formatting fields one by one, so that equal formats can be found, as XFCollection.GetIndex
  * does.
  */
 using System.Drawing;
 using System.Text;
 using System;

namespace Docs.Excel
{
    internal class XF
    {
        /// <summary>
        /// Set only by the default constructor; the style constructor fills IndFont instead, and
        /// neither this field nor FormatString takes part in ==.
        /// </summary>
        public ExcelCellFont FontItem;
        public string FormatString = null;
        public byte Locked;
        public byte Hidden;
        public byte CellStyle;
        public byte Prefix;
        public ushort Parent;
        /// <summary>
        /// Holds a code from 0 to 7, named by GetHAlignmentName; 0 is general and writes no
        /// attribute.
        /// </summary>
        public byte HAlignment;
        public byte Wrapped;
        /// <summary>
        /// Holds a code from 0 to 4, named by GetVAlignmentName; code 2, bottom, is the default and
        /// writes no attribute.
        /// </summary>
        public byte VAlignment;
        public byte JustLast;
        public byte Rotation;
        public byte Indent;
        public byte ShrinkToFit;
        public byte MergeCell;
        public byte ReadingOrder;
        public byte AtrNum;
        public byte AtrFnt;
        public byte AtrAlc;
        public byte AtrBdr;
        public byte AtrPat;
        public byte AtrProt;
        public byte LeftLineStyle;
        public byte RightLineStyle;
        public byte TopLineStyle;
        public byte BottomLineStyle;
        public Color LeftLineColor;
        public Color RightLineColor;
        public byte Diagonal;
        public Color TopLineColor;
        public Color BottomLineColor;
        public Color DiagonalLineColor;
        public byte DiagonalLineStyle;
        public byte PatternFill;
        public Color PatternForeColor;
        public Color BackGroundColor;
        public byte SXButton;
        public short IndFont;
        public short IndFormat;
        /// <summary>
        /// Neither constructor sets this field or IndBorder, so both stay 0, and no apply attribute
        /// is written for them until they are assigned.
        /// </summary>
        public int IndPatternFill;
        public int IndBorder;
        /// <summary>
        /// DefaultConstructor
        /// </summary>
        public XF(ExcelCellFontCollection Fonts, FormatCollection Formats)
        {
            // The first font and the first format become the defaults, so both collections need at
            // least one entry.
            FontItem = Fonts[0];
            FormatString = Formats[0].FormatString;
            Hidden = 0;
            // Locked, not hidden, vertical code 2 and no border line style: with these values
            // CreateTagXf writes neither an alignment child nor a protection child for this
            // record.
            Locked = 1;
            Rotation = 0;
            VAlignment = 2;
            Wrapped = 0;
            HAlignment = 0;
            MergeCell = 0;
            ShrinkToFit = 0;
            Indent = 0;
            BottomLineStyle = 0;
            TopLineStyle = 0;
            RightLineStyle = 0;
            LeftLineStyle = 0;
            Diagonal = 0;
            RightLineColor = Color.Black;
            LeftLineColor = Color.Black;
            PatternFill = 0;
            DiagonalLineStyle = 0;
            DiagonalLineColor = Color.Black;
            BottomLineColor = Color.Black;
            TopLineColor = Color.Black;
            PatternForeColor = Color.FromKnownColor(KnownColor.ActiveBorder);
            BackGroundColor = Color.FromKnownColor(KnownColor.Window);
        }

        public XF(ExcelStyle Style, ExcelCellFontCollection Fonts, FormatCollection Formats)
        {
            // Font and format are stored only as the indexes found in the collections; FontItem
            // and FormatString stay null on this path.
            IndFont = Fonts.GetFontIndex(Style.font);
            IndFormat = Formats.GetFormatIndex(Style.stringFormat);
            Hidden = Style.hidden;
            Locked = Style.locked;
            Rotation = (byte)Style.rotation;
            // The alignment enums are stored as the byte codes that GetHAlignmentName and
            // GetVAlignmentName turn back into names.
            VAlignment = (byte)Style.vAlignment;
            Wrapped = Style.wrapText;
            HAlignment = (byte)Style.hAlignment;
            // The bool isMerged becomes 1 or 0.
            if (Style.isMerged == true) MergeCell = 1; else MergeCell = 0;
            ShrinkToFit = Style.shrinkToFit;
            Indent = (byte)Style.indent;
            BottomLineStyle = (byte)Style.borders.bottomLineStyle;
            TopLineStyle = (byte)Style.borders.topLineStyle;
            RightLineStyle = (byte)Style.borders.rightLineStyle;
            LeftLineStyle = (byte)Style.borders.leftLineStyle;
            Diagonal = (byte)Style.borders.diagonal;
            RightLineColor = Style.borders.rightLineColor;
            LeftLineColor = Style.borders.leftLineColor;
            PatternFill = (byte)Style.patternFillStyle;
            DiagonalLineStyle = (byte)Style.Borders.diagonalLineStyle;
            DiagonalLineColor = Style.borders.diagonalLineColor;
            BottomLineColor = Style.borders.bottomLineColor;
            TopLineColor = Style.borders.topLineColor;
            PatternForeColor = Style.patternForeColor;
            BackGroundColor = Style.backgroundColor;
        }

        public string CreateTagXf()
        {
            bool alignmentFlag = false;
            bool protectionFlag = false;
            // Alignment is written when horizontal, vertical, rotation or wrap differs from 0, 2,
            // 0 or 0; Indent and ShrinkToFit never cause it to be written and never appear in it.
            if ((HAlignment != 0) || (VAlignment != 2) || (Rotation != 0) || (Wrapped != 0))
            {
                alignmentFlag = true;
            }
            // Protection is written when the cell is unlocked or hidden, the two ways it can
            // differ from the default of locked and visible.
            if ((Locked == 0) || (Hidden == 1))
            {
                protectionFlag = true;
            }
            StringBuilder tag = new StringBuilder();
            // Worked example: IndFormat 0, IndFont 1, no fill or border, and HAlignment 2 give <xf
            // numFmtId="0" fontId="1" fillId="0" borderId="0" xfId="0" applyFont="1"
            // applyAlignment="1"><alignment horizontal="center"/></xf>.
            tag.Append("<xf numFmtId=\"" + IndFormat.ToString());
            if (IndFont > 4) IndFont--;
            tag.Append("\" fontId=\"" + IndFont.ToString());
            tag.Append("\" fillId=\"" + IndPatternFill.ToString());
            // xfId is always 0, so every format is based on the first cell style format.
            tag.Append("\" borderId=\"" + IndBorder.ToString() + "\" xfId=\"0\"");

            // Each apply flag is set only for a nonzero index, so index 0 counts as the unchanged
            // default.
            if (IndFont != 0)
                tag.Append(" applyFont=\"1\"");
            if (IndFormat != 0)
                tag.Append(" applyNumberFormat=\"1\"");
            if (IndPatternFill != 0)
                tag.Append(" applyFill=\"1\"");
            if (IndBorder != 0)
                tag.Append(" applyBorder=\"1\"");
            if (alignmentFlag)
                tag.Append(" applyAlignment=\"1\"");
            if (protectionFlag)
                tag.Append(" applyProtection=\"1\"");
            // With neither child present, the element closes itself; otherwise the children go
            // between an opening and a closing tag.
            if (alignmentFlag || protectionFlag)
            {
                tag.Append(">");
                if (alignmentFlag)
                {
                    tag.Append("<alignment");
                    if (HAlignment != 0) tag.Append(" horizontal=\"" + GetHAlignmentName(HAlignment) + '\"');
                    if (VAlignment != 2) tag.Append(" vertical=\"" + GetVAlignmentName(VAlignment) + '\"');
                    if (Rotation != 0) tag.Append(" textRotation=\"" + Rotation.ToString() + '\"');
                    if (Wrapped != 0) tag.Append(" wrapText=\"1\"");
                    tag.Append("/>");
                }
                if ((Locked == 0) || (Hidden == 1))
                    tag.Append("<protection locked=\"" + Locked.ToString() + "\" hidden=\"" + Hidden + "\" />");
                tag.Append("</xf>");
            }
            else
            {
                tag.Append(" />");
            }
            return tag.ToString();
        }

        private string GetHAlignmentName(byte Value)
        {
            switch (Value)
            {
                case 2:
                    return "center";
                case 6:
                    return "centerContinuous";
                case 7:
                    return "distributed";
                case 4:
                    return "fill";
                case 0:
                    return "general";
                case 5:
                    return "justify";
                case 1:
                    return "left";
                case 3:
                    return "right";
            }
            // A code above 7 throws, so the whole tag fails instead of being written with an
            // unknown attribute value.
            throw new ExcelDataFormatException("incorrect value of horizontal alignment. Value of horizontal alignment = \"" + Value + "\".");
        }

        private string GetVAlignmentName(byte Value)
        {
            switch (Value)
            {
                case 2:
                    return "bottom";
                case 1:
                    return "center";
                case 4:
                    return "distributed";
                case 3:
                    return "justify";
                case 0:
                    return "top";
            }
            // Code 2 never reaches this method from CreateTagXf, because bottom is filtered out
            // there; codes from 5 upward throw.
            throw new ExcelDataFormatException("Unknown value of vertical alignment attribute of xf. Value of vertical alignment attribute = \"" + Value + "\".");
        }

        /// <summary>
        /// Implements comparison operation ==
        /// </summary>
        /// <param name="lhs">Left hand side XF</param>
        /// <param name="rhs">Right hand side XF</param>
        /// <returns>true if identical, otherwize false</returns>
        public static bool operator ==(XF lhs, XF rhs)
        {
            // Fields are compared one at a time, and the first difference returns false; FontItem,
            // FormatString, Prefix, SXButton, the Atr fields and the fill and border indexes are
            // not compared, so two records that differ only in those count as equal.
            if (lhs.BackGroundColor != rhs.BackGroundColor)
                return false;
            if (lhs.BottomLineColor != rhs.BottomLineColor)
                return false;
            if (lhs.BottomLineStyle != rhs.BottomLineStyle)
                return false;
            if (lhs.CellStyle != rhs.CellStyle)
                return false;
            if (lhs.Diagonal != rhs.Diagonal)
                return false;
            if (lhs.DiagonalLineColor != rhs.DiagonalLineColor)
                return false;
            if (lhs.DiagonalLineStyle != rhs.DiagonalLineStyle)
                return false;
            if (lhs.IndFont != rhs.IndFont)
                return false;
            if (lhs.IndFormat != rhs.IndFormat)
                return false;
            if (lhs.HAlignment != rhs.HAlignment)
                return false;
            if (lhs.Hidden != rhs.Hidden)
                return false;
            if (lhs.Indent != rhs.Indent)
                return false;
            if (lhs.JustLast != rhs.JustLast)
                return false;
            if (lhs.LeftLineColor != rhs.LeftLineColor)
                return false;
            if (lhs.LeftLineStyle != rhs.LeftLineStyle)
                return false;
            if (lhs.Locked != rhs.Locked)
                return false;
            if (lhs.MergeCell != rhs.MergeCell)
                return false;
            if (lhs.Parent != rhs.Parent)
                return false;
            if (lhs.PatternFill != rhs.PatternFill)
                return false;
            if (lhs.PatternForeColor != rhs.PatternForeColor)
                return false;
            if (lhs.ReadingOrder != rhs.ReadingOrder)
                return false;
            if (lhs.RightLineColor != rhs.RightLineColor)
                return false;
            if (lhs.RightLineStyle != rhs.RightLineStyle)
                return false;
            if (lhs.Rotation != rhs.Rotation)
                return false;
            if (lhs.ShrinkToFit != rhs.ShrinkToFit)
                return false;
            if (lhs.TopLineColor != rhs.TopLineColor)
                return false;
            if (lhs.TopLineStyle != rhs.TopLineStyle)
                return false;
            if (lhs.VAlignment != rhs.VAlignment)
                return false;
            if (lhs.Wrapped != rhs.Wrapped)
                return false;
            return true;
        }
        /// <summary>
        /// Implements comparison operation !=
        /// </summary>
        /// <param name="lhs">Left hand side XF</param>
        /// <param name="rhs">Right hand side XF</param>
        /// <returns>false if identical, otherwize true</returns>
        public static bool operator !=(XF lhs, XF rhs)
        {
            // Defined through ==, so the two operators always give opposite results.
            if (lhs == rhs) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            XF term;
            try
            {
                // An object of another type makes the cast throw; the exception is caught, and the
                // result is false.
                term = (XF)obj;
            }
            catch (Exception)
            {
                return false;
            }

            if (this == term)
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
