using System.Collections.Generic;

namespace Docs.Services
{
    /// <summary>
    /// A parsed stylesheet: its rules in the order they were written.
    /// </summary>
    internal class CssDocument
    {
        private List<KeyValuePair<Selector, List<Declaration>>> rules = new List<KeyValuePair<Selector, List<Declaration>>>();

        /// <summary>
        /// Creates an empty stylesheet.
        /// </summary>
        public CssDocument()
        {
        }

        /// <summary>
        /// The rules in the order they were written, one entry per selector: a rule written for a
        /// group of selectors (h1, h2 { ... }) gives one entry for each, sharing one declaration
        /// list.
        /// </summary>
        public List<KeyValuePair<Selector, List<Declaration>>> Rules
        {
            get { return rules; }
        }
    }
}
