/*
 * Builds a border description of style, width and color from CSS-like pieces. Each piece, whether
 * a parsed Term from a Declaration or a raw string, is classified and overwrites only the field it
 * matches, so a later matching piece wins. For example, "solid", "2px" and a color string set all
 * three fields, in any order. IsDefault reports whether the fields still equal the constructor
 * defaults.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Docs.Services
{
    enum EBorderStyle 
    { 
        None,
        Hidden,
        Dotted,
        Dashed,
        Solid,
        Double,
        Groove,
        Ridge,
        Inset,
        Outset
    }

    internal class HtmlBorder
    {
        public EBorderStyle Style;
        public int Width;
        public Color Color;
        /// <summary>
        /// Keyword lists consulted by IsContains with case-sensitive matching, so "Solid" is not
        /// recognized.
        /// </summary>
        string[] typesOfLine;
        string[] typesOfWidth;

        public HtmlBorder()
        {
            typesOfLine = new string[] { "none", "hidden", "dotted", "dashed", "solid", "double", "groove", "ridge", "inset", "outset"};
            typesOfWidth = new string[] { "thin", "medium", "thick" };

            Style = EBorderStyle.None;
            Width = 0;            
            Color = Color.Black;
        }

        /// <summary>
        /// Copies only the three public fields; a null prototip throws NullReferenceException when
        /// Style is read.
        /// </summary>
        public HtmlBorder(HtmlBorder prototip) 
        {
            typesOfLine = new string[] { "none", "hidden", "dotted", "dashed", "solid", "double", "groove", "ridge", "inset", "outset" };
            typesOfWidth = new string[] { "thin", "medium", "thick" };

            Style = prototip.Style;
            Width = prototip.Width;
            Color = prototip.Color;
        }

        public void SetGridBorder(Declaration declaration)
        {
            foreach (Term term in declaration.Expression.Terms)
                SetGridBorder(term);
        }

        public void SetGridBorder(Term borderTerm)
        {
            // Checks run in order: color, then numeric width, then keywords.
            if(borderTerm.IsColor)
            {
                bool isColor;
                Color = ColorConverter.GetColor(borderTerm.Value, out isColor);
                return;
            }
            else if (borderTerm.Type == TermType.Number)
            {
                // Keeps only the leading digits, so a value of "3px" gives Width 3.
                Width = GetBorderWidth(borderTerm.Value); 
                return;
            }
            else
            {
                // No word appears in both lists, so at most one of these two assignments runs.
                if (IsContains(borderTerm.Value, typesOfLine))
                    Style = GetBorderStyle(borderTerm.Value);
                if (IsContains(borderTerm.Value, typesOfWidth))
                    Width = GetWidth(borderTerm.Value);
                return;
            }
        }

        public void SetGridBorder(string[] borderValues) 
        {
            foreach (string value in borderValues) 
                SetGridBorder(value);
        }

        /// <summary>
        /// Tries color first, then units, then keywords, and finally a bare integer, so "thick"
        /// gives 6 and "5" gives 5.
        /// </summary>
        public void SetGridBorder(string value) 
        {
            bool isColor;
            Color newColor = ColorConverter.GetColor(value, out isColor);
            if (!isColor)
            {
                // Any value containing "px" or "pt" is read as a width before the keyword lists
                // are checked.
                if (value.Contains("px") || value.Contains("pt"))
                    Width = GetBorderWidth(value);
                else if (IsContains(value, typesOfWidth))
                    Width = GetWidth(value); 
                else if (IsContains(value, typesOfLine))
                    Style = GetBorderStyle(value); 
                else 
                    Int32.TryParse(value, out Width);                
            }
            else
                Color = newColor;
        }

        private byte GetBorderWidth(string borderWidthAsString)
        {
            Match digits = Regex.Match(borderWidthAsString, "^[0-9]+");
            byte width = 1;
            // On failure TryParse sets width to 0, overwriting the initial 1. "300px" overflows a
            // byte, and "px" has no digits, so both return 0. "1.5px" returns 1.
            Byte.TryParse(digits.Value, out width);
            return width;
        }

        private bool IsContains(string searched, string[] arrayToSearch) 
        {
            for (int i = 0; i < arrayToSearch.Length; i++)
                if(searched == arrayToSearch[i]) return true;

            return false;
        }

        private EBorderStyle GetBorderStyle(string styleName)
        {
            // Callers check typesOfLine first, so the default branch is reached only by direct
            // calls with other text.
            switch (styleName)
            {
                case ("none"): return EBorderStyle.None;                    
                case ("hidden"): return EBorderStyle.Hidden;                    
                case ("dotted"): return EBorderStyle.Dotted;                    
                case ("dashed"): return EBorderStyle.Dashed;                    
                case ("solid"): return EBorderStyle.Solid;
                case ("double"): return EBorderStyle.Double;
                case ("groove"): return EBorderStyle.Groove;
                case ("ridge"): return EBorderStyle.Ridge;
                case ("inset"): return EBorderStyle.Inset;
                case ("outset"): return EBorderStyle.Outset;                
                default: return EBorderStyle.None;
            }
        }

        private int GetWidth(string widthName) 
        {
            // Maps keyword widths to fixed numbers, so thin is 2, medium 4 and thick 6; any other
            // text gives 0.
            switch (widthName)
            {
                case ("thin"): return 2;
                case ("medium"): return 4;                    
                case ("thick"): return 6;
            }
            return 0;
        }
        
        public bool IsDefault
        {
            get
            {
                // Compares against the values set by the parameterless constructor: None, 0 and
                // Black.
                if (Style != EBorderStyle.None) return false;
                if (Width != 0) return false;                
                if (Color != Color.Black) return false;                
               
                return true;
            }
        }
    }
}
