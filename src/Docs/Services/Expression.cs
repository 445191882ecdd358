using System.Collections.Generic;
using System.Text;

namespace Docs.Services
{
    /// <summary>
    /// The value of a CSS declaration: the terms in the order they were written.
    /// </summary>
    internal class Expression
    {
        private List<Term> terms = new List<Term>();

        /// <summary>
        /// The terms of the value. A term after a comma or slash carries it as its Seperator.
        /// </summary>
        public List<Term> Terms
        {
            get { return terms; }
        }

        /// <summary>
        /// Returns the value as CSS text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < terms.Count; i++)
            {
                if (terms[i].Seperator.HasValue)
                    result.Append(terms[i].Seperator.Value);
                else if (i > 0)
                    result.Append(' ');
                result.Append(terms[i].ToString());
            }
            return result.ToString();
        }
    }
}
