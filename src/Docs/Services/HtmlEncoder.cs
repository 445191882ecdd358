using System.Text;

namespace Docs.Services
{
    /// <summary>
    /// Encodes text for HTML output.
    /// </summary>
    internal static class HtmlEncoder
    {
        /// <summary>
        /// Replaces the characters that have a meaning in markup (&amp;, &lt;, &gt; and the
        /// double quote) with their entities, so the result can stand in text and in a quoted
        /// attribute value. A null value gives an empty string.
        /// </summary>
        /// <param name="value">The text to encode</param>
        public static string EncodeValue(string value)
        {
            if (value == null)
                return string.Empty;

            StringBuilder result = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '&': result.Append("&amp;"); break;
                    case '<': result.Append("&lt;"); break;
                    case '>': result.Append("&gt;"); break;
                    case '"': result.Append("&quot;"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }
    }
}
