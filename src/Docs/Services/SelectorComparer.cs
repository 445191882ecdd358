/*
 * Orders selectors by a specificity score. Each simple selector adds 1 for an element name, 10 for
 * a class and 100 for an ID, plus the score of its chained child. A selector's score is the sum
 * over its simple selectors, and Compare reports only the order of the two scores.
 */
using System.Collections.Generic;

namespace Docs.Services
{
    class SelectorComparer : IComparer<Selector>
    {
        string[] pseudoClassList = { "hover", "active", "visited", "link", "focus", "first-child", "lang" };
        string[] pseudoElementList = { "first-letter", "first-line", "after", "before", "selection" };

        #region IComparer<Selector> Members

        /// <summary>
        /// This explicit implementation is reachable only through IComparer&lt;Selector&gt;, for
        /// example by a sort. Example: one simple selector with an element name and a class scores
        /// 11, and one with only an ID scores 100, so the first compares as -1. Equal scores give
        /// 0, and a selector with no simple selectors scores 0.
        /// </summary>
        int IComparer<Selector>.Compare(Selector firstSelector, Selector secondSelector)
        {
            int firstPriorityPoint = CalculatePriorityPoint(firstSelector);
            int secondPriorityPoint = CalculatePriorityPoint(secondSelector);
            if (firstPriorityPoint > secondPriorityPoint)
            {
                return 1;
            }
            else if (firstPriorityPoint < secondPriorityPoint)
            {
                return -1;
            }
            return 0;
        }

        private int CalculatePriorityPoint(Selector selector)
        {
            int priority = 0;
            foreach (SimpleSelector ss in selector.SimpleSelectors)
            {
                priority += GetPriorityPoint(ss);
            }
            return priority;
            
        }

        private int GetPriorityPoint(SimpleSelector simpleSelector)
        {
            int priority = 0;
            priority += (simpleSelector.ElementName != null) ? 1 : 0;
            priority += (simpleSelector.Class != null) ? 10 : 0;
            priority += (simpleSelector.ID != null) ? 100 : 0;
            if (simpleSelector.Child != null)
            {
                priority += GetPriorityPoint(simpleSelector.Child);
            }
            return priority;
        }

        /// <summary>
        /// Names in pseudoElementList are checked before names in pseudoClassList, and a name in
        /// neither list scores 0.
        /// </summary>
        private int GetPseudoPoint(string pseudo)
        {
            foreach (string s in pseudoElementList)
            {
                if (s == pseudo)
                    return 1;
            }
            foreach (string s in pseudoClassList)
            {
                if (s == pseudo)
                    return 10;
            }
            return 0;
        }
        #endregion
    }
}
