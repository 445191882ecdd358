/*
 * Holds the full formatting of one cell style in internal fields that sibling classes read
 * directly: borders, font, alignment, protection, rotation, wrapping, indent, fill, colors and
 * number format. A style is built with defaults, from an XF record read from a file, or as a copy
 * of another style, and none of these constructors sends change notifications. Each public setter
 * stores its value and then calls the virtual ToMakeChanges with a PARAM_ code naming what
 * changed. The base versions do nothing, so a subclass overrides them to react. The border and
 * font objects keep a back-reference to the style that owns them.
 */
using System;
using Docs.Excel;


namespace Docs.Excel
{
    public class ExcelStyle
    {
        #region КОНСТАНТЫ
        /// <summary>
        /// These codes are passed to ToMakeChanges to say which property changed. Each PARAM_ value
        /// here, from 0 to 15, is distinct, and PARAM_DEFAULT reports a reset of every property at
        /// once.
        /// </summary>
        internal const int PARAM_H_ALIGNMENT = 0;
        internal const int PARAM_V_ALIGNMENT = 1;
        internal const int PARAM_LOCKED = 2;
        internal const int PARAM_STRING_FORMAT = 3;
        internal const int PARAM_ROTATION = 4;
        internal const int PARAM_HIDDEN = 5;
        internal const int PARAM_WRAP_TEXT = 6;
        internal const int PARAM_INDENT = 7;
        internal const int PARAM_SHRINK_TO_FIT = 8;
        internal const int PARAM_FILL_STYLE = 9;
        internal const int PARAM_FORE_COLOR = 10;
        internal const int PARAM_BACKGROUND = 11;
        internal const int PARAM_DATA_FORMAT = 12;
        internal const int PARAM_FONT = 13;
        internal const int PARAM_BORDERS = 14;
        internal const int PARAM_DEFAULT = 15;
        /// <summary>
        /// The same codes under the names that RowStyle and ColumnStyle use.
        /// </summary>
        internal const int PARAMETER_BORDER_BOTTOM_LINE_COLOR = StyleParameter.BottomLineColor;
        internal const int PARAMETER_BORDER_BOTTOM_LINE_STYLE = StyleParameter.BottomLineStyle;
        internal const int PARAMETER_BORDER_DIAGONAL = StyleParameter.Diagonal;
        internal const int PARAMETER_BORDER_LEFT_LINE_COLOR = StyleParameter.LeftLineColor;
        internal const int PARAMETER_BORDER_LEFT_LINE_STYLE = StyleParameter.LeftLineStyle;
        internal const int PARAMETER_BORDER_RIGHT_LINE_COLOR = StyleParameter.RightLineColor;
        internal const int PARAMETER_BORDER_RIGHT_LINE_STYLE = StyleParameter.RightLineStyle;
        internal const int PARAMETER_BORDER_TOP_LINE_COLOR = StyleParameter.TopLineColor;
        internal const int PARAMETER_BORDER_TOP_LINE_STYLE = StyleParameter.TopLineStyle;
        internal const int PARAMETER_FONT_ATTRIBUTES = ExcelCellFont.PARAM_ATRIBUTES;
        internal const int PARAMETER_FONT_BOLD_STYLE = ExcelCellFont.PARAM_BOLD;
        internal const int PARAMETER_FONT_COLOR = ExcelCellFont.PARAM_COLOR;
        internal const int PARAMETER_FONT_FAMILY = ExcelCellFont.PARAM_FAMILY;
        internal const int PARAMETER_FONT_HEIGHT = ExcelCellFont.PARAM_HEIGHT;
        internal const int PARAMETER_FONT_NAME = ExcelCellFont.PARAM_NAME;
        internal const int PARAMETER_FONT_SCRIPT = ExcelCellFont.PARAM_SCRIPT;
        internal const int PARAMETER_FONT_UNDERLINE = ExcelCellFont.PARAM_UNDERLINE;
        /// <summary>
        /// From here on the aliases equal the PARAM_ codes above, so a subclass receives the same
        /// number whichever name the caller used.
        /// </summary>
        internal const int PARAMETER_BACKGROUND_COLOR = PARAM_BACKGROUND;
        internal const int PARAMETER_BORDERS = PARAM_BORDERS;
        internal const int PARAMETER_CELL_DATA_FORMAT = PARAM_DATA_FORMAT;
        internal const int PARAMETER_PATTERN_FILL_STYLE = PARAM_FILL_STYLE;
        internal const int PARAMETER_FONT = PARAM_FONT;
        internal const int PARAMETER_PATTERN_FORE_COLOR = PARAM_FORE_COLOR;
        internal const int PARAMETER_HORIZONTAL_ALIGNMENT = PARAM_H_ALIGNMENT;
        internal const int PARAMETER_HIDDEN = PARAM_HIDDEN;
        internal const int PARAMETER_INDENT = PARAM_INDENT;
        internal const int PARAMETER_LOCKED = PARAM_LOCKED;
        internal const int PARAMETER_ROTATION = PARAM_ROTATION;
        internal const int PARAMETER_SHRINK_TO_FIT = PARAM_SHRINK_TO_FIT;
        internal const int PARAMETER_STRING_FORMAT = PARAM_STRING_FORMAT;
        internal const int PARAMETER_VERTICAL_ALIGNMENT = PARAM_V_ALIGNMENT;
        internal const int PARAMETR_WRAP_TEXT = PARAM_WRAP_TEXT;
        #endregion

        #region ПРИВАТНЫЕ ПОЛЯ

        /// <summary>
        /// The border and font objects belong to this style. Each constructor creates them with
        /// this style as owner, and the Borders and Font setters point an assigned object's style
        /// field back here.
        /// </summary>
        internal ExcelCellBorder borders;
        internal ExcelCellFont font;
        internal TypeOfHAlignment hAlignment;
        internal TypeOfVAlignment vAlignment;
        /// <summary>
        /// Flags are stored as bytes. The boolean getters treat only 1 as true, and the setters
        /// write 1 or 0.
        /// </summary>
        internal byte locked;
        internal string stringFormat;
        /// <summary>
        /// Rotation is stored encoded: 0 to 90 for angles 0 to 90, 91 to 180 for angles -1 to -90,
        /// and 255 for vertical text. The Rotation property converts between this encoding and
        /// signed degrees.
        /// </summary>
        internal int rotation;
        internal byte hidden;
        internal byte wrapText;
        internal int indent;
        internal byte shrinkToFit;
        internal TypeOfFillPattern patternFillStyle;
        internal System.Drawing.Color patternForeColor;
        internal System.Drawing.Color backgroundColor;
        /// <summary>
        /// This value is derived from stringFormat and has no public setter. It is refreshed
        /// whenever StringFormat is assigned.
        /// </summary>
        internal TypeOfCellDataFormat cellDataFormat;

        internal short indXF;
        internal short indFont;
        internal short indFormat;

        internal bool isMerged;

        #endregion


		#region КОНСТРУКТОРЫ / ДЕСТРУКТОРЫ

        /// <summary>
        /// х.1. По умолчанию создавается стиль с параметрами по умолчанию
        /// </summary>
        public ExcelStyle()
        {
            // Font and borders are created first because the font defaults below are written into
            // the new font object.
            this.font = new ExcelCellFont(this);
            this.borders = new ExcelCellBorder(this);

            this.backgroundColor = ColorPalette.KnownColor_Window;
            this.patternFillStyle = TypeOfFillPattern.None;
            this.patternForeColor = ColorPalette.KnownColor_ActiveBorder;

            // These defaults must stay in step with the checks in the IsDefaultStyle getter and
            // the values its setter writes, or a newly built style would not report itself as
            // default.
            font._BoldStyle = 400;
            font._Color = ColorPalette.KnownColor_WindowText;
            font._Height = 200;
            font._Atributes = 0;
            font._Script = TypeOfScript.None;
            font._Underline = TypeOfUnderline.None;
            font._Name = "Arial Cyr";

            // Fields are set directly instead of through properties, so construction fires no
            // ToMakeChanges calls. cellDataFormat is not assigned here and keeps its type's
            // default value.
            this.hAlignment = TypeOfHAlignment.General;
            this.vAlignment = TypeOfVAlignment.Bottom;

            this.locked     = 1;
            this.stringFormat = "";
            this.rotation   = 0;
            this.hidden     = 0;
            this.wrapText   = 0;
            this.indent     = 0;
            this.shrinkToFit = 0;
        }

        /// <summary>
        /// х.2. При чтении файла создается список стилей, которые читаю так же, как они 
        /// хранились в файле (а читаю записи XF файла)
        /// </summary>
        internal ExcelStyle(XF xf)
        {
            isMerged = false;
            // Border and font settings are taken from the XF record and its font item, and the new
            // objects are owned by this style.
            borders = new ExcelCellBorder(this, xf);
            font = new ExcelCellFont(xf.FontItem, this);
            hAlignment = (TypeOfHAlignment)xf.HAlignment;
            vAlignment = (TypeOfVAlignment)xf.VAlignment;
            patternFillStyle = (TypeOfFillPattern)xf.PatternFill;
            backgroundColor = xf.BackGroundColor;
            patternForeColor = xf.PatternForeColor;
            rotation = xf.Rotation;
            stringFormat = xf.FormatString;
            // Only the first section of the format string, before any ';', decides the data
            // format: for "0.00;-0.00" the type comes from "0.00". xf.FormatString must be
            // non-null here, since Split is called on it.
            cellDataFormat = BasicExcelCell.GetFormatType(stringFormat.Split(';')[0]);
            locked = xf.Locked;
            hidden = xf.Hidden;
            wrapText = xf.Wrapped;
            indent = xf.Indent;
            shrinkToFit = xf.ShrinkToFit;
        }

        /// <summary>
        /// х.3. При копировании листа создается стиль, который является копией соответствующего 
        /// стиля "prototip"
        /// </summary>
        /// <param name="prototip"> стиль-протип </param>
        public ExcelStyle(ExcelStyle prototip)
        {
            // isMerged is reset instead of copied, so a copied style starts unmerged whatever the
            // prototype holds.
            this.isMerged = false;
            this.backgroundColor = prototip.backgroundColor;
            // Border and font objects are newly constructed from the prototype's and owned by this
            // style, so the copy does not hold the prototype's instances. indXF, indFont and
            // indFormat are not carried over.
            this.borders = new ExcelCellBorder(this, prototip.borders);
            this.font = new ExcelCellFont(prototip.font, this);
            this.hAlignment = prototip.hAlignment;
            this.hidden = prototip.hidden;
            this.indent = prototip.indent;
            this.locked = prototip.locked;
            this.patternFillStyle = prototip.patternFillStyle;
            this.patternForeColor = prototip.patternForeColor;
            this.rotation = prototip.rotation;
            this.shrinkToFit = prototip.shrinkToFit;
            this.stringFormat = prototip.stringFormat;
            this.cellDataFormat = prototip.cellDataFormat;
            this.vAlignment = prototip.vAlignment;
            this.wrapText = prototip.wrapText;
        }
		#endregion


		#region МЕТОДЫ
        /// <summary>
        /// х.4. МЕТОД, который ВЫЗЫВАЕТСЯ в ПРИСВАИВАТЕЛЬНЫХ КЛАССАХ, НАСЛЕДУЕМЫХ ОТ 
        /// ExcelStyle. Вызывается членами класса ExcelStyle при установке членов 
        /// конкретного стиля (т.е. для Бордеров, лі тепер еще и для Шрифта)
        /// </summary>
        /// <param name="changed"> стиль, к которому применяется изменение </param>
        /// <param name="parameter"> параметр (свойство стиля), которой изменяется </param>
        internal virtual void ToMakeChanges(ExcelCellBorder changed, int parameter)
        {
        }

        /// <summary>
        /// х.5. МЕТОД, который ВЫЗЫВАЕТСЯ В ПРИСВАИВАТЕЛЬНЫХ КЛАССАХ, НАСЛЕДУЕМЫХ ОТ 
        /// ExcelStyle. Вызывается членами класса ExcelStyle при установке членов 
        /// конкретного стиля (т.е. для Бордеров, лі тепер еще и для Шрифта)
        /// </summary>
        /// <param name="changed"> стиль, к которому применяется изменение </param>
        /// <param name="parameter"> параметр (свойство стиля), которой изменяется </param>
        internal virtual void ToMakeChanges(ExcelCellFont changed, int parameter)
        {
        }

        /// <summary>
        /// х.6. МЕТОД, который ВЫЗЫВАЕТСЯ в ПРИСВАИВАТЕЛЬНЫХ КЛАССАХ, НАСЛЕДУЕМЫХ ОТ 
        /// ExcelStyle. Вызывается членами класса ExcelStyle при установке членов 
        /// конкретного стиля 
        /// </summary>
        /// <param name="parameter"> параметр (свойство стиля), которое изменяется </param>
        internal virtual void ToMakeChanges(int parameter)
        {
        }
		#endregion


		#region СВОЙСТВА

        /// <summary>
        /// х.7. Свойство Borders 
        /// </summary>
        public ExcelCellBorder Borders
        {
            get
            {
                return this.borders;
            }
            set
            {
                // The assigned object's owner is set to this style before notifying, so passing
                // null throws at the next line. If one border object is assigned to two styles,
                // its owner is whichever style received it last.
                this.borders = value;
                this.borders.style = this;
                this.ToMakeChanges(PARAM_BORDERS);
            }
        }

        /// <summary>
        /// х.8. Свойство Font 
        /// </summary>
        public ExcelCellFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                // This follows the same pattern as Borders: the font is re-owned by this style,
                // then PARAM_FONT is reported.
                this.font = value;
                this.font.style = this;
                this.ToMakeChanges(PARAM_FONT);
            }
        }

        /// <summary>
        /// х.9. Свойство HorizontalAlignment 
        /// </summary>
        public TypeOfHAlignment HorizontalAlignment
        {
            get
            {
                return this.hAlignment;
            }
            set
            {
                // Each setter stores first and notifies second, so an override of ToMakeChanges
                // already sees the new value.
                this.hAlignment = value;
                this.ToMakeChanges(PARAM_H_ALIGNMENT);
            }
        }

        /// <summary>
        /// х.10. Свойство VerticalAlignment 
        /// </summary>
        public TypeOfVAlignment VerticalAlignment
        {
            get
            {
                return this.vAlignment;
            }
            set
            {
                this.vAlignment = value;
                this.ToMakeChanges(PARAM_V_ALIGNMENT);
            }
        }

        /// <summary>
        /// х.11. Свойство Locked
        /// </summary>
        public bool Locked
        {
            get
            {
                // Only a stored 1 reads as locked. Any other byte value, including one taken from
                // an XF record, reads as false.
                if (locked != 1)
                {
                    return false;
                }
                return true;
            }
            set
            {
                locked = (byte)(value ? 1 : 0);
                this.ToMakeChanges(PARAM_LOCKED);
            }
        }

        /// <summary>
        /// х.12. Свойство StringFormat
        /// </summary>
        public string StringFormat
        {
            get
            {
                return this.stringFormat;
            }
            set
            {
                this.stringFormat = value;
                // The data format type is recomputed from the whole string before ToMakeChanges
                // runs, so CellDataFormat is already current when the notification arrives.
                this.cellDataFormat = BasicExcelCell.GetFormatType(stringFormat);
                this.ToMakeChanges(PARAM_STRING_FORMAT);
            }
        }

        /// <summary>
        /// х.13. Свойство CellDataFormat 
        /// </summary>
        public TypeOfCellDataFormat CellDataFormat
        {
            get
            {
                // This property is read-only. The type changes only through StringFormat, the
                // constructors or the IsDefaultStyle setter.
                return cellDataFormat;
            }
        }

        /// <summary>
        /// х.14. Свойство Rotation
        /// </summary>
        public int Rotation
        {
            get
            {
                int degree = this.rotation;
                // Stored values above 90, except 255, are negative angles: a stored 135 gives
                // -(135 - 90) = -45. Values 0 to 90, and 255, come back unchanged.
                if (rotation > 90 && rotation != 255)
                {
                    degree = rotation - 90;
                    degree = -degree;
                }
                return degree;
            }
            set
            {
                // The setter accepts -90 to 90 or 255. Anything else, such as 91 or -91, throws
                // ArgumentException before any field changes.
                if ((value < -90 | value > 90) & value != 255)
                {
                    throw new System.ArgumentException("Incorrect degree of rotation.");
                }

                // A negative angle is stored as 90 plus its size: -30 becomes 120, which the
                // getter turns back into -30.
                if (value < 0)
                {
                    value = 90 + System.Math.Abs(value);
                }
                this.rotation = value;
                this.ToMakeChanges(PARAM_ROTATION);
            }
        }

        /// <summary>
        /// х.15. Свойство IsVerticalText
        /// </summary>
        public bool IsVerticalText
        {
            get
            {
                // Text counts as vertical only when the stored rotation is exactly 255.
                if (rotation != 255)
                {
                    return false;
                }
                return true;
            }
            set
            {
                // Setting false writes 0, which discards any angle set before. Both this property
                // and Rotation report PARAM_ROTATION.
                rotation = value ? 255 : 0;
                this.ToMakeChanges(PARAM_ROTATION);
            }
        }

        /// <summary>
        /// х.16. Свойство WrapText  
        /// </summary>
        public bool WrapText
        {
            get
            {
                // As with Locked, only a stored 1 means wrapping is on.
                if (wrapText != 1)
                {
                    return false;
                }
                return true;
            }
            set
            {
                wrapText = (byte)(value ? 1 : 0);
                this.ToMakeChanges(PARAM_WRAP_TEXT);
            }
        }

        /// <summary>
        /// х.17. Свойство Hidden 
        /// </summary>
        public bool Hidden
        {
            get
            {
                if (hidden != 1)
                {
                    return false;
                }
                return true;
            }
            set
            {
                hidden = (byte)(value ? 1 : 0);
                this.ToMakeChanges(PARAM_HIDDEN);
            }
        }

        /// <summary>
        /// х.18. Свойство Indent
        /// </summary>
        internal int Indent
        {
            get
            {
                // There is no setter: the indent comes from an XF record or a prototype, and is 0
                // in a default style.
                return this.indent;
            }
        }

        /// <summary>
        /// х.19. Свойство PatternFillStyle
        /// </summary>
        public TypeOfFillPattern PatternFillStyle
        {
            get
            {
                return patternFillStyle;
            }
            set
            {
                // Fill style, pattern color and background color are set independently. HtmlCell
                // reads all three together to pick the background it displays.
                patternFillStyle = value;
                this.ToMakeChanges(PARAM_FILL_STYLE);
            }
        }

        /// <summary>
        /// х.20. Свойство PatternForeColor
        /// </summary>
        public System.Drawing.Color PatternForeColor
        {
            get
            {
                return this.patternForeColor;
            }
            set
            {
                this.patternForeColor = value;
                this.ToMakeChanges(PARAM_FORE_COLOR);
            }
        }

        /// <summary>
        /// х.21. Свойство BackgroundColor
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                this.backgroundColor = value;
                this.ToMakeChanges(PARAM_BACKGROUND);
            }
        }

        /// <summary>
        /// х.22. Свойство IsDefaultStyle
        /// </summary>
        public bool IsDefaultStyle
        {
            get
            {
                // The getter returns false at the first field that differs, so every border side,
                // the fill, the font, alignment, protection, format, rotation, wrapping, indent
                // and shrink flag must match. cellDataFormat and isMerged are not checked.
                if (this.borders.BottomLineColor != ColorPalette.GetColor(0)) return false;
                if (this.borders.BottomLineStyle != 0) return false;
                if (this.borders.Diagonal != 0) return false;
                if (this.borders.DiagonalLineColor != ColorPalette.GetColor(0)) return false;
                if (this.borders.DiagonalLineStyle != 0) return false;
                if (this.borders.LeftLineColor != ColorPalette.GetColor(0)) return false;
                if (this.borders.LeftLineStyle != 0) return false;
                if (this.borders.RightLineColor != ColorPalette.GetColor(0)) return false;
                if (this.borders.RightLineStyle != 0) return false;
                if (this.borders.TopLineColor != ColorPalette.GetColor(0)) return false;
                if (this.borders.TopLineStyle != 0) return false;
                // Colors here are compared by Color equality against ColorPalette.GetColor
                // entries, while the constructor and the setter assign ColorPalette.KnownColor_
                // values. The two sources must agree for a fresh or reset style to read as
                // default.
                if (this.backgroundColor != ColorPalette.GetColor(65)) return false;
                if (this.patternFillStyle != 0) return false;
                if (this.patternForeColor != ColorPalette.GetColor(64)) return false;
                if (this.Font._BoldStyle != 400) return false;
                // Only the font color is compared by ToArgb, so a named color and an unnamed one
                // with the same ARGB value match. System.Drawing.Color equality would also compare
                // how each color was created.
                if (this.Font._Color.ToArgb() != ColorPalette.GetColor(32767).ToArgb()) return false;
                if (this.Font._Height != 200) return false;
                if (this.Font._Atributes != 0) return false;
                if (this.Font._Script != 0) return false;
                if (this.Font._Underline != 0) return false;
                if (this.Font._Name != "Arial Cyr") return false;
                if (this.hAlignment != 0) return false;
                if (this.vAlignment != TypeOfVAlignment.Bottom) return false;
                if (this.locked != 1) return false;
                if (this.stringFormat != "") return false;
                if (this.rotation != 0) return false;
                if (this.hidden != 0) return false;
                if (this.wrapText != 0) return false;
                if (this.indent != 0) return false;
                if (this.shrinkToFit != 0) return false;

                return true;
            }
            set
            {
                // The assigned value is not read: setting true or false both restore every
                // default. Borders go through the border object's own properties, the font through
                // its underscore fields, and everything else through this style's fields.
                this.borders.BottomLineColor = ColorPalette.KnownColor_ActiveBorder;
                this.borders.BottomLineStyle = TypeOfBorderLine.None;
                this.borders.Diagonal = TypeOfDiagonal.None;
                this.borders.DiagonalLineColor = ColorPalette.KnownColor_ActiveBorder;
                this.borders.DiagonalLineStyle = TypeOfBorderLine.None;
                this.borders.LeftLineColor = ColorPalette.KnownColor_ActiveBorder;
                this.borders.LeftLineStyle = TypeOfBorderLine.None;
                this.borders.RightLineColor = ColorPalette.KnownColor_ActiveBorder;
                this.borders.RightLineStyle = TypeOfBorderLine.None;
                this.borders.TopLineColor = ColorPalette.KnownColor_ActiveBorder;
                this.borders.TopLineStyle = TypeOfBorderLine.None;
                this.backgroundColor = ColorPalette.KnownColor_Window;
                this.patternFillStyle = TypeOfFillPattern.None;
                this.patternForeColor = ColorPalette.KnownColor_ActiveBorder;
                this.Font._BoldStyle = 400;
                this.Font._Color = ColorPalette.KnownColor_WindowText;
                this.Font._Height = 200;
                this.Font._Atributes = 0;
                this.Font._Script = TypeOfScript.None;
                this.Font._Underline = TypeOfUnderline.None;
                this.Font._Name = "Arial Cyr";
                this.hAlignment = TypeOfHAlignment.General;
                this.vAlignment = TypeOfVAlignment.Bottom;
                this.locked = 1;
                this.stringFormat = "";
                // Unlike the default constructor, the reset also sets cellDataFormat, to match the
                // empty string format.
                this.cellDataFormat = TypeOfCellDataFormat.General;
                this.rotation = 0;
                this.hidden = 0;
                this.wrapText = 0;
                this.indent = 0;
                this.shrinkToFit = 0;
                // A single PARAM_DEFAULT notification covers the whole reset. The fields of this
                // style assigned above send none of their own.
                this.ToMakeChanges(PARAM_DEFAULT);
            }
        }
        #endregion
    }
}
