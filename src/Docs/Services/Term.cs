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
                case "px": return Unit.PX;
                case "pt": return Unit.PT;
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
        /// The unit of a number term when it is px or pt; None otherwise.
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
        /// True for the colour forms ColorConverter reads: a colour name (red), #rgb, #rrggbb
        /// and rgb().
        /// </summary>
        public bool IsColor
        {
            get
            {
                bool isColor;
                ColorConverter.GetColor(ToString(), out isColor);
                return isColor;
            }
        }

        /// <summary>
        /// Returns the term as CSS text: 12px, 50%, bold, #ff0000, url(a.png), rgb(255,0,0);
        /// a quoted string without its quotes. The separator is not included.
        /// </summary>
        public override string ToString()
        {
            switch (type)
            {
                case TermType.Number:
                    return value + unitText;
                case TermType.Url:
                    return "url(" + value + ")";
                default:
                    return value;
            }
        }
    }
}
