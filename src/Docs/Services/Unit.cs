namespace Docs.Services
{
    /// <summary>
    /// The unit of a number term in a CSS property value.
    /// </summary>
    internal enum Unit
    {
        /// <summary>No unit, or one not listed here.</summary>
        None,
        /// <summary>%</summary>
        Percent,
        /// <summary>Font size of the element.</summary>
        EM,
        /// <summary>Height of the letter x.</summary>
        EX,
        /// <summary>Font size of the root element.</summary>
        REM,
        /// <summary>Pixels.</summary>
        PX,
        /// <summary>Points.</summary>
        PT,
        /// <summary>Picas.</summary>
        PC,
        /// <summary>Inches.</summary>
        IN,
        /// <summary>Centimetres.</summary>
        CM,
        /// <summary>Millimetres.</summary>
        MM
    }
}
