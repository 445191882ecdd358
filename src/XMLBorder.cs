/*
 * Holds one cell border of a spreadsheet style: a line style code and a color for each of the
 * left, right, top, bottom and diagonal sides, plus a code for which diagonals are drawn. A border
 * comes from reading a border element through the Docs.Services XmlNode reader, from copying the
 * matching fields of an XF, or from the empty default. Its fields are readonly, so it never
 * changes after construction. CreateTagBorder writes it back out as a border element string, and
 * GetTypeLine and GetNameOfTypeLine translate between the style names in the file and the byte
 * codes stored here. Equality compares every field.
 */
using System;
using System.Text;
using System.Drawing;
using Docs.Services;

namespace Docs.Excel
{
    class XmlBorder
    {
        #region Конструкторы

        /// <summary>
        /// Reads the border attributes first, then walks the child elements with Next until EndData
        /// is true; any child name other than the five sides throws ExcelDataFormatException. A
        /// side with no child element is never assigned, so its style stays 0 and its color stays
        /// default(Color) rather than ColorPalette.KnownColor_ActiveBorder, and that default is
        /// what IsStandart and == then compare.
        /// </summary>
        public XmlBorder(XmlNode border)
        {
            // The diagonal code is derived only when the border has attributes; with none it is 0,
            // meaning no diagonal.
            if (border.Attributes.Length > 0)
                Diagonal = GetDiagonal(border.Attributes);
            else
                Diagonal = 0;

            while (!border.EndData)
            {
                XmlNode currentTag = border.Next();

                switch (currentTag.Name)
                {
                    case "left":
                        {
                            // Only the first attribute is read, and it is taken as the line style
                            // whatever its name; a side element without attributes gets style 0
                            // (none).
                            if (currentTag.Attributes.Length > 0)
                            {
                                LeftLineStyle = GetTypeLine(currentTag.Attributes[0]);
                            }
                            else
                                LeftLineStyle = 0;
                            // The side's first child is taken as its color element and passed to
                            // XmlColor.GetColor, which throws if that child has no attributes;
                            // with no child the color falls back to the palette's ActiveBorder,
                            // the value CreateTagBorder writes as black.
                            if (!currentTag.EndData)
                                LeftLineColor = XmlColor.GetColor(currentTag.Next());
                            else
                                LeftLineColor = ColorPalette.KnownColor_ActiveBorder;
                            break;
                        }
                    // right, top, bottom and diagonal repeat the same two steps as left, each into
                    // its own pair of fields.
                    case "right":
                        {
                            if (currentTag.Attributes.Length > 0)
                                RightLineStyle = GetTypeLine(currentTag.Attributes[0]);
                            else
                                RightLineStyle = 0;
                            if (!currentTag.EndData)
                                RightLineColor = XmlColor.GetColor(currentTag.Next());
                            else
                                RightLineColor = ColorPalette.KnownColor_ActiveBorder;
                            break;
                        }
                    case "top":
                        {
                            if (currentTag.Attributes.Length > 0)
                                TopLineStyle = GetTypeLine(currentTag.Attributes[0]);
                            else
                                TopLineStyle = 0;
                            if (!currentTag.EndData)
                                TopLineColor = XmlColor.GetColor(currentTag.Next());
                            else
                                TopLineColor = ColorPalette.KnownColor_ActiveBorder;
                            break;
                        }
                    case "bottom":
                        {
                            if (currentTag.Attributes.Length > 0)
                                BottomLineStyle = GetTypeLine(currentTag.Attributes[0]);
                            else
                                BottomLineStyle = 0;
                            if (!currentTag.EndData)
                                BottomLineColor = XmlColor.GetColor(currentTag.Next());
                            else
                                BottomLineColor = ColorPalette.KnownColor_ActiveBorder;
                            break;
                        }
                    case "diagonal":
                        {
                            if (currentTag.Attributes.Length > 0)
                                DiagonalLineStyle = GetTypeLine(currentTag.Attributes[0]);
                            else
                                DiagonalLineStyle = 0;
                            if (!currentTag.EndData)
                                DiagonalLineColor = XmlColor.GetColor(currentTag.Next());
                            else
                                DiagonalLineColor = ColorPalette.KnownColor_ActiveBorder;
                            break;
                        }
                    default:
                        {
                            // An unexpected child stops the whole read, so no partly filled border
                            // is ever returned.
                            throw new ExcelDataFormatException(@"Unknown child elements of border. Name of unknown child elements - " + currentTag.Name);
                        }
                }
            }
        }

        /// <summary>
        /// Copies all eleven fields from an XF as they are; the XF values are assumed to be in the
        /// codes used here already, and nothing is checked or converted.
        /// </summary>
        public XmlBorder(XF Xf)
        {
            this.LeftLineStyle = Xf.LeftLineStyle;
            this.LeftLineColor = Xf.LeftLineColor;
            this.RightLineStyle = Xf.RightLineStyle;
            this.RightLineColor = Xf.RightLineColor;
            this.TopLineStyle = Xf.TopLineStyle;
            this.TopLineColor = Xf.TopLineColor;
            this.BottomLineStyle = Xf.BottomLineStyle;
            this.BottomLineColor = Xf.BottomLineColor;
            this.Diagonal = Xf.Diagonal;
            this.DiagonalLineStyle = Xf.DiagonalLineStyle;
            this.DiagonalLineColor = Xf.DiagonalLineColor;
        }

        /// <summary>
        /// Builds the empty border: every style 0, every color ActiveBorder, no diagonal. This is
        /// exactly the state that IsStandart accepts.
        /// </summary>
        public XmlBorder()
        {
            this.LeftLineStyle = 0;
            this.LeftLineColor = ColorPalette.KnownColor_ActiveBorder;
            this.RightLineStyle = 0;
            this.RightLineColor = ColorPalette.KnownColor_ActiveBorder;
            this.TopLineStyle = 0;
            this.TopLineColor = ColorPalette.KnownColor_ActiveBorder;
            this.BottomLineStyle = 0;
            this.BottomLineColor = ColorPalette.KnownColor_ActiveBorder;
            this.Diagonal = 0;
            this.DiagonalLineStyle = 0;
            this.DiagonalLineColor = ColorPalette.KnownColor_ActiveBorder;
        }

        #endregion

        #region Методы

        /// <summary>
        /// Maps a style name from the file to its byte code, from 0 for none to 13 for
        /// slantDashDot. GetNameOfTypeLine is its exact inverse, so a code read here is written
        /// back under the same name. Matching is case-sensitive, and any other value throws
        /// ExcelDataFormatException naming the attribute.
        /// </summary>
        private byte GetTypeLine(XmlAttribute AttributeStyle)
        {
            switch (AttributeStyle.Value)
            {
                case "dashDot":
                    return 9;
                case "dashDotDot":
                    return 11;
                case "dashed":
                    return 3;
                case "dotted":
                    return 4;
                case "double":
                    return 6;
                case "hair":
                    return 7;
                case "medium":
                    return 2;
                case "mediumDashDot":
                    return 10;
                case "mediumDashDotDot":
                    return 12;
                case "mediumDashed":
                    return 8;
                case "none":
                    return 0;
                case "slantDashDot":
                    return 13;
                case "thick":
                    return 5;
                case "thin":
                    return 1;
                default:
                    throw new ExcelDataFormatException(@"Incorrect value of " + AttributeStyle.Name);
            }
        }

        /// <summary>
        /// Folds the diagonalUp and diagonalDown flags into one code: 0 none, 1 down only, 2 up
        /// only, 3 both. For example, diagonalUp="1" with diagonalDown="0" gives 2. Only the exact
        /// value "1" sets a flag, outline is accepted and ignored, and any other attribute name
        /// throws.
        /// </summary>
        private byte GetDiagonal(XmlAttribute[] borderAttributes)
        {
            bool Up = false;
            bool Down = false;
            for (int count = 0; count < borderAttributes.Length; count++)
                switch (borderAttributes[count].Name)
                {
                    case "outline":
                        {
                            break;
                        }
                    case "diagonalUp":
                        {
                            if (borderAttributes[count].Value == "1")
                                Up = true;
                            break;
                        }
                    case "diagonalDown":
                        {
                            if (borderAttributes[count].Value == "1")
                                Down = true;
                            break;
                        }
                    default:
                        {
                            throw new ExcelDataFormatException(@"Unknown attributes of border. Name of unknown attribute - "
                                + borderAttributes[count].Name);
                        }
                }
            byte valueAttribute;
            if (Up)
                if (Down)
                    valueAttribute = 3;
                else
                    valueAttribute = 2;
            else
                if (Down)
                    valueAttribute = 1;
                else
                    valueAttribute = 0;
            return valueAttribute;
        }

        /// <summary>
        /// Builds the border element as a string with no namespace; the sides are always written in
        /// the order left, right, top, bottom, diagonal. Each side becomes an empty element when
        /// its style is 0; otherwise it gets a style name from GetNameOfTypeLine and a color child
        /// with an rgb value.
        /// </summary>
        public string CreateTagBorder()
        {
            StringBuilder tagBorder = new StringBuilder();
            tagBorder.Append(@"<border");
            // Decodes the code from GetDiagonal: 1 and 3 set diagonalDown, 2 and 3 set diagonalUp,
            // so 3 writes both attributes; 0 writes neither.
            if ((this.Diagonal == 1) || (this.Diagonal == 3))
                tagBorder.Append(@" diagonalDown=""1""");
            if ((this.Diagonal == 2) || (this.Diagonal == 3))
                tagBorder.Append(@" diagonalUp=""1""");
            tagBorder.Append(@">");

            // A side with style 0 is written as an empty element even when it holds a color, so
            // that color does not reach the output.
            if (this.LeftLineStyle != 0)
            {
                tagBorder.Append(@"<left style=""" + GetNameOfTypeLine(this.LeftLineStyle) + @"""><color rgb=""");
                // A color named ActiveBorder stands for an unset color and is written as opaque
                // black. ToArgb().ToString("X") gives the hex ARGB, for example FF000000 for black
                // or FFFF0000 for pure red. The other four sides follow the same rule.
                if (this.LeftLineColor.Name == "ActiveBorder")
                    tagBorder.Append(Color.Black.ToArgb().ToString("X") + @""" />");
                else
                    tagBorder.Append(this.LeftLineColor.ToArgb().ToString("X") + @""" />");
                tagBorder.Append(@"</left>");
            }
            else
                tagBorder.Append(@"<left />");

            if (this.RightLineStyle != 0)
            {
                tagBorder.Append(@"<right style=""" + GetNameOfTypeLine(this.RightLineStyle) + @"""><color rgb=""");
                if (this.RightLineColor.Name == "ActiveBorder")
                    tagBorder.Append(Color.Black.ToArgb().ToString("X") + @""" />");
                else
                    tagBorder.Append(this.RightLineColor.ToArgb().ToString("X") + @""" />");
                tagBorder.Append(@"</right>");
            }
            else
                tagBorder.Append(@"<right />");

            if (this.TopLineStyle != 0)
            {
                tagBorder.Append(@"<top style=""" + GetNameOfTypeLine(this.TopLineStyle) + @"""><color rgb=""");
                if (this.TopLineColor.Name == "ActiveBorder")
                    tagBorder.Append(Color.Black.ToArgb().ToString("X") + @""" />");
                else
                    tagBorder.Append(this.TopLineColor.ToArgb().ToString("X") + @""" />");
                tagBorder.Append(@"</top>");
            }
            else
                tagBorder.Append(@"<top />");

            if (this.BottomLineStyle != 0)
            {
                tagBorder.Append(@"<bottom style=""" + GetNameOfTypeLine(this.BottomLineStyle) + @"""><color rgb=""");
                if (this.BottomLineColor.Name == "ActiveBorder")
                    tagBorder.Append(Color.Black.ToArgb().ToString("X") + @""" />");
                else
                    tagBorder.Append(this.BottomLineColor.ToArgb().ToString("X") + @""" />");
                tagBorder.Append(@"</bottom>");
            }
            else
                tagBorder.Append(@"<bottom />");

            if (this.DiagonalLineStyle != 0)
            {
                tagBorder.Append(@"<diagonal style=""" + GetNameOfTypeLine(this.DiagonalLineStyle) + @"""><color rgb=""");
                if (this.DiagonalLineColor.Name == "ActiveBorder")
                    tagBorder.Append(Color.Black.ToArgb().ToString("X") + @""" />");
                else
                    tagBorder.Append(this.DiagonalLineColor.ToArgb().ToString("X") + @""" />");
                tagBorder.Append(@"</diagonal>");
            }
            else
                tagBorder.Append(@"<diagonal />");
            tagBorder.Append(@"</border>");

            return tagBorder.ToString();
        }

        /// <summary>
        /// Inverse of GetTypeLine. CreateTagBorder calls it only for nonzero styles, and a code
        /// above 13 throws ExcelDataFormatException.
        /// </summary>
        private string GetNameOfTypeLine(byte TypeLine)
        {
            switch (TypeLine)
            {
                case 9:
                    return "dashDot";
                case 11:
                    return "dashDotDot";
                case 3:
                    return "dashed";
                case 4:
                    return "dotted";
                case 6:
                    return "double";
                case 7:
                    return "hair";
                case 2:
                    return "medium";
                case 10:
                    return "mediumDashDot";
                case 12:
                    return "mediumDashDotDot";
                case 8:
                    return "mediumDashed";
                case 0:
                    return "none";
                case 13:
                    return "slantDashDot";
                case 5:
                    return "thick";
                case 1:
                    return "thin";
                default:
                    throw new ExcelDataFormatException(@"Incorrect value of line type. Value = " + TypeLine + @".");
            }
        }

        #endregion

        #region Свойства

        /// <summary>
        /// True only when every field matches the parameterless constructor. Colors are compared
        /// with System.Drawing.Color equality, so a color with the same ARGB value as ActiveBorder
        /// but made another way does not count.
        /// </summary>
        public bool IsStandart
        {
            get
            {
                if (this.LeftLineStyle != 0) return false;
                if (this.LeftLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (this.RightLineStyle != 0) return false;
                if (this.RightLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (this.TopLineStyle != 0) return false;
                if (this.TopLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (this.BottomLineStyle != 0) return false;
                if (this.BottomLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                if (this.Diagonal != 0) return false;
                if (this.DiagonalLineStyle != 0) return false;
                if (this.DiagonalLineColor != ColorPalette.KnownColor_ActiveBorder) return false;
                return true;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Line style codes are those of GetTypeLine, 0 to 13; a color holds ActiveBorder when the
        /// file's side element had no color child.
        /// </summary>
        public readonly byte LeftLineStyle;
        public readonly Color LeftLineColor;

        public readonly byte RightLineStyle;
        public readonly Color RightLineColor;

        public readonly byte TopLineStyle;
        public readonly Color TopLineColor;

        public readonly byte BottomLineStyle;
        public readonly Color BottomLineColor;

        /// <summary>
        /// Diagonal holds the code from GetDiagonal (0 to 3), which says which diagonals are drawn;
        /// DiagonalLineStyle and DiagonalLineColor describe the line itself.
        /// </summary>
        public readonly byte Diagonal;
        public readonly byte DiagonalLineStyle;
        public readonly Color DiagonalLineColor;

        #endregion

        #region Методы

        /// <summary>
        /// Value equality over all eleven fields, returning false at the first difference. Every
        /// field is read from both operands, so neither may be null. Color equality also compares
        /// whether a color is known or named, so two borders with identical ARGB values can still
        /// be unequal.
        /// </summary>
        public static bool operator ==(XmlBorder lhs, XmlBorder rhs)
        {
            if (lhs.BottomLineColor != rhs.BottomLineColor)
                return false;
            if (lhs.BottomLineStyle != rhs.BottomLineStyle)
                return false;
            if (lhs.Diagonal != rhs.Diagonal)
                return false;
            if (lhs.DiagonalLineColor != rhs.DiagonalLineColor)
                return false;
            if (lhs.DiagonalLineStyle != rhs.DiagonalLineStyle)
                return false;
            if (lhs.LeftLineColor != rhs.LeftLineColor)
                return false;
            if (lhs.LeftLineStyle != rhs.LeftLineStyle)
                return false;
            if (lhs.RightLineColor != rhs.RightLineColor)
                return false;
            if (lhs.RightLineStyle != rhs.RightLineStyle)
                return false;
            if (lhs.TopLineColor != rhs.TopLineColor)
                return false;
            if (lhs.TopLineStyle != rhs.TopLineStyle)
                return false;
            return true;
        }

        /// <summary>
        /// Defined as the negation of ==, with the same non-null requirement.
        /// </summary>
        public static bool operator !=(XmlBorder lhs, XmlBorder rhs)
        {
            if (lhs == rhs)
                return false;
            return true;
        }

        /// <summary>
        /// An obj that is not an XmlBorder fails the cast, which is caught and gives false;
        /// otherwise the result is that of ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            XmlBorder another;
            try
            {
                another = (XmlBorder)obj;
            }
            catch (Exception)
            {
                return false;
            }
            return this == another;
        }

        /// <summary>
        /// Returns the reference-based hash from object, not one built from the fields that Equals
        /// compares.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
