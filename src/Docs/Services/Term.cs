using System.Drawing;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    /// <summary>
    /// One part of a CSS property value: a number with its unit, a keyword or string, a
    /// hexadecimal colour, a url or a function.
    /// </summary>
    internal class Term
    {
        private TermType type;
        private string value;
        private Unit unit;
        private string unitText;
        private char? seperator;

        /// <summary>
        /// Creates a term.
        /// </summary>
        /// <param name="type">The kind of the term</param>
        /// <param name="value">For a number the number alone, with its sign (12, -1.5); for a
        /// string the text without quotes; for a hexadecimal colour the text with its # (#ff0000);
        /// for a url the address; for a function its whole text (rgb(255,0,0))</param>
        /// <param name="unitText">The unit written after a number (px, em, %), or empty</param>
        /// <param name="seperator">The comma or slash written before this term, or null</param>
        public Term(TermType type, string value, string unitText, char? seperator)
        {
            this.type = type;
            this.value = value;
            this.unitText = unitText ?? string.Empty;
            this.seperator = seperator;
            this.unit = ParseUnit(this.unitText);
        }

        private static Unit ParseUnit(string text)
        {
            switch (text.ToLower())
            {
                case "%": return Unit.Percent;
                case "em": return Unit.EM;
                case "ex": return Unit.EX;
                case "rem": return Unit.REM;
                case "px": return Unit.PX;
                case "pt": return Unit.PT;
                case "pc": return Unit.PC;
                case "in": return Unit.IN;
                case "cm": return Unit.CM;
                case "mm": return Unit.MM;
                default: return Unit.None;
            }
        }

        /// <summary>
        /// The kind of the term.
        /// </summary>
        public TermType Type
        {
            get { return type; }
        }

        /// <summary>
        /// The unit of a number term; None for other terms and for units not listed in Unit.
        /// </summary>
        public Unit Unit
        {
            get { return unit; }
        }

        /// <summary>
        /// The value of the term without its unit, quotes or separator.
        /// </summary>
        public string Value
        {
            get { return value; }
        }

        /// <summary>
        /// The comma or slash written before this term, for example the slash before 1.5 in
        /// "12px/1.5 Arial"; null when only white space separates it from the term before.
        /// </summary>
        public char? Seperator
        {
            get { return seperator; }
        }

        /// <summary>
        /// True for a hexadecimal colour of 3, 4, 6 or 8 digits, for the functions rgb, rgba, hsl
        /// and hsla, and for a keyword that names a known colour (red, transparent).
        /// </summary>
        public bool IsColor
        {
            get
            {
                switch (type)
                {
                    case TermType.Hex:
                        return Regex.IsMatch(value, "^#([0-9a-fA-F]{3,4}|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})$");
                    case TermType.Function:
                        return Regex.IsMatch(value, @"^(rgb|rgba|hsl|hsla)\(", RegexOptions.IgnoreCase);
                    case TermType.String:
                        return Color.FromName(value).IsKnownColor;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the term as CSS text: 12px, 50%, bold, "Times New Roman", #ff0000,
        /// url(a.png), rgb(255,0,0). The separator is not included.
        /// </summary>
        public override string ToString()
        {
            switch (type)
            {
                case TermType.Number:
                    return value + unitText;
                case TermType.Url:
                    return "url(" + value + ")";
                case TermType.String:
                    // A string that is not a plain keyword is written back with quotes.
                    if (Regex.IsMatch(value, @"^-?[A-Za-z_][A-Za-z0-9_-]*$"))
                        return value;
                    return "\"" + value.Replace("\"", "\\\"") + "\"";
                default:
                    return value;
            }
        }
    }
}
