using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    /// <summary>
    /// Reads CSS text (the content of a style element or of a linked stylesheet) into a
    /// CssDocument. At-rules (@media, @import, @font-face...) are skipped, and so are selectors
    /// with pseudo-classes, pseudo-elements or attribute tests, which have no meaning for a
    /// document read once. Declarations marked !important are kept as ordinary ones.
    /// </summary>
    internal class CssParser
    {
        private string text;
        private int position;

        /// <summary>
        /// Creates a parser.
        /// </summary>
        public CssParser()
        {
        }

        /// <summary>
        /// Parses a stylesheet.
        /// </summary>
        /// <param name="css">The CSS text</param>
        /// <returns>The rules of the stylesheet</returns>
        public CssDocument ParseText(string css)
        {
            CssDocument document = new CssDocument();

            // Comments go first; the markers of an HTML comment wrapped around the content of a
            // style element are dropped too.
            text = Regex.Replace(css ?? string.Empty, @"/\*.*?(\*/|$)", " ", RegexOptions.Singleline);
            text = text.Replace("<!--", " ").Replace("-->", " ");
            position = 0;

            while (true)
            {
                SkipWhiteSpace();
                if (position >= text.Length)
                    break;

                char c = text[position];
                if (c == '@')
                {
                    SkipAtRule();
                    continue;
                }
                if (c == '}' || c == ';')
                {
                    position++;
                    continue;
                }

                string selectorText = ReadUntil('{');
                if (position >= text.Length)
                    break;
                position++;
                string block = ReadBlock();

                List<Declaration> declarations = ParseDeclarations(block);
                foreach (string item in SplitOutside(selectorText, ','))
                {
                    Selector selector = ParseSelector(item);
                    if (selector != null)
                        document.Rules.Add(new KeyValuePair<Selector, List<Declaration>>(selector, declarations));
                }
            }

            return document;
        }

        #region Stylesheet structure
        private void SkipWhiteSpace()
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
        }

        /// <summary>
        /// Skips an at-rule: up to its semicolon, or its whole block with nested blocks.
        /// </summary>
        private void SkipAtRule()
        {
            while (position < text.Length)
            {
                char c = text[position];
                if (c == ';')
                {
                    position++;
                    return;
                }
                if (c == '{')
                {
                    position++;
                    ReadBlock();
                    return;
                }
                if (c == '"' || c == '\'')
                    SkipString(c);
                else
                    position++;
            }
        }

        /// <summary>
        /// Reads up to (not past) the given character outside strings, or to the end.
        /// </summary>
        private string ReadUntil(char stop)
        {
            int start = position;
            while (position < text.Length && text[position] != stop)
            {
                char c = text[position];
                if (c == '"' || c == '\'')
                    SkipString(c);
                else
                    position++;
            }
            return text.Substring(start, position - start);
        }

        /// <summary>
        /// Reads the content of a block whose opening brace has been read, and moves past its
        /// closing brace. Nested blocks stay in the content.
        /// </summary>
        private string ReadBlock()
        {
            int start = position;
            int depth = 1;
            while (position < text.Length)
            {
                char c = text[position];
                if (c == '"' || c == '\'')
                {
                    SkipString(c);
                    continue;
                }
                if (c == '{')
                    depth++;
                else if (c == '}' && --depth == 0)
                {
                    string block = text.Substring(start, position - start);
                    position++;
                    return block;
                }
                position++;
            }
            return text.Substring(start);
        }

        private void SkipString(char quote)
        {
            position++;
            while (position < text.Length && text[position] != quote)
            {
                if (text[position] == '\\')
                    position++;
                position++;
            }
            position++;
        }

        /// <summary>
        /// Splits on a character that stands outside quotes, parentheses and brackets.
        /// </summary>
        private static List<string> SplitOutside(string value, char separator)
        {
            List<string> items = new List<string>();
            int depth = 0;
            char quote = '\0';
            int start = 0;
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (quote != '\0')
                {
                    if (c == '\\')
                        i++;
                    else if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                    quote = c;
                else if (c == '(' || c == '[')
                    depth++;
                else if ((c == ')' || c == ']') && depth > 0)
                    depth--;
                else if (c == separator && depth == 0)
                {
                    items.Add(value.Substring(start, i - start));
                    start = i + 1;
                }
            }
            items.Add(value.Substring(start));
            return items;
        }
        #endregion

        #region Selectors
        /// <summary>
        /// Parses one selector of a group; null when it is empty or uses a test that is not
        /// supported (pseudo-classes, pseudo-elements, attribute tests).
        /// </summary>
        private static Selector ParseSelector(string value)
        {
            Selector selector = new Selector();
            char? combinator = null;
            int i = 0;
            value = value.Trim();

            while (i < value.Length)
            {
                char c = value[i];
                if (char.IsWhiteSpace(c))
                {
                    if (combinator == null)
                        combinator = ' ';
                    i++;
                    continue;
                }
                if (c == '>' || c == '+' || c == '~')
                {
                    combinator = c;
                    i++;
                    continue;
                }

                // One compound selector: an optional element name or *, then classes and ids.
                List<SimpleSelector> parts = new List<SimpleSelector>();
                bool universal = false;
                while (i < value.Length && !char.IsWhiteSpace(value[i]) && value[i] != '>' && value[i] != '+' && value[i] != '~')
                {
                    c = value[i];
                    if (c == '*')
                    {
                        universal = true;
                        i++;
                    }
                    else if (c == '.' || c == '#')
                    {
                        i++;
                        string name = ReadIdentifier(value, ref i);
                        if (name.Length == 0)
                            return null;
                        parts.Add(c == '.' ? new SimpleSelector(null, name, null) : new SimpleSelector(null, null, name));
                    }
                    else if (IsIdentifierStart(c) && parts.Count == 0 && !universal)
                    {
                        parts.Add(new SimpleSelector(ReadIdentifier(value, ref i).ToLower(), null, null));
                    }
                    else
                    {
                        // ':' '[' or anything else this parser does not match.
                        return null;
                    }
                }

                if (parts.Count == 0)
                    parts.Add(new SimpleSelector(null, null, null));
                for (int p = 1; p < parts.Count; p++)
                    parts[p - 1].Child = parts[p];

                if (selector.SimpleSelectors.Count > 0)
                {
                    parts[0].Combinator = combinator ?? ' ';
                }
                else if (combinator != null && combinator != ' ')
                {
                    // A combinator with nothing before it.
                    return null;
                }
                combinator = null;
                selector.SimpleSelectors.Add(parts[0]);
            }

            // A trailing combinator leaves the selector incomplete.
            if (selector.SimpleSelectors.Count == 0 || (combinator != null && combinator != ' '))
                return null;
            return selector;
        }

        private static bool IsIdentifierStart(char c)
        {
            return char.IsLetter(c) || c == '_' || c == '-' || c == '\\' || c > 127;
        }

        private static bool IsIdentifierChar(char c)
        {
            return IsIdentifierStart(c) || char.IsDigit(c);
        }

        /// <summary>
        /// Reads an identifier; a backslash takes the next character literally.
        /// </summary>
        private static string ReadIdentifier(string value, ref int i)
        {
            StringBuilder name = new StringBuilder();
            while (i < value.Length && IsIdentifierChar(value[i]))
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                    i++;
                name.Append(value[i]);
                i++;
            }
            return name.ToString();
        }
        #endregion

        #region Declarations
        /// <summary>
        /// Parses the declarations of a block. Declarations without a name or value are dropped.
        /// </summary>
        private static List<Declaration> ParseDeclarations(string block)
        {
            List<Declaration> declarations = new List<Declaration>();
            foreach (string item in SplitOutside(block, ';'))
            {
                int colon = item.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = item.Substring(0, colon).Trim();
                string value = Regex.Replace(item.Substring(colon + 1), @"!\s*important\s*$", string.Empty, RegexOptions.IgnoreCase);
                if (name.Length == 0)
                    continue;

                Expression expression = ParseExpression(value);
                if (expression.Terms.Count > 0)
                    declarations.Add(new Declaration(name, expression));
            }
            return declarations;
        }

        /// <summary>
        /// Splits a property value into terms. White space, commas and slashes separate terms;
        /// a comma or slash is kept as the Seperator of the term after it.
        /// </summary>
        private static Expression ParseExpression(string value)
        {
            Expression expression = new Expression();
            char? seperator = null;
            int i = 0;

            while (i < value.Length)
            {
                char c = value[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == ',' || c == '/')
                {
                    seperator = c;
                    i++;
                    continue;
                }

                Term term;
                if (c == '"' || c == '\'')
                {
                    term = new Term(TermType.String, ReadString(value, ref i), null, seperator);
                }
                else if (c == '#')
                {
                    i++;
                    term = new Term(TermType.Hex, "#" + ReadIdentifier(value, ref i), null, seperator);
                }
                else if (IsNumberStart(value, i))
                {
                    int start = i;
                    if (c == '+' || c == '-')
                        i++;
                    while (i < value.Length && (char.IsDigit(value[i]) || value[i] == '.'))
                        i++;
                    string number = value.Substring(start, i - start);
                    string unit;
                    if (i < value.Length && value[i] == '%')
                    {
                        unit = "%";
                        i++;
                    }
                    else
                    {
                        unit = ReadIdentifier(value, ref i);
                    }
                    term = new Term(TermType.Number, number, unit, seperator);
                }
                else if (IsIdentifierStart(c))
                {
                    string name = ReadIdentifier(value, ref i);
                    if (i < value.Length && value[i] == '(')
                    {
                        string arguments = ReadArguments(value, ref i);
                        if (name.ToLower() == "url")
                            term = new Term(TermType.Url, Unquote(arguments.Trim()), null, seperator);
                        else
                            term = new Term(TermType.Function, name + "(" + arguments.Trim() + ")", null, seperator);
                    }
                    else
                    {
                        term = new Term(TermType.String, name, null, seperator);
                    }
                }
                else
                {
                    // A character that starts no term ('!', '=' ...).
                    i++;
                    continue;
                }

                expression.Terms.Add(term);
                seperator = null;
            }
            return expression;
        }

        private static bool IsNumberStart(string value, int i)
        {
            char c = value[i];
            if (c == '+' || c == '-')
            {
                i++;
                if (i >= value.Length)
                    return false;
                c = value[i];
            }
            if (char.IsDigit(c))
                return true;
            return c == '.' && i + 1 < value.Length && char.IsDigit(value[i + 1]);
        }

        /// <summary>
        /// Reads a quoted string starting at its quote and returns its text without quotes.
        /// </summary>
        private static string ReadString(string value, ref int i)
        {
            char quote = value[i++];
            StringBuilder result = new StringBuilder();
            while (i < value.Length && value[i] != quote)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                    i++;
                result.Append(value[i]);
                i++;
            }
            i++;
            return result.ToString();
        }

        /// <summary>
        /// Reads from an opening parenthesis to its closing one and returns the text between.
        /// </summary>
        private static string ReadArguments(string value, ref int i)
        {
            int start = ++i;
            int depth = 1;
            char quote = '\0';
            for (; i < value.Length; i++)
            {
                char c = value[i];
                if (quote != '\0')
                {
                    if (c == '\\')
                        i++;
                    else if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                    quote = c;
                else if (c == '(')
                    depth++;
                else if (c == ')' && --depth == 0)
                {
                    string arguments = value.Substring(start, i - start);
                    i++;
                    return arguments;
                }
            }
            return value.Substring(start);
        }

        private static string Unquote(string value)
        {
            if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                return value.Substring(1, value.Length - 2);
            return value;
        }
        #endregion
    }
}
