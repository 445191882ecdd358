/*
 * Parses XML by hand from one char array, an element at a time, with no validation. Building a
 * node reads its opening tag right away: the name, the attributes split at spaces outside quotes,
 * and any text before the next '<'. Next then walks the children. It finds the matching close tag,
 * builds a child over that range of the same array, and moves position past the child's '>'. A
 * parent and its children share data, and EndData reports when position reaches the parent's own
 * close tag.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    internal struct XmlAttribute
    {
        public string Name;
        public string Value;

        public XmlAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    internal class XmlNode
    {
        /// <summary>
        /// The same array is passed to every child that Next creates, so all nodes index into one
        /// buffer.
        /// </summary>
        private char[] data;
        /// <summary>
        /// length is used as an end bound, not a count. For the root it is the array length; for a
        /// child it is the absolute index of the child's closing '&gt;'.
        /// </summary>
        private int start, length;
        /// <summary>
        /// Cursor into data. It sits after the opening tag and its text once the node is built,
        /// then after each child that Next returns.
        /// </summary>
        private int position;

        public string Name;
        public XmlAttribute[] Attributes;
        /// <summary>
        /// Holds the text between the opening tag and the next '&lt;'. It stays null when another
        /// tag follows at once.
        /// </summary>
        public string text;

        public XmlNode(char[] data)
            : this(data, 0, data.Length)
        {
            // A part without the <?xml?> declaration starts with its root element, so Next
            // returns that element first.
            if (Name[0] != '?') position = 0;
        }

        /// <summary>
        /// start must point at a '&lt;'. The opening tag is read before the constructor returns, so
        /// Name and Attributes are ready at once.
        /// </summary>
        public XmlNode(char[] data, int start, int length)
        {
            this.data = data;
            this.start = start;
            this.length = length;
            this.position = start;
            Attributes = new XmlAttribute[0];
            ReadTag(start, length);
        }

        /// <summary>
        /// GetTag returns the index just before '&gt;'. For &lt;a x="1"&gt; that is the closing
        /// quote, so the split runs from just after '&lt;' up to it.
        /// </summary>
        private void ReadTag(int startPos, int endPos)
        {
            int tagEnd = GetTag(startPos, endPos);
            if (data[tagEnd] == '/') tagEnd--;
            // A space before '>' or "/>" (<a x="1" />) belongs to no attribute, so the split stops
            // before it.
            int lastTagChar = tagEnd;
            while (data[lastTagChar] == ' ') lastTagChar--;
            string[] tokens = Split(startPos + 1, lastTagChar);
            Name = tokens[0];
            ReadAttrubutes(tokens);
            // For an ordinary tag, tagEnd + 2 is the first character after '>'.
            position = tagEnd + 2;
            if (data[position] != '<')
                ReadText();
        }

        /// <summary>
        /// Returns the index just before the first '&gt;' between startPos and endPos, or -1 if
        /// there is none. Callers test that character for '/' to spot self-closing tags.
        /// </summary>
        private int GetTag(int startPos, int endPos)
        {
            for (int i = startPos; i <= endPos; i++)
                if (data[i] == '>') return (i - 1);
            return (-1);
        }

        /// <summary>
        /// Splits data from startNamePos to endPos, both inclusive, at spaces outside double
        /// quotes. For a x="1 2" y the tokens are a, x="1 2" and y.
        /// </summary>
        private string[] Split(int startNamePos, int endPos)
        {
            bool outsideQuotes = true;
            List<string> tokens = new List<string>();
            for (int i = startNamePos; i <= endPos; i++)
            {
                if(data[i]=='"') outsideQuotes=!outsideQuotes;
                if ((data[i] == ' ' || i == endPos) && outsideQuotes)
                {
                    if (i == endPos)
                        tokens.Add(new string(this.data, startNamePos, i - startNamePos + 1));
                    else
                        tokens.Add(new string(this.data, startNamePos, i - startNamePos));
                    startNamePos = i + 1;
                }
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// tokens[0] is the tag name, so each remaining token becomes one attribute. A token
        /// without '=' gets an empty value.
        /// </summary>
        private void ReadAttrubutes(string[] attrStrings)
        {
            string[] nameAndValue;
            char[] separator = { '=' };
            Attributes = new XmlAttribute[attrStrings.Length - 1];
            for (int i = 0; i < Attributes.Length; i++)
            {
                // Only the first '=' ends the name; the value may hold more.
                nameAndValue = attrStrings[i + 1].Split(separator, 2);
                if (nameAndValue.Length == 1)
                    Attributes[i] = new XmlAttribute(nameAndValue[0],"");
                else
                 Attributes[i] = new XmlAttribute(nameAndValue[0], GetAttributeValue(nameAndValue[1]));
            }
        }

        /// <summary>
        /// Drops the surrounding quotes, and a trailing '/' left by a self-closing tag, then
        /// decodes entities. Both "1" and "1"/ give 1.
        /// </summary>
        private string GetAttributeValue(string attrubute)
        {
            if (attrubute[attrubute.Length - 1] == '/') attrubute = attrubute.Substring(1, attrubute.Length - 3);
            else
                attrubute = attrubute.Substring(1, attrubute.Length - 2);
            return XmlValidateString(attrubute);
        }

        /// <summary>
        /// Scans from position for the next '&lt;' before length. If none is found, text and
        /// position stay as they were.
        /// </summary>
        private void ReadText()
        {
            for (int i = position; i < length; i++)
                if (data[i] == '<')
                {
                    text = XmlValidateString(new string(data, position, i - position));
                    position = i;
                    break;
                }
        }

        /// <summary>
        /// Returns null once EndData is true. Otherwise it builds the child over position up to its
        /// matching '&gt;', and leaves position on the first non-whitespace character after the
        /// child.
        /// </summary>
        public XmlNode Next()
        {
            if (EndData == true)
                return null;
            else
            {
                XmlNode node = new XmlNode(data, position, FindCloseTag());
                // The child's length holds the absolute index of its closing '>', so adding 1
                // steps past the whole child element.
                position = node.length + 1;
                // Whitespace between elements is stepped over, so the next tag or the close tag
                // starts at position.
                while (position < length && char.IsWhiteSpace(data[position])) position++;
                return node;
            }
        }

        /// <summary>
        /// Returns the absolute index of the '&gt;' that ends the element at position. For a
        /// self-closing tag that is the tag's own '&gt;'; otherwise it is the '&gt;' of the first
        /// close tag after position with the same name. Returns -1 when no close tag matches.
        /// </summary>
        private int FindCloseTag()
        {
            int closeTag = GetTag(position, length);
            if (data[closeTag] == '/')
                return (closeTag + 1);
            // Only the name token is compared, so close tags of other elements in between are
            // passed over.
            string openName = Split(position + 1, closeTag)[0];
            string closeName;
            for (int i = position; i < length; i++)
                if (data[i] == '<' && data[i + 1] == '/')
                {
                    closeTag = GetTag(i + 1, length);
                    closeName = Split(i + 2, closeTag)[0];
                    if (openName == closeName)
                        return (closeTag + 1);
                }
            return (-1);
        }
        
        private bool EqualsName(int startName)
        {
            for (int i = startName; i < length; i++)
                if (data[i] == '>')
                {
                    if (this.Name == new string(this.data, startName, i - startName))
                        return true;
                    else
                        break;
                }        
            return false;
        }

        /// <summary>
        /// These four entities and the character references (&amp;#252; or &amp;#xFC;) are decoded.
        /// Any other entity stays in the text unchanged. &amp;amp; and the references go last, in
        /// one pass, so "&amp;amp;lt;" gives the text "&amp;lt;", not "&lt;".
        /// </summary>
        private string XmlValidateString(string inputString)
        {
            string outputString = inputString.Replace("&quot;","\"");
            outputString = outputString.Replace("&lt;", "<");
            outputString = outputString.Replace("&gt;", ">");
            // Group 2 holds a decimal reference and group 3 a hex one. &#252; gives code point
            // 252, and &#xFC; gives 0xFC, which is also 252.
            outputString = Regex.Replace(outputString, "&(amp|#([0-9]+)|#x([0-9a-fA-F]+));", m => m.Groups[1].Value == "amp" ? "&"
                : char.ConvertFromUtf32(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : Convert.ToInt32(m.Groups[3].Value, 16)));
            return outputString; 
        }

        /// <summary>
        /// Name.Length + 3 is the size of the close tag: for Name "row", &lt;/row&gt; is 6
        /// characters. EndData turns true once position comes within that distance of length.
        /// </summary>
        public bool EndData
        {
            get
            {
                if (position < (length - (Name.Length + 3)))
                    return false;
                else
                    return true;
            }
        }
    }
}
