using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Docs.Services
{
    /// <summary>
    /// Represents an HTML element: its name, attributes and content.
    /// </summary>
    internal class HtmlTag : HtmlNode
    {
        #region Members
        /// <summary>
        /// The name of this element.
        /// </summary>
        protected string mName;

        /// <summary>
        /// The attributes of this element.
        /// </summary>
        protected HtmlAttributeCollection mAttributes;

        /// <summary>
        /// The nodes inside this element.
        /// </summary>
        protected HtmlNodeCollection mNodes;

        /// <summary>
        /// Elements that never have content or an end tag.
        /// </summary>
        internal static readonly string[] VoidElements =
            { "area", "base", "br", "col", "embed", "hr", "img", "input", "keygen", "link", "meta", "param", "source", "track", "wbr" };
        #endregion

        #region Constructors Methods
        /// <summary>
        /// Creates an empty element.
        /// </summary>
        /// <param name="name">The name of the element, in lower case for HTML element names</param>
        public HtmlTag(string name)
        {
            mName = name;
            mAttributes = new HtmlAttributeCollection();
            mNodes = new HtmlNodeCollection(this);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Resolves the style of this element and of everything inside it. The stylesheet rules
        /// whose selectors match the element are applied from the least to the most specific
        /// (SelectorComparer; rules of equal specificity keep the order they were written in),
        /// then HtmlStyle applies the element's own name and attributes, among them the inline
        /// style attribute. The result starts as a copy of the given (parent) style.
        /// </summary>
        /// <param name="style">The style this element inherits</param>
        /// <param name="cssDocument">The stylesheet of the document</param>
        public void SetStyle(HtmlStyle style, CssDocument cssDocument)
        {
            List<KeyValuePair<Selector, List<Declaration>>> matched = new List<KeyValuePair<Selector, List<Declaration>>>();
            foreach (KeyValuePair<Selector, List<Declaration>> rule in cssDocument.Rules)
            {
                if (rule.Key.Matches(this))
                    matched.Add(rule);
            }

            // OrderBy is a stable sort, unlike List.Sort.
            List<Declaration> declarations = new List<Declaration>();
            foreach (KeyValuePair<Selector, List<Declaration>> rule in matched.OrderBy(r => r.Key, new SelectorComparer()))
                declarations.AddRange(rule.Value);

            this.style = new HtmlStyle(this, style, declarations);

            foreach (HtmlNode node in mNodes)
            {
                HtmlTag tag = node as HtmlTag;
                if (tag != null)
                    tag.SetStyle(this.style, cssDocument);
                else
                    node.style = new HtmlStyle(node, this.style);
            }
        }

        /// <summary>
        /// Returns the element's start tag.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder("<" + mName);
            foreach (HtmlAttribute attribute in mAttributes)
                result.Append(" " + attribute.ToString());
            result.Append(">");
            return result.ToString();
        }

        private bool IsVoid
        {
            get { return System.Array.IndexOf(VoidElements, mName.ToLower()) >= 0; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The name of this element.
        /// </summary>
        [Category("General"), Description("The name of the tag")]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// The attributes of this element.
        /// </summary>
        [Category("General"), Description("The set of attributes of this tag")]
        public HtmlAttributeCollection Attributes
        {
            get { return mAttributes; }
        }

        /// <summary>
        /// The nodes inside this element.
        /// </summary>
        [Category("General"), Description("The set of child nodes")]
        public HtmlNodeCollection Nodes
        {
            get { return mNodes; }
        }

        /// <summary>
        /// True for script and style, whose content is raw text that is written without encoding.
        /// </summary>
        [Category("General"), Description("Whether the content of this tag is written without encoding")]
        public bool NoEscaping
        {
            get
            {
                string name = mName.ToLower();
                return name == "script" || name == "style";
            }
        }

        /// <summary>
        /// The text of all the text nodes inside this element, joined in document order.
        /// </summary>
        [Category("General"), Description("The text inside this tag")]
        public string Text
        {
            get
            {
                StringBuilder result = new StringBuilder();
                foreach (HtmlNode node in mNodes)
                {
                    if (node is HtmlText)
                        result.Append(((HtmlText)node).Text);
                    else
                        result.Append(((HtmlTag)node).Text);
                }
                return result.ToString();
            }
        }

        [Category("Output"), Description("The HTML to represent this tag and its content")]
        public override string HTML
        {
            get
            {
                StringBuilder result = new StringBuilder("<" + mName);
                foreach (HtmlAttribute attribute in mAttributes)
                    result.Append(" " + attribute.HTML);
                result.Append(">");
                if (IsVoid)
                    return result.ToString();
                foreach (HtmlNode node in mNodes)
                    result.Append(node.HTML);
                result.Append("</" + mName + ">");
                return result.ToString();
            }
        }

        /// <summary>
        /// The element name is written in lower case, and an element without content as an empty
        /// element tag.
        /// </summary>
        [Category("Output"), Description("The XHTML to represent this tag and its content")]
        public override string XHTML
        {
            get
            {
                string name = mName.ToLower();
                StringBuilder result = new StringBuilder("<" + name);
                foreach (HtmlAttribute attribute in mAttributes)
                    result.Append(" " + attribute.XHTML);
                if (mNodes.Count == 0)
                    return result.Append(" />").ToString();
                result.Append(">");
                foreach (HtmlNode node in mNodes)
                    result.Append(node.XHTML);
                result.Append("</" + name + ">");
                return result.ToString();
            }
        }
        #endregion
    }
}
