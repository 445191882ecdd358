using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    /// <summary>
    /// An HTML document parsed into a tree of HtmlTag and HtmlText nodes. The parser accepts the
    /// markup found on real pages: element and attribute names in any case (stored in lower
    /// case), attribute values with or without quotes, void elements (br, img, meta...), elements
    /// whose end tag may be left out (p, li, td, tr...), comments, doctype, raw text in script and
    /// style, and character entities in text and attribute values. A document without html, head
    /// or body elements gets them added, so the document always has a body.
    /// </summary>
    internal class HtmlDoc
    {
        #region Members
        private HtmlNodeCollection mNodes;
        private FileInfo mSourceFile;
        private bool mWantSpaces;

        private string html;
        private int position;
        private List<HtmlTag> openTags;

        /// <summary>
        /// Elements whose content is raw text up to their end tag; script and style keep it as
        /// written, textarea and title have their entities decoded.
        /// </summary>
        private static readonly string[] RawTextElements = { "script", "style", "textarea", "title" };

        /// <summary>
        /// Elements that start a new line: white space next to them is dropped.
        /// </summary>
        private static readonly string[] BlockElements =
        {
            "address", "article", "aside", "blockquote", "body", "br", "caption", "center", "col", "colgroup",
            "dd", "dir", "div", "dl", "dt", "fieldset", "figcaption", "figure", "footer", "form", "h1", "h2",
            "h3", "h4", "h5", "h6", "head", "header", "hr", "html", "li", "link", "main", "menu", "meta", "nav",
            "noscript", "ol", "p", "pre", "script", "section", "style", "table", "tbody", "td", "tfoot", "th",
            "thead", "title", "tr", "ul"
        };

        /// <summary>
        /// Elements that bound the search for an open element to close (the HTML "scope").
        /// </summary>
        private static readonly string[] ScopeElements = { "html", "table", "td", "th", "caption", "marquee", "object", "applet", "template", "button" };

        /// <summary>
        /// Elements whose start tag closes an open p.
        /// </summary>
        private static readonly string[] ClosesParagraph =
        {
            "address", "article", "aside", "blockquote", "center", "dd", "dir", "div", "dl", "dt", "fieldset",
            "figcaption", "figure", "footer", "form", "h1", "h2", "h3", "h4", "h5", "h6", "header", "hr", "li",
            "main", "menu", "nav", "ol", "p", "pre", "section", "table", "ul"
        };

        /// <summary>
        /// Elements that may stand in head.
        /// </summary>
        private static readonly string[] HeadContent = { "base", "link", "meta", "noscript", "script", "style", "template", "title" };

        /// <summary>
        /// Elements whose head content is moved into an added head element.
        /// </summary>
        private static readonly string[] HeadElements = { "base", "link", "meta", "style", "title" };
        #endregion

        #region Constructors
        /// <summary>
        /// Parses a document.
        /// </summary>
        /// <param name="html">The HTML markup</param>
        /// <param name="wantSpaces">True keeps every text node as written. False collapses runs of
        /// white space outside pre to one space, drops white space at the start and end of a line
        /// (next to block elements) and drops text nodes left empty, so the content of head, table
        /// and tr is tags only</param>
        public HtmlDoc(string html, bool wantSpaces)
        {
            mNodes = new HtmlNodeCollection();
            mWantSpaces = wantSpaces;

            // Relative addresses of linked stylesheets and images are resolved against
            // ConvertingOptions.BasePath, the folder of the file being read.
            string basePath = Docs.Excel.ConvertingOptions.basePath;
            if (!string.IsNullOrEmpty(basePath))
                mSourceFile = new FileInfo(basePath + Path.DirectorySeparatorChar);

            Parse(html ?? string.Empty);
            AddImpliedElements();
            if (!wantSpaces)
                NormalizeSpaces(mNodes, false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The nodes at the top of the document (normally the html element).
        /// </summary>
        public HtmlNodeCollection Nodes
        {
            get { return mNodes; }
        }

        /// <summary>
        /// A file in the folder the document was read from (ConvertingOptions.BasePath), whose
        /// DirectoryName resolves relative addresses; null when no base path is set.
        /// </summary>
        public FileInfo SourceFile
        {
            get { return mSourceFile; }
        }
        #endregion

        #region Parsing
        private void Parse(string markup)
        {
            html = markup;
            position = 0;
            openTags = new List<HtmlTag>();

            while (position < html.Length)
            {
                if (html[position] == '<' && position + 1 < html.Length)
                {
                    char next = html[position + 1];
                    if (next == '!' || next == '?')
                    {
                        SkipMarkupDeclaration();
                        continue;
                    }
                    if (next == '/' && position + 2 < html.Length && char.IsLetter(html[position + 2]))
                    {
                        ReadEndTag();
                        continue;
                    }
                    if (char.IsLetter(next))
                    {
                        ReadStartTag();
                        continue;
                    }
                    if (next == '/')
                    {
                        // "</>" or "</ " : not a tag; skipped up to '>' as browsers do.
                        int end = html.IndexOf('>', position);
                        position = end < 0 ? html.Length : end + 1;
                        continue;
                    }
                }
                ReadText();
            }

            html = null;
            openTags = null;
        }

        private HtmlTag CurrentTag
        {
            get { return openTags.Count > 0 ? openTags[openTags.Count - 1] : null; }
        }

        private void AddNode(HtmlNode node)
        {
            if (CurrentTag != null)
                CurrentTag.Nodes.Add(node);
            else
                mNodes.Add(node);
        }

        /// <summary>
        /// Skips a comment, a doctype, a CDATA section or a processing instruction.
        /// </summary>
        private void SkipMarkupDeclaration()
        {
            int end;
            if (string.CompareOrdinal(html, position, "<!--", 0, 4) == 0)
            {
                end = html.IndexOf("-->", position + 4, StringComparison.Ordinal);
                position = end < 0 ? html.Length : end + 3;
                return;
            }
            if (string.CompareOrdinal(html, position, "<![CDATA[", 0, 9) == 0)
            {
                end = html.IndexOf("]]>", position + 9, StringComparison.Ordinal);
                int stop = end < 0 ? html.Length : end;
                AddText(html.Substring(position + 9, stop - position - 9));
                position = end < 0 ? html.Length : end + 3;
                return;
            }
            end = html.IndexOf('>', position);
            position = end < 0 ? html.Length : end + 1;
        }

        private void ReadText()
        {
            // Text runs to the next '<' that starts a tag, comment or declaration.
            int start = position;
            position++;
            while (position < html.Length)
            {
                if (html[position] == '<' && position + 1 < html.Length)
                {
                    char next = html[position + 1];
                    if (char.IsLetter(next) || next == '/' || next == '!' || next == '?')
                        break;
                }
                position++;
            }
            string text = WebUtility.HtmlDecode(html.Substring(start, position - start));
            // Text other than white space does not belong in head and ends it.
            if (CurrentTag != null && CurrentTag.Name == "head" && text.Trim().Length > 0)
                openTags.RemoveAt(openTags.Count - 1);
            AddText(text);
        }

        private void AddText(string text)
        {
            if (text.Length == 0)
                return;
            // Text next to text (after a skipped comment) is joined into one node.
            HtmlNodeCollection nodes = CurrentTag != null ? CurrentTag.Nodes : mNodes;
            if (nodes.Count > 0 && nodes[nodes.Count - 1] is HtmlText)
            {
                HtmlText last = (HtmlText)nodes[nodes.Count - 1];
                last.Text += text;
                return;
            }
            AddNode(new HtmlText(text));
        }

        private string ReadName()
        {
            int start = position;
            while (position < html.Length && !char.IsWhiteSpace(html[position]) && html[position] != '>' && html[position] != '/')
                position++;
            return html.Substring(start, position - start).ToLower();
        }

        private void ReadStartTag()
        {
            position++;
            HtmlTag tag = new HtmlTag(ReadName());
            bool selfClosing = ReadAttributes(tag);

            CloseImpliedBy(tag.Name);
            if (tag.Name == "html" && FindOpen("html", null) >= 0)
                return;
            AddNode(tag);

            if (selfClosing || Array.IndexOf(HtmlTag.VoidElements, tag.Name) >= 0)
                return;

            if (Array.IndexOf(RawTextElements, tag.Name) >= 0)
            {
                ReadRawText(tag);
                return;
            }

            openTags.Add(tag);

            // A newline straight after <pre> is not part of its content.
            if (tag.Name == "pre")
            {
                if (position < html.Length && html[position] == '\r')
                    position++;
                if (position < html.Length && html[position] == '\n')
                    position++;
            }
        }

        /// <summary>
        /// Reads the attributes up to the end of the start tag. Names are stored in lower case and
        /// a name repeated in the same tag is ignored; an attribute without a value gets an empty
        /// one. Returns true for a tag closed with "/&gt;".
        /// </summary>
        private bool ReadAttributes(HtmlTag tag)
        {
            while (position < html.Length)
            {
                char c = html[position];
                if (char.IsWhiteSpace(c))
                {
                    position++;
                    continue;
                }
                if (c == '>')
                {
                    position++;
                    return false;
                }
                if (c == '/')
                {
                    position++;
                    if (position < html.Length && html[position] == '>')
                    {
                        position++;
                        return true;
                    }
                    continue;
                }

                int start = position;
                position++;
                while (position < html.Length && !char.IsWhiteSpace(html[position]) && html[position] != '>' && html[position] != '=' &&
                       !(html[position] == '/' && position + 1 < html.Length && html[position + 1] == '>'))
                    position++;
                string name = html.Substring(start, position - start).ToLower();

                while (position < html.Length && char.IsWhiteSpace(html[position]))
                    position++;

                string value = string.Empty;
                if (position < html.Length && html[position] == '=')
                {
                    position++;
                    while (position < html.Length && char.IsWhiteSpace(html[position]))
                        position++;
                    if (position < html.Length && (html[position] == '"' || html[position] == '\''))
                    {
                        char quote = html[position];
                        int end = html.IndexOf(quote, position + 1);
                        if (end < 0)
                            end = html.Length;
                        value = html.Substring(position + 1, end - position - 1);
                        position = Math.Min(end + 1, html.Length);
                    }
                    else
                    {
                        start = position;
                        while (position < html.Length && !char.IsWhiteSpace(html[position]) && html[position] != '>')
                            position++;
                        value = html.Substring(start, position - start);
                    }
                    value = WebUtility.HtmlDecode(value);
                }

                if (tag.Attributes.IndexOf(name) < 0)
                    tag.Attributes.Add(name, value);
            }
            return false;
        }

        private void ReadEndTag()
        {
            position += 2;
            string name = ReadName();
            int end = html.IndexOf('>', position);
            position = end < 0 ? html.Length : end + 1;

            // The end tags of html and body are ignored, so anything after them still lands in
            // body.
            if (name == "html" || name == "body")
                return;

            int index;
            switch (name)
            {
                case "td":
                case "th":
                case "tr":
                case "tbody":
                case "thead":
                case "tfoot":
                case "caption":
                    index = FindOpen(name, new string[] { "table", "html" });
                    break;
                case "table":
                    index = FindOpen(name, new string[] { "html" });
                    break;
                case "li":
                    index = FindOpen(name, new string[] { "ul", "ol", "html", "table", "td", "th" });
                    break;
                default:
                    index = FindOpen(name, ScopeElements);
                    break;
            }
            if (index >= 0)
                openTags.RemoveRange(index, openTags.Count - index);
        }

        /// <summary>
        /// Index in openTags of the innermost open element with this name, searching outwards
        /// and stopping at any of the boundary elements; -1 if there is none.
        /// </summary>
        private int FindOpen(string name, string[] boundaries)
        {
            for (int i = openTags.Count - 1; i >= 0; i--)
            {
                if (openTags[i].Name == name)
                    return i;
                if (boundaries != null && Array.IndexOf(boundaries, openTags[i].Name) >= 0)
                    return -1;
            }
            return -1;
        }

        private void CloseOpen(string name, string[] boundaries)
        {
            int index = FindOpen(name, boundaries);
            if (index >= 0)
                openTags.RemoveRange(index, openTags.Count - index);
        }

        /// <summary>
        /// Closes the open elements whose end tag may be left out before the given start tag.
        /// </summary>
        private void CloseImpliedBy(string name)
        {
            // Content that does not belong in head ends it.
            if (CurrentTag != null && CurrentTag.Name == "head" && Array.IndexOf(HeadContent, name) < 0)
                openTags.RemoveAt(openTags.Count - 1);

            if (Array.IndexOf(ClosesParagraph, name) >= 0)
                CloseOpen("p", ScopeElements);

            switch (name)
            {
                case "body":
                    CloseOpen("head", null);
                    break;
                case "li":
                    CloseOpen("li", new string[] { "ul", "ol", "html", "table", "td", "th" });
                    break;
                case "dt":
                case "dd":
                    CloseOpen("dt", new string[] { "dl", "html", "table", "td", "th" });
                    CloseOpen("dd", new string[] { "dl", "html", "table", "td", "th" });
                    break;
                case "td":
                case "th":
                    CloseOpen("td", new string[] { "tr", "table", "html" });
                    CloseOpen("th", new string[] { "tr", "table", "html" });
                    break;
                case "tr":
                    CloseOpen("tr", new string[] { "table", "tbody", "thead", "tfoot", "html" });
                    break;
                case "tbody":
                case "thead":
                case "tfoot":
                    CloseOpen("tbody", new string[] { "table", "html" });
                    CloseOpen("thead", new string[] { "table", "html" });
                    CloseOpen("tfoot", new string[] { "table", "html" });
                    CloseOpen("tr", new string[] { "table", "html" });
                    break;
                case "option":
                    if (CurrentTag != null && CurrentTag.Name == "option")
                        openTags.RemoveAt(openTags.Count - 1);
                    break;
            }
        }

        /// <summary>
        /// Reads the content of script, style, textarea or title up to its end tag.
        /// </summary>
        private void ReadRawText(HtmlTag tag)
        {
            Match end = new Regex("</" + tag.Name + @"[\s/>]", RegexOptions.IgnoreCase).Match(html, position);
            int stop = end.Success ? end.Index : html.Length;
            string text = html.Substring(position, stop - position);
            if (!tag.NoEscaping)
                text = WebUtility.HtmlDecode(text);
            if (text.Length > 0)
                tag.Nodes.Add(new HtmlText(text));

            if (end.Success)
            {
                int close = html.IndexOf('>', stop);
                position = close < 0 ? html.Length : close + 1;
            }
            else
            {
                position = html.Length;
            }
        }
        #endregion

        #region Document structure
        /// <summary>
        /// Makes sure the document is html with a head and a body. Without a body, every node of
        /// html except head moves into a new body; without a head, the head elements found
        /// directly in html (style, link, meta, title, base) move into a new head.
        /// </summary>
        private void AddImpliedElements()
        {
            HtmlTag htmlTag = null;
            foreach (HtmlNode node in mNodes)
            {
                if (node is HtmlTag && ((HtmlTag)node).Name == "html")
                {
                    htmlTag = (HtmlTag)node;
                    break;
                }
            }

            if (htmlTag == null)
            {
                htmlTag = new HtmlTag("html");
                MoveNodes(mNodes, htmlTag.Nodes, null);
                mNodes.Add(htmlTag);
            }
            else
            {
                // Nodes written outside the html element move inside it.
                List<HtmlNode> outside = new List<HtmlNode>();
                foreach (HtmlNode node in mNodes)
                    if (node != htmlTag)
                        outside.Add(node);
                foreach (HtmlNode node in outside)
                {
                    mNodes.Remove(node);
                    htmlTag.Nodes.Add(node);
                }
            }

            if (htmlTag.Nodes.FindByName("body").Count == 0)
            {
                HtmlTag body = new HtmlTag("body");
                MoveNodes(htmlTag.Nodes, body.Nodes, "head");
                htmlTag.Nodes.Add(body);
            }

            if (htmlTag.Nodes.FindByName("head").Count == 0)
            {
                HtmlTag head = new HtmlTag("head");
                HtmlTag body = (HtmlTag)htmlTag.Nodes.FindByName("body")[0];
                List<HtmlNode> headNodes = new List<HtmlNode>();
                foreach (HtmlNode node in htmlTag.Nodes)
                    if (node is HtmlTag && Array.IndexOf(HeadElements, ((HtmlTag)node).Name) >= 0)
                        headNodes.Add(node);
                foreach (HtmlNode node in body.Nodes)
                    if (node is HtmlTag && Array.IndexOf(HeadElements, ((HtmlTag)node).Name) >= 0)
                        headNodes.Add(node);
                foreach (HtmlNode node in headNodes)
                {
                    node.Parent.Nodes.Remove(node);
                    head.Nodes.Add(node);
                }
                htmlTag.Nodes.Insert(0, head);
            }
        }

        /// <summary>
        /// Moves every node, except tags with the kept name, from one collection to another.
        /// </summary>
        private static void MoveNodes(HtmlNodeCollection from, HtmlNodeCollection to, string keep)
        {
            List<HtmlNode> moving = new List<HtmlNode>();
            foreach (HtmlNode node in from)
                if (keep == null || !(node is HtmlTag && ((HtmlTag)node).Name == keep))
                    moving.Add(node);
            foreach (HtmlNode node in moving)
            {
                from.Remove(node);
                to.Add(node);
            }
        }

        /// <summary>
        /// Collapses white space as a browser shows it (see the constructor) and removes the text
        /// nodes left empty.
        /// </summary>
        private void NormalizeSpaces(HtmlNodeCollection nodes, bool preformatted)
        {
            HtmlText lastText = null;
            bool atLineStart = true;
            NormalizeSpaces(nodes, preformatted, ref lastText, ref atLineStart);
            if (lastText != null)
                lastText.Text = lastText.Text.TrimEnd(' ');
            RemoveEmptyText(nodes);
        }

        private void NormalizeSpaces(HtmlNodeCollection nodes, bool preformatted, ref HtmlText lastText, ref bool atLineStart)
        {
            foreach (HtmlNode node in nodes)
            {
                HtmlText text = node as HtmlText;
                if (text != null)
                {
                    if (preformatted)
                    {
                        atLineStart = false;
                        lastText = null;
                        continue;
                    }
                    string value = Regex.Replace(text.Text, @"[ \t\r\n\f]+", " ");
                    if (atLineStart)
                        value = value.TrimStart(' ');
                    text.Text = value;
                    if (value.Length > 0)
                    {
                        atLineStart = value[value.Length - 1] == ' ';
                        lastText = text;
                    }
                    continue;
                }

                HtmlTag tag = (HtmlTag)node;
                if (tag.NoEscaping || tag.Name == "textarea")
                    continue;

                if (Array.IndexOf(BlockElements, tag.Name) >= 0)
                {
                    // A block ends the line before it, and its own content starts and ends lines.
                    if (lastText != null)
                        lastText.Text = lastText.Text.TrimEnd(' ');
                    NormalizeSpaces(tag.Nodes, preformatted || tag.Name == "pre");
                    lastText = null;
                    atLineStart = true;
                }
                else if (tag.Nodes.Count == 0)
                {
                    // An empty inline element (img, input) stands for content.
                    lastText = null;
                    atLineStart = false;
                }
                else
                {
                    NormalizeSpaces(tag.Nodes, preformatted, ref lastText, ref atLineStart);
                }
            }
        }

        private static void RemoveEmptyText(HtmlNodeCollection nodes)
        {
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                HtmlNode node = nodes[i];
                if (node is HtmlText && ((HtmlText)node).Text.Length == 0)
                    nodes.RemoveAt(i);
                else if (node is HtmlTag && !((HtmlTag)node).NoEscaping)
                    RemoveEmptyText(((HtmlTag)node).Nodes);
            }
        }
        #endregion
    }
}
