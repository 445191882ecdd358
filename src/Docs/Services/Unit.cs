namespace Docs.Services
{
    /// <summary>
    /// The unit of a number term in a CSS property value, as far as the styles tell it apart:
    /// pixels and points are sizes, any other unit is read from the term's text.
    /// </summary>
    internal enum Unit
    {
        /// <summary>No unit, or one other than px and pt.</summary>
        None,
        /// <summary>Pixels.</summary>
        PX,
        /// <summary>Points.</summary>
        PT
    }
}
