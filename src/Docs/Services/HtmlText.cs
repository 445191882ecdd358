/*
 * Holds a text node's string and renders it for markup output. The HTML property returns the text
 * unescaped only when the parent node has NoEscaping set; otherwise it escapes the text through
 * HtmlEncoder. XHTML output always escapes the text.
 */
using System.ComponentModel;

namespace Docs.Services
{
    /// <summary>
    /// Represents a node that contains text.
    /// </summary>
    internal class HtmlText : HtmlNode
    {
        #region Members
        /// <summary>
        /// The text of this node
        /// </summary>
        protected string mText;
        #endregion

        #region Constructors Methods
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="text">Text of this node</param>
        public HtmlText(string text)
        {
            this.mText = text;
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Text;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Text property
        /// </summary>
        [Category("General"), Description("The text located in this text node")]
        public string Text
        {
            get { return this.mText; }
            set { this.mText = value; }
        }

        /// <summary>
        /// A node with no parent is escaped; otherwise it takes the parent's NoEscaping setting.
        /// </summary>
        internal bool NoEscaping
        {
            get
            {
                if (mParent == null)
                    return false;
                return mParent.NoEscaping;
            }
        }

        public override string HTML
        {
            get
            {
                if (NoEscaping)
                    return Text;
                return HtmlEncoder.EncodeValue(this.Text);
            }
        }

        /// <summary>
        /// Unlike HTML, this ignores NoEscaping and always encodes.
        /// </summary>
        public override string XHTML
        {
            get
            {
                return HtmlEncoder.EncodeValue(this.Text);
            }
        }
        #endregion
    }
}
