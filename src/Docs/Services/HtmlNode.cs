namespace Docs.Services
{
    /// <summary>
    /// The base class for every node of an HTML document: tags and text.
    /// </summary>
    internal abstract class HtmlNode
    {
        #region Members
        /// <summary>
        /// The tag that holds this node; null for a node at the top of the document.
        /// Set by the HtmlNodeCollection the node is added to.
        /// </summary>
        protected internal HtmlTag mParent;

        /// <summary>
        /// The resolved formatting of this node, set by HtmlTag.SetStyle.
        /// </summary>
        public HtmlStyle style;
        #endregion

        #region Properties
        /// <summary>
        /// The tag that holds this node, or null.
        /// </summary>
        public HtmlTag Parent
        {
            get { return mParent; }
        }

        /// <summary>
        /// The zero-based position of this node among the nodes of its parent, or -1 for a node
        /// without a parent.
        /// </summary>
        public int Index
        {
            get
            {
                if (mParent == null)
                    return -1;
                return mParent.Nodes.IndexOf(this);
            }
        }

        /// <summary>
        /// The HTML that represents this node and its content.
        /// </summary>
        public abstract string HTML { get; }

        /// <summary>
        /// The XHTML that represents this node and its content.
        /// </summary>
        public abstract string XHTML { get; }
        #endregion
    }
}
