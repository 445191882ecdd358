using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    /// <summary>
    /// Resolved formatting of one node, built from an optional prototype, then stylesheet
    /// declarations, then the tag's own name and attributes, each layer overwriting the one before.
    /// </summary>
    internal class HtmlStyle
    {
        public HtmlNode Owner;
        public HtmlBorder BorderLeft;
        public HtmlBorder BorderRight;
        public HtmlBorder BorderTop;
        public HtmlBorder BorderBottom;
        public HtmlFont GridFont;
        public EHorizontalAlignment HAlignment;
        public EVericalAlignment VAlignment;
        public System.Drawing.Color Background;
        public string Width;
        public string Height;

        /// <summary>
        /// These starting values are exactly what IsDefault tests against, so a change here must be
        /// made there too.
        /// </summary>
        public HtmlStyle(HtmlNode Owner)
        {
            this.Owner = Owner;
            BorderLeft = new HtmlBorder();
            BorderRight = new HtmlBorder();
            BorderTop = new HtmlBorder();
            BorderBottom = new HtmlBorder();
            GridFont = new HtmlFont();
            HAlignment = EHorizontalAlignment.Left;
            VAlignment = EVericalAlignment.Top;
            Background = Color.FromKnownColor(KnownColor.Window);
            Width = string.Empty;
            Height = string.Empty;
        }

        /// <summary>
        /// Owner must be an HtmlTag, because SetStyle goes on to read the tag's name and
        /// attributes.
        /// </summary>
        public HtmlStyle(HtmlNode Owner, List<Declaration> declarationList)
            : this(Owner)
        {
            SetStyle(declarationList);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">The owner of this style instance</param>
        /// <param name="prototip">An instance that values will be copied </param>
        public HtmlStyle(HtmlNode owner, HtmlStyle prototip)
        {
            // Borders and font get new instances instead of sharing the prototype's references;
            // colours, enums and strings are values or immutable, so plain assignment is enough.
            Owner = owner;
            BorderLeft = new HtmlBorder(prototip.BorderLeft);
            BorderRight = new HtmlBorder(prototip.BorderRight);
            BorderTop = new HtmlBorder(prototip.BorderTop);
            BorderBottom = new HtmlBorder(prototip.BorderBottom);
            GridFont = new HtmlFont(prototip.GridFont);

            HAlignment = prototip.HAlignment;
            VAlignment = prototip.VAlignment;
            Background = prototip.Background;
            Width = prototip.Width;
            Height = prototip.Height;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">The owner of this style instance </param>
        /// <param name="prototip">An instance that values will be copied </param>
        /// <param name="declarationList">Declarations that are read from a css stylesheet </param>
        public HtmlStyle(HtmlNode Owner, HtmlStyle prototip, List<Declaration> declarationList)
            : this(Owner, prototip)
        {
            SetStyle(declarationList);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="prototip">An instance that values will be copied </param>
        public HtmlStyle(HtmlStyle prototip)
        {
            // Unlike the other copy constructors, the owner is taken from the prototype as well.
            Owner = prototip.Owner;
            BorderLeft = new HtmlBorder(prototip.BorderLeft);
            BorderRight = new HtmlBorder(prototip.BorderRight);
            BorderTop = new HtmlBorder(prototip.BorderTop);
            BorderBottom = new HtmlBorder(prototip.BorderBottom);
            GridFont = new HtmlFont(prototip.GridFont);

            HAlignment = prototip.HAlignment;
            VAlignment = prototip.VAlignment;
            Background = prototip.Background;
            Width = prototip.Width;
            Height = prototip.Height;
        }

        #region SetStyle
        /// <summary>
        /// Configures this style.
        /// </summary>
        /// <param name="declarationList">Represents the syntax of the css style attribute</param>
        private void SetStyle(List<Declaration> declarationList)
        {
            // Declarations apply in list order, so a later one for the same property overwrites an
            // earlier one.
            foreach (Declaration declaration in declarationList)
            {
                #region sets style
                // Names are matched in lower case and unknown names are ignored. Every case reads
                // Terms[0], so each declaration needs at least one term.
                switch (declaration.Name.ToLower())
                {
                    #region Size
                    case "width": Width = declaration.Expression.Terms[0].Value; break;
                    case "height": Height = declaration.Expression.Terms[0].Value; break;
                    #endregion

                    #region font style
                    // font
                    case "font": GridFont.SetFont(declaration); break;

                    // font-family
                    case "font-family": GridFont.Name = declaration.Expression.Terms[0].Value; break;

                    // font-size
                    case "font-size":
                        // pt and px are taken as the same number with no conversion, so 12pt and
                        // 12px both give size 12. A fraction such as 10.5 is rounded.
                        if (declaration.Expression.Terms[0].Unit == Unit.PT || declaration.Expression.Terms[0].Unit == Unit.PX)
                        {
                            GridFont.Size = Convert.ToInt32(Convert.ToDouble(declaration.Expression.Terms[0].Value, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            GridFont.SetSize(declaration.Expression.Terms[0].ToString());
                        }
                        break;

                    // font-style
                    case "font-style": GridFont.SetFontStyle(declaration.Expression.Terms[0].Value); break;

                    // font-weight
                    case "font-weight":
                        {
                            // Numeric weights of 600 or more set bold and lower ones clear it, so
                            // 700 is bold and 400 is not. The keyword normal clears it too (a failed
                            // parse leaves weight 0); other keywords such as bold go to SetFontStyle.
                            double weight = 400;
                            if (double.TryParse(declaration.Expression.Terms[0].Value, out weight) || declaration.Expression.Terms[0].Value == "normal")
                            {
                                if (weight >= 600)
                                {
                                    GridFont.Bold = true;
                                }
                                else
                                {
                                    GridFont.Bold = false;
                                }
                            }
                            else
                            {
                                GridFont.SetFontStyle(declaration.Expression.Terms[0].Value);
                            }
                            break;
                        }

                    // color
                    case "color":
                        // All case sections of one switch share a scope, so background-color below
                        // reuses this variable. Moving this case after that one stops the code
                        // compiling. As an out argument it needs no prior value.
                        bool isColor;
                        GridFont.Color = ColorConverter.GetColor(declaration.Expression.Terms[0].ToString(), out isColor);
                        break;

                    // text-decoration
                    case "text-decoration": GridFont.SetDecoration(declaration.Expression.Terms[0].Value); break;
                    #endregion

                    #region border style
                    // border
                    case "border":
                        // The whole shorthand declaration goes to each side, and each border reads
                        // its own width, style or colour from it.
                        BorderBottom.SetGridBorder(declaration);
                        BorderLeft.SetGridBorder(declaration);
                        BorderRight.SetGridBorder(declaration);
                        BorderTop.SetGridBorder(declaration);
                        break;

                    case "border-width":
                    case "border-style":
                    case "border-color":
                        // Only 1 to 4 terms are handled; any other count changes no side.
                        switch (declaration.Expression.Terms.Count)
                        {
                            // "one-value syntax" where value is applied to all sides.
                            case 1:
                                BorderBottom.SetGridBorder(declaration);
                                BorderLeft.SetGridBorder(declaration);
                                BorderRight.SetGridBorder(declaration);
                                BorderTop.SetGridBorder(declaration);
                                break;
                            // "two-value syntax" where the first value applies to top and bottom, the second to left and right. 
                            case 2:
                                BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                break;
                            // "three-value syntax" where the first value applies to top the second to left and right, the third to bottom.
                            case 3:
                                BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
                                break;
                            // "four-value syntax" where the first value applies to top, second to right, third to bottom, and fourth to left.
                            case 4:
                                BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
                                BorderLeft.SetGridBorder(declaration.Expression.Terms[3]);
                                break;
                        }
                        break;

                    case "border-bottom": BorderBottom.SetGridBorder(declaration); break;
                    case "border-bottom-width":
                    case "border-bottom-style":
                    case "border-bottom-color": BorderBottom.SetGridBorder(declaration.Expression.Terms[0]); break;

                    case "border-left": BorderLeft.SetGridBorder(declaration); break;
                    case "border-left-width":
                    case "border-left-style":
                    case "border-left-color": BorderLeft.SetGridBorder(declaration.Expression.Terms[0]); break;

                    case "border-right": BorderRight.SetGridBorder(declaration); break;
                    case "border-right-width":
                    case "border-right-style":
                    case "border-right-color": BorderRight.SetGridBorder(declaration.Expression.Terms[0]); break;

                    case "border-top": BorderTop.SetGridBorder(declaration); break;
                    case "border-top-width":
                    case "border-top-style":
                    case "border-top-color": BorderTop.SetGridBorder(declaration.Expression.Terms[0]); break;
                    #endregion

                    #region alignment and background
                    case "background":
                        SetBackground(declaration);
                        break;

                    case "background-color":
                    case "bgcolor":
                        // If the first term is not a colour, the background is left as it was.
                        if (declaration.Expression.Terms[0].IsColor)
                            Background = ColorConverter.GetColor(declaration.Expression.Terms[0].Value, out isColor);
                        break;

                    case "text-align":
                    case "align":
                        SetHorizontalAlignment(declaration.Expression.Terms[0].Value);
                        break;

                    case "vertical-align":
                    case "valign":
                        SetVerticalAlignment(declaration.Expression.Terms[0].Value);
                        break;
                    #endregion
                }
                #endregion
            }
            // stamp the style specified by the html atrribute that should have more priority than css style.
            SetStyle();
        }

        /// <summary>
        /// Stamps the style specified by the html tag attributes, which has more priority than css style.
        /// Calls SetStyle using tag atributes
        /// </summary>
        private void SetStyle()
        {
            // A non-tag owner makes tag null, and the next line throws NullReferenceException.
            HtmlTag tag = Owner as HtmlTag;

            #region tag's name
            // Names are matched case-sensitively, so only lower-case tag names are recognised.
            // Because this runs after the declarations, a b tag stays bold even if the stylesheet
            // sets a light weight.
            switch (tag.Name)
            {
                // b, strong
                case "b":
                case "strong": GridFont.Bold = true; break;
                // i, em
                case "i":
                case "em": GridFont.Italic = true; break;
                // sub
                case "sub": GridFont.Subscript = true; break;
                // sup
                case "sup": GridFont.Superscript = true; break;
                // u
                case "u": GridFont.Underline = true; break;
                // s, strike
                case "s":
                case "strike": GridFont.Strikeout = true; break;
                // center
                case "center": HAlignment = EHorizontalAlignment.Center; break;
            }
            #endregion

            #region attributes

            // Attributes apply in tag order, so a later attribute overrides an earlier one for the
            // same property. Plain attributes such as align, bgcolor or width go through the same
            // setter as inline style entries.
            foreach (HtmlAttribute attribute in tag.Attributes)
            {
                switch (attribute.Name)
                {
                    case "style":
                        // Entries come back sorted by key, not in written order. For example
                        // "border" always applies before "border-top", whichever was written
                        // first.
                        SortedList<string, string> styles = StyleSpliter(attribute.Value);
                        for (int i = 0; i < styles.Count; i++)
                            SetStyle(styles.Keys[i], styles.Values[i]);
                        break;
                    default:
                        SetStyle(attribute.Name, attribute.Value);
                        break;
                }
            }

            #endregion
        }

        /// <summary>
        /// Converts a string syntax that contains css styles into a SortedList
        /// </summary>
        /// <param name="styleString"></param>
        private SortedList<string, string> StyleSpliter(string styleString)
        {
            // Names and values are trimmed and each item must contain exactly one colon. Items
            // with none, such as the empty piece after a trailing semicolon, are dropped, and so
            // are values that contain a colon. For a repeated key, the last one written wins.
            // Spaces inside a value stay, so "border: 1px solid red" arrives as "1px solid red"
            // and is split into its parts later.
            SortedList<string, string> styleItems = new SortedList<string, string>();
            string[] styleSplit = styleString.Split(new char[] { ';' });
            char[] split = { ':' };

            for (int i = 0; i < styleSplit.Length; i++)
            {
                styleSplit[i] = styleSplit[i].Trim();
                string[] nameAndValue = styleSplit[i].Split(split);
                if (nameAndValue.Length == 2)
                {
                    styleItems[nameAndValue[0].Trim()] = nameAndValue[1].Trim();
                }
            }
            return styleItems;
        }

        /// <summary>
        /// Sets one css style rule
        /// </summary>
        /// <param name="attributeName">Style attribute's name </param>
        /// <param name="attributeValue">Attribute's value </param>
        private void SetStyle(string attributeName, string attributeValue)
        {
            // Only the name is lower-cased; the value is passed on as written.
            switch (attributeName.ToLower())
            {
                #region sizes
                case "width":
                    Width = attributeValue;
                    break;

                case "height":
                    Height = attributeValue;
                    break;
                #endregion

                #region font attributes

                // font-family
                case "font-family":
                    GridFont.Name = attributeValue;
                    break;
                // font-size
                case "font-size":
                    // Unlike the declaration path, the value always goes to SetSize, whatever its
                    // unit.
                    GridFont.SetSize(attributeValue);
                    break;
                // font-weight
                case "font-weight":
                    {
                        // As in the declaration path: a weight of 600 or more sets bold and a
                        // lower one or normal clears it, and a keyword such as "bold" goes to
                        // SetFontStyle.
                        double weight = 400;
                        if (double.TryParse(attributeValue, out weight) || attributeValue == "normal")
                        {
                            GridFont.Bold = weight >= 600;
                        }
                        else
                        {
                            GridFont.SetFontStyle(attributeValue);
                        }
                        break;
                    }
                // color
                case "color":
                    bool isColor;
                    GridFont.Color = ColorConverter.GetColor(attributeValue, out isColor);
                    break;
                // font-style (snippet cells of WriteHTML carry it inline) and text-decoration, as in
                // the declaration path
                case "font-style": GridFont.SetFontStyle(attributeValue); break;
                case "text-decoration": GridFont.SetDecoration(attributeValue); break;

                #endregion

                #region border attributes
                case "border":
                    // Each side receives the full array of space-separated parts.
                    BorderBottom.SetGridBorder(attributeValue.Split(' '));
                    BorderLeft.SetGridBorder(attributeValue.Split(' '));
                    BorderRight.SetGridBorder(attributeValue.Split(' '));
                    BorderTop.SetGridBorder(attributeValue.Split(' '));
                    break;
                case "border-width":
                case "border-style":
                case "border-color":
                    // Repeated spaces produce empty segments that count toward Length, so "1px
                    // solid" has 3 segments. More than 4 segments changes no side.
                    string[] borderSegments = attributeValue.Split(' ');
                    switch (borderSegments.Length)
                    {
                        // "one-value syntax" where value is applied to all sides.
                        case 1:
                            BorderBottom.SetGridBorder(borderSegments);
                            BorderLeft.SetGridBorder(borderSegments);
                            BorderRight.SetGridBorder(borderSegments);
                            BorderTop.SetGridBorder(borderSegments);
                            break;
                        // "two-value syntax" where the first value applies to top and bottom, the second to left and right. 
                        case 2:
                            BorderBottom.SetGridBorder(borderSegments[0]);
                            BorderTop.SetGridBorder(borderSegments[0]);
                            BorderLeft.SetGridBorder(borderSegments[1]);
                            BorderRight.SetGridBorder(borderSegments[1]);
                            break;
                        // "three-value syntax" where the first value applies to top the second to left and right, the third to bottom.
                        case 3:
                            BorderTop.SetGridBorder(borderSegments[0]);
                            BorderLeft.SetGridBorder(borderSegments[1]);
                            BorderRight.SetGridBorder(borderSegments[1]);
                            BorderBottom.SetGridBorder(borderSegments[2]);
                            break;
                        // "four-value syntax" where the first value applies to top, second to right, third to bottom, and fourth to left.
                        case 4:
                            BorderTop.SetGridBorder(borderSegments[0]);
                            BorderRight.SetGridBorder(borderSegments[1]);
                            BorderBottom.SetGridBorder(borderSegments[2]);
                            BorderLeft.SetGridBorder(borderSegments[3]);
                            break;
                    }
                    break;

                // Per-side properties pass the space-separated parts to the border.
                case "border-bottom": BorderBottom.SetGridBorder(attributeValue.Split(' ')); break;
                case "border-bottom-width":
                case "border-bottom-style":
                case "border-bottom-color": BorderBottom.SetGridBorder(attributeValue.Split(' ')); break;

                case "border-left": BorderLeft.SetGridBorder(attributeValue.Split(' ')); break;
                case "border-left-width":
                case "border-left-style":
                case "border-left-color": BorderLeft.SetGridBorder(attributeValue.Split(' ')); break;

                case "border-right": BorderRight.SetGridBorder(attributeValue.Split(' ')); break;
                case "border-right-width":
                case "border-right-style":
                case "border-right-color": BorderRight.SetGridBorder(attributeValue.Split(' ')); break;

                case "border-top": BorderTop.SetGridBorder(attributeValue.Split(' ')); break;
                case "border-top-width":
                case "border-top-style":
                case "border-top-color": BorderTop.SetGridBorder(attributeValue.Split(' ')); break;
                #endregion

                #region alignment and background
                case "background":
                    SetBackground(attributeValue);
                    break;

                // There is no IsColor check on this path; whatever GetColor returns becomes the
                // background.
                case "background-color":
                case "bgcolor":
                    SetBackground(attributeValue);
                    break;

                case "text-align":
                case "align":
                    SetHorizontalAlignment(attributeValue);
                    break;

                case "vertical-align":
                case "valign":
                    SetVerticalAlignment(attributeValue);
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// The first colour term wins. With none, the background keeps its previous value.
        /// </summary>
        private void SetBackground(Declaration declaration)
        {
            foreach (Term term in declaration.Expression.Terms)
                if (term.IsColor)
                {
                    SetBackground(term.Value);
                    break;
                }
        }

        /// <summary>
        /// Both callers here ignore the returned flag.
        /// </summary>
        private bool SetBackground(string value)
        {
            bool isColor;
            Background = ColorConverter.GetColor(value, out isColor);
            return isColor;
        }

        /// <summary>
        /// Matching ignores case. Anything other than the four listed values, including "middle",
        /// becomes Center. sub and sup change the font and leave VAlignment as it was.
        /// </summary>
        private void SetVerticalAlignment(string Value)
        {
            switch (Value.ToLower())
            {
                case "top": VAlignment = EVericalAlignment.Top; break;
                case "bottom": VAlignment = EVericalAlignment.Bottom; break;
                case "sub": GridFont.Subscript = true; break;
                case "sup": GridFont.Superscript = true; break;
                default: VAlignment = EVericalAlignment.Center; break;
            }
        }

        /// <summary>
        /// Unrecognised values fall back to Left.
        /// </summary>
        private void SetHorizontalAlignment(string Value)
        {
            switch (Value.ToLower())
            {
                case "center": HAlignment = EHorizontalAlignment.Center; break;
                case "justify": HAlignment = EHorizontalAlignment.Justify; break;
                case "left": HAlignment = EHorizontalAlignment.Left; break;
                case "right": HAlignment = EHorizontalAlignment.Right; break;
                default: HAlignment = EHorizontalAlignment.Left; break;
            }
        }
        #endregion

        #region Sizing methods
        /// <summary>
        /// Gets the style's width size 
        /// </summary>
        /// <param name="availableSize">Available size </param>
        public int GetWidth(int availableSize)
        {
            return GetSize(Width, availableSize);
        }

        /// <summary>
        /// Gets the style's heigth size 
        /// </summary>
        /// <param name="availableSize">Available size to calculate</param>
        public int GetHeight(int availableSize)
        {
            return GetSize(Height, availableSize);
        }

        /// <summary>
        /// Only leading digits count, so "12.5px" gives 12. "50%" of 200 gives 100, and 33% of 200
        /// gives 66 after truncation. Values with no leading digit, such as empty, "auto", "-5px"
        /// or one starting with a space, return -1. Unitless and other units return the number
        /// unchanged.
        /// </summary>
        private int GetSize(string size, int availableSize)
        {
            Match matchNumber = Regex.Match(size, @"^[0-9]+");
            Match matchUnit = Regex.Match(size, @"%|p[t|x]$");
            double number;
            if (!double.TryParse(matchNumber.Value, out number))
            {
                return -1;
            }
            switch (matchUnit.Value.ToLower())
            {
                case "pt":
                case "px":
                    return (int)number;
                case "%":
                    return (int)((availableSize * number) / 100);
                default:
                    return (int)number;
            }
        }
        #endregion

        #region bool default
        /// <summary>
        /// True only when every field still holds the value the basic constructor gives it.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                if (!BorderLeft.IsDefault)
                    return false;
                if (!BorderRight.IsDefault)
                    return false;
                if (!BorderTop.IsDefault)
                    return false;
                if (!BorderBottom.IsDefault)
                    return false;

                if (!GridFont.IsDefault)
                    return false;
                if (HAlignment != EHorizontalAlignment.Left)
                    return false;
                if (VAlignment != EVericalAlignment.Top)
                    return false;

                // System.Drawing Color equality also compares known-colour and name state. A
                // parsed colour with the same ARGB value as Window therefore still counts as
                // non-default.
                if (Background != Color.FromKnownColor(KnownColor.Window))
                    return false;
                if (Width != string.Empty)
                    return false;
                if (Height != string.Empty)
                    return false;
                return true;
            }
        }
        #endregion
    }
}
