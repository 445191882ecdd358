using System;
using System.Drawing;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Objeto que representa a fonte de uma célula.
    /// </summary>
    public class ExcelCellFont
    {
        internal ExcelStyle style;
        /// <summary>
        /// Codes passed to style.ToMakeChanges so the owning style knows which property changed.
        /// </summary>
        internal const int PARAM_HEIGHT   = 0;
        internal const int PARAM_ATRIBUTES= 1;
        internal const int PARAM_SCRIPT   = 2;
        internal const int PARAM_COLOR    = 3;
        internal const int PARAM_BOLD     = 4;
        internal const int PARAM_UNDERLINE= 5;
        internal const int PARAM_FAMILY   = 6;
        internal const int PARAM_NAME     = 7;
        #region classes internas
        /// <summary>
        /// _Height is in twentieths of a point, so 220 is 11 pt. In _Atributes, bit 2 is italic and
        /// bit 8 is strikeout.
        /// </summary>
        internal short _Height;
        internal short _Atributes;
        internal TypeOfScript _Script;
        internal Color _Color;
        internal short _BoldStyle;
        internal TypeOfUnderline _Underline;
        internal byte _Family;
        internal byte _CharSet;
        internal byte _Reserved;
        internal string _Name;
        #endregion

        #region construtores internos
        /// <summary>
        /// Cria uma nova instância de <c>ExcelCellFont</c>
        /// </summary>
        internal ExcelCellFont(ExcelStyle style)
        {
            // This font uses the caller's style, and style.font is not pointed back at this font
            // here.
            this.style = style;

            _Height    = 220;	        // Font size multiplied by 20
            _Atributes = (0);	        // Font attribute
            _Script    = TypeOfScript.None;
            _Color     = ColorPalette.KnownColor_WindowText;
            _BoldStyle = 400;	        // See Bold excel dosc
            _Underline = TypeOfUnderline.None;
            _Family    = 0;	            // Font family name
            _CharSet   = 204;	        // Font Character set
            _Reserved  = 11;	        // Reserved
            _Name      = "Calibri";	    // the name of font       
        }

        /// <summary>
        /// Cria uma nova instância de <c>ExcelCellFont</c>
        /// </summary>
        internal ExcelCellFont()
            {
                // A new style that points back to this font, so the property setters have a style
                // to notify.
                style      = new ExcelStyle();
                style.font = this;

                _Height    = 220;	        // Font size multiplied by 20
                _Atributes = (0);	        // Font attribute
                _Script    = TypeOfScript.None;
                _Color     = ColorPalette.KnownColor_WindowText;
                _BoldStyle = 400;	        // See Bold excel dosc
                _Underline = TypeOfUnderline.None;
                _Family    = 0;	            // Font family name
                _CharSet   = 204;	        // Font Character set
                _Reserved  = 11;            // Reserved
                _Name      = "Calibri";     // Font name      
            }

        /// <summary>
        /// Cria uma nova instância de <c>ExcelCellFont</c>
        /// </summary>
        /// <param name="prototype">O protótipo a ser clonado</param>
        internal ExcelCellFont(ExcelCellFont prototype, ExcelStyle style)
        {
            // Copies every field from the prototype but attaches the given style instead of the
            // prototype's.
            this.style = style;
            _Height = prototype._Height;
            _Atributes = prototype._Atributes;
            _Color = prototype._Color;
            _Script = prototype._Script;
            _BoldStyle = prototype._BoldStyle;
            _Underline = prototype._Underline;
            _Family = prototype._Family;
            _CharSet = prototype._CharSet;
            _Reserved = prototype._Reserved;
            _Name = prototype._Name;
        }

        /// <summary>
        /// Cria uma nova instância de <c>ExcelCellFont</c>
        /// </summary>
        /// <param name="prototype">O protótipo a ser clonado</param>
        internal ExcelCellFont(ExcelCellFont prototype)
        {
            // The copy shares the prototype's style object, so its setters notify that same style.
            style = prototype.style;
            _Height = prototype._Height;
            _Atributes = prototype._Atributes;
            _Color = prototype._Color;
            _Script = prototype._Script;
            _BoldStyle = prototype._BoldStyle;
            _Underline = prototype._Underline;
            _Family = prototype._Family;
            _CharSet = prototype._CharSet;
            _Reserved = prototype._Reserved;
            _Name = prototype._Name;
        }
        #endregion

        #region Construtores públicos

        /// <summary>
        /// Cria uma nova instância de <c>ExcelCellFont</c>
        /// </summary>
        /// <param name="Name">Nome da fonte</param>
        /// <param name="Size">Tamanho da fonte</param>
        /// <param name="FontColor">Cor da fonte</param>
        public ExcelCellFont          (String Name, int Size, Color FontColor)
        {
            // The style must exist before Size is assigned, because the Size setter calls
            // style.ToMakeChanges.
            style = new ExcelStyle();
            style.font = this;

            // The int is narrowed to short before the setter multiplies it by 20. See Size for the
            // range.
            this.Size  = (short)Size;   // Font size
            _Atributes = (0);			// Font attribute
            _Script    = TypeOfScript.None;
            _Color     = FontColor;
            _BoldStyle = 400;			// See Bold excel dosc

            _Underline = TypeOfUnderline.None;
            _Family    = 0;			// Font family name
            _CharSet   = 204;			// Font Character set
            _Reserved  = 11;			// reserved  
            _Name      = Name;			// the name of font       
        }

        /// <summary>
        /// Cria uma nova instância de <c>ExcelCellFont</c>
        /// </summary>
        /// <param name="Name">Nome da fonte</param>
        /// <param name="Size">Tamanho da fonte</param>
        /// <param name="FontColor">Cor da fonte</param>
        /// <param name="Bold">Negrito</param>
        /// <param name="Italic">Itálico</param>
        /// <param name="Strikeout">Tachado</param>
        /// <param name="Script">Indica se a fonte é sobrescrita ou subscrita</param>
        /// <param name="Underline">Estilo do sublinhado</param>
        public ExcelCellFont        (string                 Name,
                                     int                    Size,
                                     Color                  FontColor,
                                     bool                   Bold,
                                     bool                   Italic,
                                     bool                   Strikeout,
                                     TypeOfScript           Script,
                                     TypeOfUnderline        Underline)
        {
            // Created first for the same reason: every setter below notifies style.
            style = new ExcelStyle();
            style.font = this;

            // Only the listed values are set, so _Family, _CharSet and _Reserved stay 0, unlike in
            // the other constructors. _Atributes starts at 0, and Italic and Strikeout build it up
            // from there.
            _Name = Name;
            this.Size = (short)Size;
            _Color = FontColor;
            this.Bold = Bold;
            this.Italic = Italic;
            _Script = Script;
            this.Strikeout = Strikeout;
            this.Underline = Underline;
        }
        #endregion

        #region propriedades
        /// <summary>
        /// Tamanho da fonte medido em pontos.
        /// </summary>
        public short                Size
            {
                get
                    {
                        // Integer division: a stored height of 230 reads back as 11, not 11.5.
                        return (short)(_Height / ExcelRow.TWIPS_PER_POINT);
                    }
                set
                    {
                        // Stored as points × 20, so 12 becomes 240. The product is cast to short,
                        // so sizes above 1638 wrap around.
                        _Height = (short)(value * ExcelRow.TWIPS_PER_POINT);
                        style.ToMakeChanges(this, PARAM_HEIGHT);
                    }
            }

        /// <summary>
        /// Define ou retorna a cor da fonte.
        /// </summary>
        public Color        Color
            {
                get
                    {
                        return _Color;
                    }
                set
                    {
                        _Color = value;
                        style.ToMakeChanges(this, PARAM_COLOR);
                    }
            }

        //  Determines whether is bold font.

        /// <summary>
        /// Determina ou retorna se a fonte é em negrito.
        /// </summary>
        public bool             Bold
            {
                get
                    {
                        // Only a weight of exactly 700 reads as bold. Any other weight reads as
                        // false.
                        return _BoldStyle == 700 ? true : false;
                    }
                set
                    {
                        _BoldStyle = (short)(value ? 700 : 400);
                        style.ToMakeChanges(this, PARAM_BOLD);
                    }
            }

        // Determines whether is italic font.

        /// <summary>
        /// Determina ou retorna se a fonte é em itálico.
        /// </summary>
        public bool             Italic
            {
                get
                    {
                        return ((_Atributes & 2) >>1) == 1 ? true : false;
                    }
                set
                    {
                        // Clearing keeps only bit 8, so strikeout survives. Setting ORs in bit 2.
                        _Atributes = (short)(value ? (_Atributes | 2) : (_Atributes & 8));

                        if (value) _Atributes |= 2;
                        else _Atributes &= 8;
					
                        style.ToMakeChanges(this, PARAM_ATRIBUTES);
                    }
            }

        // Determines whether is crossed font.

        /// <summary>
        /// Determina ou retorna se a fonte é tachada.
        /// </summary>
        public bool             Strikeout
            {
                get
                    {
                        return ((_Atributes & 8) >> 3) == 1 ? true : false;
                    }
                set
                    {
                        // Clearing keeps only bit 2, so italic survives. Setting ORs in bit 8.
                        _Atributes = (short)(value ? (_Atributes | 8) : (_Atributes & 2));

                        style.ToMakeChanges(this, PARAM_ATRIBUTES);
                    }
            }

        //  The name of the font

        /// <summary>
        /// Determina ou retorna o nome da fonte.
        /// </summary>
        public string           Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                style.ToMakeChanges(this, PARAM_NAME);
            }
        }

        // Determines if the font is superscript.

        /// <summary>
        /// Determina ou retorna se a fonte é sobrescrita.
        /// </summary>
        public bool             Superscript
            {
                get
                    {
                        return _Script == TypeOfScript.Superscript ? true : false;
                    }
                set
                    {
                        // Superscript and subscript share one field. True replaces subscript.
                        // False resets to None only when subscript is not set, so false never
                        // clears subscript.
                        if (value)
                            _Script = TypeOfScript.Superscript;
                        if (!value & !Subscript)
                            _Script = TypeOfScript.None;

                        style.ToMakeChanges(this, PARAM_SCRIPT);
                    }
            }

        // Determines whether the font is subscript.

        /// <summary>
        /// Determina ou retorna se a fonte é subscrita.
        /// </summary>
        public bool             Subscript
            {
                get
                    {
                        return _Script == TypeOfScript.Subscript ? true : false;

                    }
                set
                    {
                        // Mirror of Superscript: true overrides superscript, and false leaves
                        // superscript in place.
                        if (value)
                            _Script = TypeOfScript.Subscript;
                        if (!value & !Superscript)
                            _Script = TypeOfScript.None;

                        style.ToMakeChanges(this, PARAM_SCRIPT);
                    }
            }
        // Determines the style of underline


        /// <summary>
        /// Determina ou retorna o estilo do sublinhado da fonte.
        /// </summary>
        public TypeOfUnderline Underline
            {
                get
                    {
                        return _Underline;
                    }
                set
                    {
                        _Underline = value;
                        style.ToMakeChanges(this, PARAM_UNDERLINE);
                    }

            }
        #endregion

        #region métodos internos
        internal string CreateTagFont()
        {
            StringBuilder resultado = new StringBuilder();

            resultado.Append("<font>");
            // Child elements are written in a fixed order: b, i, u, vertAlign, strike, sz, color,
            // name, family, charset.
            if (Bold) resultado.Append("<b />");
            if (Italic) resultado.Append("<i />");
            if (Underline != TypeOfUnderline.None)
            {
                // A TypeOfUnderline value other than the four listed writes no u element.
                switch (_Underline)
                {
                    case TypeOfUnderline.Double:
                        resultado.Append("<u val=\"double\" />");
                        break;
                    case TypeOfUnderline.DoubleAccounting:
                        resultado.Append("<u val=\"doubleAccounting\" />"); break;
                    case TypeOfUnderline.Single:
                        resultado.Append("<u val=\"single\" />");
                        break;
                    case TypeOfUnderline.SingleAccounting:
                        resultado.Append("<u val=\"singleAccounting\" />");
                        break;
                }
            }

            if (_Script != TypeOfScript.None)
            {
                switch (_Script)
                {
                    case TypeOfScript.Subscript:
                        resultado.Append("<vertAlign val=\"subscript\" />");
                        break;
                    case TypeOfScript.Superscript:
                        resultado.Append("<vertAlign val=\"superscript\" />");
                        break;
                }
            }

            if (Strikeout)
                resultado.Append("<strike />");

            resultado.Append("<sz val=\"" + Size.ToString() + "\" />");
            // Hex of the ARGB value with alpha in the high byte, so opaque red gives "FFFF0000".
            resultado.Append("<color rgb=\"" + _Color.ToArgb().ToString("X") + "\" />");
            resultado.Append("<name val=\"" + _Name + "\" />");
            // Family and charset are written as fixed values, and _Family and _CharSet are not
            // read here.
            resultado.Append("<family val=\"2\" /><charset val=\"204\" /></font>");

            return (resultado.ToString());
        }

        /// <summary>
        /// Same run properties as CreateTagFont, but without an enclosing element. The name goes
        /// under rFont, and family and charset are fixed at 1.
        /// </summary>
        internal String CreateTagRichFont()
        {
            StringBuilder resultado = new StringBuilder();

            if (Bold) resultado.Append("<b />");
            if (Italic) resultado.Append("<i />");
            if (Underline != TypeOfUnderline.None)
            {
                switch (_Underline)
                {
                    case TypeOfUnderline.Double:
                        resultado.Append("<u val=\"double\" />");
                        break;
                    case TypeOfUnderline.DoubleAccounting:
                        resultado.Append("<u val=\"doubleAccounting\" />"); break;
                    case TypeOfUnderline.Single:
                        resultado.Append("<u val=\"single\" />");
                        break;
                    case TypeOfUnderline.SingleAccounting:
                        resultado.Append("<u val=\"singleAccounting\" />");
                        break;
                }
            }

            if (_Script != TypeOfScript.None)
            {
                switch (_Script)
                {
                    case TypeOfScript.Subscript:
                        resultado.Append("<vertAlign val=\"subscript\" />");
                        break;
                    case TypeOfScript.Superscript:
                        resultado.Append("<vertAlign val=\"superscript\" />");
                        break;
                }
            }

            if (Strikeout)
                resultado.Append("<strike />");

            resultado.Append("<sz val=\"" + Size.ToString() + "\" />");
            resultado.Append("<color rgb=\"" + _Color.ToArgb().ToString("X") + "\" />");
            resultado.Append("<rFont val=\"" + _Name + "\" />");
            resultado.Append("<family val=\"1\" /><charset val=\"1\" />");

            return (resultado.ToString());
        }

        #endregion

        #region métodos públicos

        /// <summary>
        /// Compares attributes, weight, colour, height, name, script and underline. _Family,
        /// _CharSet, _Reserved and style are not compared.
        /// </summary>
        public static bool operator== (ExcelCellFont lhs, ExcelCellFont rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            // Cast to object so this null check does not call back into this operator.
            if ((object)lhs == null || (object)rhs == null) return false;

            if (lhs._Atributes != rhs._Atributes) return false;
            if (lhs._BoldStyle != rhs._BoldStyle) return false;
            // Color equality also compares the name and known-colour state. A named colour and the
            // same ARGB value built with FromArgb are therefore unequal.
            if (lhs._Color != rhs._Color) return false;
            if (lhs._Height != rhs._Height) return false;
            if (lhs._Name != rhs._Name) return false;
            if (lhs._Script != rhs._Script) return false;
            if (lhs._Underline != rhs._Underline) return false;

                return true;
        }

        public static bool operator != (ExcelCellFont lhs, ExcelCellFont rhs)
        {
            // Defined as the negation of ==, so the two operators always agree.
            if (lhs == rhs) return false; 
            return true;
        }

        public override bool  Equals(System.Object obj)
        {
            ExcelCellFont teste;
            
            try
            {
                // A non-font object makes the cast throw, which yields false. Null casts without
                // error and is then unequal, because this is not null.
                teste = (ExcelCellFont)obj;
            }
            catch (System.Exception )
            {
                return false;
            }

            return this == teste;
        }

        public override int GetHashCode()
        {
            // Built from the fields that == compares, so equal fonts hash alike.
            return _Atributes ^ (_BoldStyle << 8) ^ _Color.GetHashCode() ^ (_Height << 16) ^ (_Name == null ? 0 : _Name.GetHashCode()) ^ ((int)_Script << 4) ^ ((int)_Underline << 12);
        }

        #endregion
    }
}
