/*
 * Reads one patternFill element into an immutable value that holds a pattern code plus foreground
 * and background colors. The constructor assigns defaults, takes the code from the first attribute
 * through SetFillPattern, and then lets fgColor and bgColor children replace the colors through
 * XmlColor.GetColor.
 */
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// Описывает patternFill заливки 
    /// </summary>
    struct XmlPatternFill
    {
        #region Конструкторы

        /// <summary>
        /// Reads a patternFill element. patternType, when present, must be its first attribute;
        /// without it the fill is none. Children other than fgColor and bgColor are ignored.
        /// </summary>
        public XmlPatternFill(XmlNode fillNode)
        {
            // A struct constructor must assign every field before it can call an instance method
            // such as SetFillPattern, so the defaults come first: no pattern, ActiveBorder
            // foreground, Window background.
            FillType = 0;
            ForegroundColor = ColorPalette.KnownColor_ActiveBorder;
            BackgroundColor = ColorPalette.KnownColor_Window;
            if (fillNode.Attributes.Length > 0)
                FillType = SetFillPattern(fillNode.Attributes[0]);

            while (!fillNode.EndData)
            {
                XmlNode Tag = fillNode.Next();
                if (Tag.Name == @"fgColor")
                {
                    // A fgColor or bgColor element without attributes makes XmlColor.GetColor
                    // throw; a repeated one replaces the earlier color.
                    ForegroundColor = XmlColor.GetColor(Tag);
                }
                else if (Tag.Name == @"bgColor")
                {
                    BackgroundColor = XmlColor.GetColor(Tag);
                }
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Задает тип заливки с помощью значения типа заливки
        /// </summary>
        private byte SetFillPattern(XmlAttribute AttributePatternFill)
        {
            // Maps a pattern name to its byte code, 0 for none, 1 for solid, up to 18 for
            // gray0625. Only the value is matched, case-sensitively, and any other value throws.
            // Code 17 is gray125, the pattern XmlFillCollection gives its second required fill.
            switch (AttributePatternFill.Value)
            {
                case "darkDown":
                    { return 7; }
                case "darkGray":
                    { return 3; }
                case "darkGrid":
                    { return 9; }
                case "darkHorizontal":
                    { return 5; }
                case "darkTrellis":
                    { return 10; }
                case "darkUp":
                    { return 8; }
                case "darkVertical":
                    { return 6; }
                case "gray0625":
                    { return 18; }
                case "gray125":
                    { return 17; }
                case "lightDown":
                    { return 13; }
                case "lightGray":
                    { return 4; }
                case "lightGrid":
                    { return 15; }
                case "lightTrellis":
                    { return 16; }
                case "lightHorizontal":
                    { return 11; }
                case "lightUp":
                    { return 14; }
                case "lightVertical":
                    { return 12; }
                case "mediumGray":
                    { return 2; }
                case "none":
                    { return 0; }
                case "solid":
                    { return 1; }
                default:
                    { throw new ExcelDataFormatException(@"Unknown value of ""patternFill"" attribute. Value = " + AttributePatternFill.Value + "."); }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Тип заливки
        /// </summary>
        public readonly byte FillType;
        /// <summary>
        /// Цвет фона
        /// </summary>
        public readonly System.Drawing.Color BackgroundColor;
        /// <summary>
        /// Цвет переднего плана
        /// </summary>
        public readonly System.Drawing.Color ForegroundColor;

        #endregion
    }
}
