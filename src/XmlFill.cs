using System;
using System.Drawing;
using System.Text;
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// One fill element of the styles part: a pattern code (0 none, 1 solid, ... 17 gray125,
    /// 18 gray0625, as XmlPatternFill reads them) with its foreground and background colours.
    /// Two fills with the same code and colours are equal, so a fill table keeps each once.
    /// </summary>
    struct XmlFill
    {
        #region Constructors

        /// <summary>
        /// Reads a fill element. Only its patternFill child carries data; a gradientFill has no
        /// pattern code and is read as no fill.
        /// </summary>
        public XmlFill(XmlNode fillNode)
        {
            FillType = 0;
            BackgroundColor = ColorPalette.KnownColor_Window;
            ForegroundColor = ColorPalette.KnownColor_ActiveBorder;
            while (!fillNode.EndData)
            {
                XmlNode tag = fillNode.Next();
                if (tag.Name == "patternFill")
                {
                    XmlPatternFill patternFill = new XmlPatternFill(tag);
                    FillType = patternFill.FillType;
                    BackgroundColor = patternFill.BackgroundColor;
                    ForegroundColor = patternFill.ForegroundColor;
                }
            }
        }

        /// <summary>
        /// Takes the fill of an XF.
        /// </summary>
        public XmlFill(XF xf)
            : this(xf.PatternFill, xf.BackGroundColor, xf.PatternForeColor)
        {
        }

        public XmlFill(byte fillType, Color backgroundColor, Color foregroundColor)
        {
            FillType = fillType;
            BackgroundColor = backgroundColor;
            ForegroundColor = foregroundColor;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the fill element. A colour equal to its default (ActiveBorder for the
        /// foreground, Window for the background) is left out, since XmlPatternFill falls back to
        /// the same default when it reads the element.
        /// </summary>
        public string CreateFillTag()
        {
            StringBuilder tag = new StringBuilder();
            tag.Append("<fill><patternFill patternType=\"" + GetNameOfFillPattern(FillType) + "\"");
            bool hasForeground = ForegroundColor != ColorPalette.KnownColor_ActiveBorder;
            bool hasBackground = BackgroundColor != ColorPalette.KnownColor_Window;
            if (hasForeground || hasBackground)
            {
                tag.Append(">");
                // The schema orders fgColor before bgColor.
                if (hasForeground)
                    tag.Append("<fgColor rgb=\"" + ForegroundColor.ToArgb().ToString("X8") + "\"/>");
                if (hasBackground)
                    tag.Append("<bgColor rgb=\"" + BackgroundColor.ToArgb().ToString("X8") + "\"/>");
                tag.Append("</patternFill>");
            }
            else
                tag.Append("/>");
            tag.Append("</fill>");
            return tag.ToString();
        }

        /// <summary>
        /// Inverse of XmlPatternFill.SetFillPattern; a code outside 0-18 throws.
        /// </summary>
        private static string GetNameOfFillPattern(byte fillType)
        {
            switch (fillType)
            {
                case 0: return "none";
                case 1: return "solid";
                case 2: return "mediumGray";
                case 3: return "darkGray";
                case 4: return "lightGray";
                case 5: return "darkHorizontal";
                case 6: return "darkVertical";
                case 7: return "darkDown";
                case 8: return "darkUp";
                case 9: return "darkGrid";
                case 10: return "darkTrellis";
                case 11: return "lightHorizontal";
                case 12: return "lightVertical";
                case 13: return "lightDown";
                case 14: return "lightUp";
                case 15: return "lightGrid";
                case 16: return "lightTrellis";
                case 17: return "gray125";
                case 18: return "gray0625";
                default:
                    throw new ExcelDataFormatException(@"Incorrect value of fill pattern. Value = " + fillType + @".");
            }
        }

        public static bool operator ==(XmlFill lhs, XmlFill rhs)
        {
            return lhs.FillType == rhs.FillType
                && lhs.BackgroundColor == rhs.BackgroundColor
                && lhs.ForegroundColor == rhs.ForegroundColor;
        }

        public static bool operator !=(XmlFill lhs, XmlFill rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is XmlFill))
                return false;
            return this == (XmlFill)obj;
        }

        public override int GetHashCode()
        {
            return FillType.GetHashCode() ^ BackgroundColor.GetHashCode() ^ ForegroundColor.GetHashCode();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True for the default fill: no pattern, with the Window background and the ActiveBorder
        /// foreground. The fill table points every such XF at its first entry.
        /// </summary>
        public bool IsStandart
        {
            get
            {
                return FillType == 0
                    && BackgroundColor == ColorPalette.KnownColor_Window
                    && ForegroundColor == ColorPalette.KnownColor_ActiveBorder;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Pattern code 0-18.
        /// </summary>
        public readonly byte FillType;
        public readonly Color BackgroundColor;
        public readonly Color ForegroundColor;

        #endregion
    }
}
