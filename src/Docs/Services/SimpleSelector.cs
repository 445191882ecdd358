namespace Docs.Services
{
    /// <summary>
    /// One compound part of a CSS selector, such as div.note#main. Each part holds one of element
    /// name, class or id; the following parts of the same compound hang on Child, so div.note#main
    /// is div with child .note with child #main.
    /// </summary>
    internal class SimpleSelector
    {
        private string elementName;
        private string cssClass;
        private string id;
        private SimpleSelector child;
        private char? combinator;

        /// <summary>
        /// Creates a part that tests an element name (lower case), a class or an id; the two
        /// others are null. All three null (the universal selector *) match any element.
        /// </summary>
        public SimpleSelector(string elementName, string cssClass, string id)
        {
            this.elementName = elementName;
            this.cssClass = cssClass;
            this.id = id;
        }

        /// <summary>
        /// The element name in lower case, or null.
        /// </summary>
        public string ElementName
        {
            get { return elementName; }
        }

        /// <summary>
        /// The class name, or null.
        /// </summary>
        public string Class
        {
            get { return cssClass; }
        }

        /// <summary>
        /// The id, or null.
        /// </summary>
        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The next part of the same compound selector, or null.
        /// </summary>
        public SimpleSelector Child
        {
            get { return child; }
            set { child = value; }
        }

        /// <summary>
        /// How the element matched by this part stands to the element matched by the part before
        /// it in Selector.SimpleSelectors: ' ' descendant, '&gt;' child, '+' next sibling,
        /// '~' later sibling; null for the first part.
        /// </summary>
        public char? Combinator
        {
            get { return combinator; }
            set { combinator = value; }
        }

        /// <summary>
        /// True when the tag has the element name, class and id this part and its Child chain
        /// ask for. Element names are compared in lower case, class and id as written. The class
        /// attribute may list several classes separated by white space.
        /// </summary>
        public bool Matches(HtmlTag tag)
        {
            if (elementName != null && elementName != tag.Name.ToLower())
                return false;

            if (cssClass != null)
            {
                HtmlAttribute classAttribute = tag.Attributes["class"];
                if (classAttribute == null || classAttribute.Value == null)
                    return false;
                string[] classes = classAttribute.Value.Split(new char[] { ' ', '\t', '\r', '\n', '\f' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (System.Array.IndexOf(classes, cssClass) < 0)
                    return false;
            }

            if (id != null)
            {
                HtmlAttribute idAttribute = tag.Attributes["id"];
                if (idAttribute == null || idAttribute.Value != id)
                    return false;
            }

            return child == null || child.Matches(tag);
        }
    }
}
