/*
 * Holds the font settings of a grid cell, starting from Arial 11 in black or from a copy of
 * another font. Parsed CSS declarations for the font shorthand, text-decoration, font-size and
 * vertical-align update the settings, and ToExcelFont copies them onto an Excel cell font. Keyword
 * sizes map to fixed point values, and numeric sizes go through GetSize with 16 as the fallback.
 */
using System;
using System.Text.RegularExpressions;
using Docs.Services;
using System.Drawing;
namespace Docs.Excel
{
    /// <summary>
    /// Стиль шрифта ячейки
    /// </summary>
    class GridFont
    {
        /// <summary>
        /// Размер шрифта
        /// </summary>
        public int Size;
        /// <summary>
        /// Цвет шрифта
        /// </summary>
        public Color Color;
        /// <summary>
        /// Шрифт полужирный или нет
        /// </summary>
        public bool Bold;
        /// <summary>
        /// Шрифт курсив или нет
        /// </summary>
        public bool Italic;
        /// <summary>
        /// Зачеркивание или нет
        /// </summary>
        public bool Strikeout;
        /// <summary>
        /// Название шрифта
        /// </summary>
        public string Name;
        /// <summary>
        /// Надстрочный символ или нет
        /// </summary>
        public bool Superscript;
        /// <summary>
        /// Подстрочный символ или нет
        /// </summary>
        public bool Subscript;
        /// <summary>
        /// Подчеркивание
        /// </summary>
        public EFontUnderline Underline;
        /// <summary>
        /// Создает новый экземпляр стиля шрифтов ячейки Grid
        /// </summary>
        public GridFont()
        {
            // Defaults used when no declaration sets a value: Arial, size 11, black, no emphasis
            // and no underline.
            Name = "Arial";
            Size = 11;
            Color = Color.Black;
            Bold = false;
            Italic = false;
            Strikeout = false;
            Subscript = false;
            Superscript = false;
            Underline = EFontUnderline.None;
        }
        /// <summary>
        /// Создает новый экземпляр стиля шрифтов ячейки Grid
        /// </summary>
        /// <param name="prototip">экземпляр,
        /// с которого будут скопированны значения переменных</param>
        public GridFont(GridFont prototip)
        {
            // Copies every field, so a font derived from another starts with the same settings in
            // its own instance.
            Name = prototip.Name;
            Size = prototip.Size;
            Color = prototip.Color;
            Italic = prototip.Italic;
            Bold = prototip.Bold;
            Strikeout = prototip.Strikeout;
            Subscript = prototip.Subscript;
            Superscript = prototip.Superscript;
            Underline = prototip.Underline;
        }
        /// <summary>
        /// Устанавливает информацию шрифта
        /// </summary>
        /// <param name="declaration">объявление шрифта стиля css</param>
        public void SetFont(Declaration declaration)
        {
            // Walks the font shorthand term by term. A number with no separator becomes the size,
            // bold or bolder switch Bold on, italic or oblique switch Italic on, and other words
            // are skipped; nothing here switches Bold or Italic off.
            int count = declaration.Expression.Terms.Count;
            for (int i = 0; i < count; i++)
            {
                Term term = declaration.Expression.Terms[i];
                if (term.Type == TermType.Number &
                    term.Seperator == null)
                {
                    Size = Convert.ToInt32(term.Value);
                    continue;
                }

                switch (term.Value)
                {
                    case "bold":
                    case "bolder":
                        Bold = true;
                        break;
                    case "italic":
                    case "oblique":
                        Italic = true;
                        break;
                }
            }
            // The last term is always taken as the font name, so "bold 12 Arial" gives Bold, size
            // 12 and Arial; the declaration needs at least one term.
            Name = declaration.Expression.Terms[count - 1].Value;
        }
        /// <summary>
        /// Устанавливает перечеркивает или подчеркивает шрифт
        /// </summary>
        /// <param name="declaration">блок объявления</param>
        public void SetDecoration(Declaration declaration)
        {
            // Only the first term counts. "none" clears both strikeout and underline, and values
            // not listed leave both as they were.
            switch (declaration.Expression.Terms[0].Value)
            {
                case "line-through":
                    Strikeout = true;
                    break;
                case "underline":
                    Underline = EFontUnderline.Single;
                    break;
                case "none":
                    Strikeout = false;
                    Underline = EFontUnderline.None;
                    break;
            }
        }
        /// <summary>
        /// Устанавливает размер шрифта
        /// </summary>
        /// <param name="fontSize">размер шрифта css</param>
        public void SetSize(string fontSize)
        {
            // The value is lower-cased first so keyword matching ignores case. Keywords and the
            // digits 1 to 7 map to fixed sizes, with smaller and larger treated as small and large
            // rather than relative to the current size.
            fontSize = fontSize.ToLower();
            switch (fontSize)
            {
                case "xx-small":
                case "1":
                    Size = 8; 
                    break;
                case "x-small":
                case "2":
                    Size = 10; 
                    break;
                case "smaller":
                case "small":
                case "3":
                    Size = 12; break;
                case "medium":
                case "4":
                    Size = 16; 
                    break;
                case "large":
                case "larger":
                case "5":
                    Size = 20; 
                    break;
                case "x-large":
                case "6":
                    Size = 24; 
                    break;
                case "xx-large":
                case "7":
                    Size = 36; 
                    break;
                default:
                    // Anything else goes through GetSize, and when that yields -1 the size 16 is
                    // used, as for medium.
                    Size = GetSize(fontSize);
                    if (Size == -1)
                        Size = 16;
                    break;
            }
        }
        /// <summary>
        /// Возвращает размер шрифта
        /// </summary>
        /// <param name="size">строка содержащая размер шрифта</param>
        /// <returns>размер шрифта</returns>
        short GetSize(string size)
        {
            // The size is the leading run of digits, so "12.5pt" gives 12; with no leading digits
            // the parse fails and -1 is returned.
            Match sizeMatch = Regex.Match(size, @"^[0-9]+");
            Match unitMatch = Regex.Match(size, @"%|p[t|x]$");

            double fontSize;

            if (!(Double.TryParse(sizeMatch.Value, out fontSize)))
                return -1;

            // pt and px keep the number unchanged, a percentage returns -1 so the caller falls
            // back to 16, and a missing or other unit also keeps the number.
            switch (unitMatch.Value.ToLower())
            {
                case "pt": ; break;
                case "px": ; break;
                case "%": return -1;
            }

            return (short)fontSize;
        }
        /// <summary>
        /// Устанавливает является ли символ над или подстрочным
        /// </summary>
        /// <param name="declaration">блок декларации</param>
        public void SetVertialAlign(Declaration declaration)
        {
            // Only sub and super are recognised, and each only switches its own flag on; other
            // values leave both flags unchanged.
            switch (declaration.Expression.Terms[0].Value)
            {
                case "sub": Subscript = true; break;
                case "super": Superscript = true; break;
            }
        }
        /// <summary>
        /// Записывает информацию в шрифт ячейки
        /// </summary>
        /// <param name="cellFont">шрифт ячейки</param>
        public void ToExcelFont(ExcelCellFont cellFont)
        {
            
            cellFont._Name = Name;
            // Size is narrowed to short for the Excel font.
            cellFont.Size = (short)Size;
            cellFont.Color= Color;
            cellFont.Bold = Bold;
            cellFont.Italic = Italic;
            cellFont.Strikeout = Strikeout;
            cellFont.Subscript = Subscript;
            cellFont.Superscript = Superscript;

            // Each underline kind maps to its Excel counterpart; None and any value not listed
            // give no underline.
            switch (Underline)
            {
                case EFontUnderline.Double:
                    cellFont.Underline = TypeOfUnderline.Double;
                    break;
                case EFontUnderline.DoubleAccounting:
                    cellFont.Underline = TypeOfUnderline.DoubleAccounting;
                    break;
                case EFontUnderline.Single:
                    cellFont.Underline = TypeOfUnderline.Single;
                    break;
                case EFontUnderline.SingleAccounting:
                    cellFont.Underline = TypeOfUnderline.SingleAccounting;
                    break;
                default:
                    cellFont.Underline = TypeOfUnderline.None;
                    break;
            }
        }
    }
}
