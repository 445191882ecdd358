namespace Docs.Services
{
    /// <summary>
    /// The kind of a term in a CSS property value.
    /// </summary>
    internal enum TermType
    {
        /// <summary>A number, with or without a unit: 12, 1.5em, 50%.</summary>
        Number,
        /// <summary>A keyword or a quoted string: bold, "Times New Roman".</summary>
        String,
        /// <summary>A hexadecimal colour: #f00, #ff0000.</summary>
        Hex,
        /// <summary>A url(...) reference.</summary>
        Url,
        /// <summary>A function call such as rgb(255, 0, 0).</summary>
        Function
    }
}
