using System.Collections.Generic;

namespace Docs.Services
{
    /// <summary>
    /// One CSS selector (one item of a comma separated selector group): compound parts joined by
    /// combinators, for example "table.data td &gt; b".
    /// </summary>
    internal class Selector
    {
        private List<SimpleSelector> simpleSelectors = new List<SimpleSelector>();

        /// <summary>
        /// The compound parts from left to right. Each part after the first carries the
        /// combinator that joins it to the part before.
        /// </summary>
        public List<SimpleSelector> SimpleSelectors
        {
            get { return simpleSelectors; }
        }

        /// <summary>
        /// True when the tag matches the last part and its ancestors or earlier siblings match
        /// the parts before it, as the combinators ask.
        /// </summary>
        public bool Matches(HtmlTag tag)
        {
            if (simpleSelectors.Count == 0)
                return false;
            return Matches(simpleSelectors.Count - 1, tag);
        }

        private bool Matches(int index, HtmlTag tag)
        {
            SimpleSelector part = simpleSelectors[index];
            if (!part.Matches(tag))
                return false;
            if (index == 0)
                return true;

            switch (part.Combinator)
            {
                case '>':
                    return tag.Parent != null && Matches(index - 1, tag.Parent);
                case '+':
                    {
                        HtmlTag sibling = PreviousSibling(tag);
                        return sibling != null && Matches(index - 1, sibling);
                    }
                case '~':
                    for (HtmlTag sibling = PreviousSibling(tag); sibling != null; sibling = PreviousSibling(sibling))
                        if (Matches(index - 1, sibling))
                            return true;
                    return false;
                default:
                    for (HtmlTag ancestor = tag.Parent; ancestor != null; ancestor = ancestor.Parent)
                        if (Matches(index - 1, ancestor))
                            return true;
                    return false;
            }
        }

        /// <summary>
        /// The nearest tag before this one among its parent's nodes, skipping text; null if none.
        /// </summary>
        private static HtmlTag PreviousSibling(HtmlTag tag)
        {
            if (tag.Parent == null)
                return null;
            HtmlNodeCollection nodes = tag.Parent.Nodes;
            for (int i = tag.Index - 1; i >= 0; i--)
            {
                HtmlTag sibling = nodes[i] as HtmlTag;
                if (sibling != null)
                    return sibling;
            }
            return null;
        }
    }
}
