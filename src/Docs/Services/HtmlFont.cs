using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    /// <summary>
    /// Font of an HTML node, built from the parent's font and then changed by CSS declarations,
    /// inline styles and tags such as b or i. Size is in points; px values are taken as the same
    /// number, as HtmlStyle does.
    /// </summary>
    internal class HtmlFont
    {
        #region Fields
        /// <summary>
        /// Font family name.
        /// </summary>
        public string Name;
        /// <summary>
        /// Size in points.
        /// </summary>
        public int Size;
        public Color Color;
        public bool Bold;
        public bool Italic;
        public bool Underline;
        public bool Strikeout;
        public bool Subscript;
        public bool Superscript;

        /// <summary>
        /// Sizes of the keywords xx-small to xx-large, in points.
        /// </summary>
        static readonly string[] sizeNames = { "xx-small", "x-small", "small", "medium", "large", "x-large", "xx-large" };
        static readonly int[] sizeNamePoints = { 7, 8, 10, 12, 14, 18, 24 };
        /// <summary>
        /// Sizes of the HTML font sizes 1 to 7, in points (3 is the normal size).
        /// </summary>
        static readonly int[] htmlSizePoints = { 8, 10, 12, 14, 18, 24, 36 };
        static readonly Regex sizeRegex = new Regex(@"^([0-9]*\.?[0-9]+)\s*(pt|px|em|%)?$");
        #endregion

        #region Constructors
        /// <summary>
        /// These defaults are exactly what IsDefault tests for, so change both together.
        /// </summary>
        public HtmlFont()
        {
            Name = "Arial";
            Size = 11;
            Color = Color.Black;
            Bold = false;
            Italic = false;
            Underline = false;
            Strikeout = false;
            Subscript = false;
            Superscript = false;
        }

        /// <summary>
        /// Copies every value, so the copy and the prototype can change independently.
        /// </summary>
        /// <param name="prototip">The font whose values are copied.</param>
        public HtmlFont(HtmlFont prototip)
        {
            Name = prototip.Name;
            Size = prototip.Size;
            Color = prototip.Color;
            Bold = prototip.Bold;
            Italic = prototip.Italic;
            Underline = prototip.Underline;
            Strikeout = prototip.Strikeout;
            Subscript = prototip.Subscript;
            Superscript = prototip.Superscript;
        }
        #endregion

        #region Set methods
        /// <summary>
        /// Reads the CSS font shorthand: [style] [weight] size[/line-height] family. As in CSS,
        /// the shorthand first resets bold and italic, so "12pt Arial" gives a regular font. Words
        /// before the size set italic or bold, and a bare number from 100 to 900 in steps of 100
        /// is a weight (600 or more is bold, as for font-weight). The size is read like
        /// font-size, a term after "/" is the line height and is skipped, and the family is the
        /// first name after the size (the words of an unquoted name are joined with spaces).
        /// </summary>
        /// <param name="declaration">The font declaration.</param>
        public void SetFont(Declaration declaration)
        {
            Bold = false;
            Italic = false;
            bool sizeRead = false;
            string family = null;
            foreach (Term term in declaration.Expression.Terms)
            {
                string value = term.Value;
                if (!sizeRead)
                {
                    double weight;
                    if (term.Type == TermType.Number && term.Unit == Unit.None && IsWeight(value, out weight))
                    {
                        Bold = weight >= 600;
                    }
                    else if (term.Type == TermType.Number)
                    {
                        if (term.Unit == Unit.PT || term.Unit == Unit.PX)
                            SetSize(value + "pt");
                        else
                            SetSize(term.ToString());
                        sizeRead = true;
                    }
                    else if (Array.IndexOf(sizeNames, value.ToLower()) >= 0 || value.ToLower() == "smaller" || value.ToLower() == "larger")
                    {
                        SetSize(value);
                        sizeRead = true;
                    }
                    else
                    {
                        SetFontStyle(value);
                    }
                }
                else if (term.Seperator == '/')
                {
                    // line height
                }
                else if (family == null)
                {
                    family = value;
                }
                else if (term.Seperator == ',')
                {
                    break;
                }
                else
                {
                    family += " " + value;
                }
            }
            if (family != null)
                Name = family.Trim('"', '\'');
        }

        /// <summary>
        /// Sets the size from CSS text: a number in pt or px (both give that number of points,
        /// rounded), em or % of the current size, a bare number (1 to 7 are the HTML font sizes,
        /// any other is taken as points), the keywords xx-small to xx-large, or smaller and larger
        /// (the current size divided or multiplied by 1.2). Any other text leaves the size as it
        /// was.
        /// </summary>
        /// <param name="size">CSS font size.</param>
        public void SetSize(string size)
        {
            string text = size.Trim().ToLower();
            int index = Array.IndexOf(sizeNames, text);
            if (index >= 0)
            {
                Size = sizeNamePoints[index];
                return;
            }
            switch (text)
            {
                case "smaller": Size = (int)Math.Round(Size / 1.2); return;
                case "larger": Size = (int)Math.Round(Size * 1.2); return;
            }

            Match match = sizeRegex.Match(text);
            if (!match.Success)
                return;
            double number = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value)
            {
                case "em": Size = (int)Math.Round(Size * number); break;
                case "%": Size = (int)Math.Round(Size * number / 100); break;
                case "":
                    if (number >= 1 && number <= 7 && number == Math.Floor(number))
                        Size = htmlSizePoints[(int)number - 1];
                    else
                        Size = (int)Math.Round(number);
                    break;
                default: Size = (int)Math.Round(number); break;
            }
        }

        /// <summary>
        /// Reads a font-style or font-weight keyword: italic and oblique set italic, normal clears
        /// it (as font-style: normal does); bold and bolder set bold, lighter clears it. Other
        /// words are ignored.
        /// </summary>
        /// <param name="fontStyle">The keyword.</param>
        public void SetFontStyle(string fontStyle)
        {
            switch (fontStyle.Trim().ToLower())
            {
                case "italic":
                case "oblique": Italic = true; break;
                case "normal": Italic = false; break;
                case "bold":
                case "bolder": Bold = true; break;
                case "lighter": Bold = false; break;
            }
        }

        /// <summary>
        /// Reads a text-decoration keyword: underline and line-through each set their own flag,
        /// none clears both. Other words (such as overline) are ignored.
        /// </summary>
        /// <param name="decoration">The keyword.</param>
        public void SetDecoration(string decoration)
        {
            switch (decoration.Trim().ToLower())
            {
                case "underline": Underline = true; break;
                case "line-through": Strikeout = true; break;
                case "none":
                    Underline = false;
                    Strikeout = false;
                    break;
            }
        }

        /// <summary>
        /// True for a whole number from 100 to 900 in steps of 100.
        /// </summary>
        private static bool IsWeight(string value, out double weight)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out weight) &&
                weight >= 100 && weight <= 900 && weight % 100 == 0;
        }
        #endregion

        #region Conversion
        /// <summary>
        /// A System.Drawing font of this name and point size with bold, italic, underline and
        /// strikeout, for measuring text. Size must be above 0.
        /// </summary>
        public Font ToDrawingFont()
        {
            FontStyle style = FontStyle.Regular;
            if (Bold) style |= FontStyle.Bold;
            if (Italic) style |= FontStyle.Italic;
            if (Underline) style |= FontStyle.Underline;
            if (Strikeout) style |= FontStyle.Strikeout;
            return new Font(Name, Size, style, GraphicsUnit.Point);
        }
        #endregion

        #region bool default
        /// <summary>
        /// True only while every field still holds the value the parameterless constructor sets.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return Name == "Arial" && Size == 11 && Color == Color.Black && !Bold && !Italic &&
                    !Underline && !Strikeout && !Subscript && !Superscript;
            }
        }
        #endregion
    }
}
