using System.Collections.Generic;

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
    }
}
