/*
 * Turns font definitions into ExcelCellFont objects, either from a binary BIFF font record or from
 * XML font elements. The binary reader takes fields in a fixed order from the record's data stream
 * and wraps any failure in ExcelDataFormatException. The XML reader starts from defaults and
 * changes them for each child element it finds, throwing on unknown children or values. The third
 * overload walks a fonts element and hands each parsed font to the collection.
 */
using System;
using System.Globalization;
using System.IO;

using Docs.Services;

namespace Docs.Excel
{
    //Read Information from the Font Record.
    class FontReader
    {
        //Read Information from the Font Record.
        public static ExcelCellFont Read(GenericBiff Biff)
        {
            ExcelCellFont font = new ExcelCellFont();
            try
            {
                // Fields are read in record order; reading one out of place would shift every
                // later field.
                BinaryReader Reader = new BinaryReader(Biff.GetDataStream());

                font._Height = Reader.ReadInt16();
                font._Atributes = Reader.ReadInt16();
                try
                {
                    // A color index the palette does not know falls back to the window text color
                    // instead of failing the whole font.
                    font._Color = ColorPalette.GetColor(Reader.ReadInt16());
                }
                catch (ExcelIndexException)
                {
                    font._Color = ColorPalette.KnownColor_WindowText;
                }
                font._BoldStyle = Reader.ReadInt16();
                font._Script = (TypeOfScript)Reader.ReadInt16();
                font._Underline = (TypeOfUnderline)Reader.ReadByte();
                font._Family = Reader.ReadByte();
                font._CharSet = Reader.ReadByte();
                font._Reserved = Reader.ReadByte();
                // This byte gives the name's length, which ReadComplexString uses to read the name
                // that follows.
                Byte count = Reader.ReadByte();                  //Count of written symbol or pair symbol in the fonts name.
                font._Name = StringFactory.ReadComplexString(Reader, count);
            }
            catch (Exception e)
            {
                // Any failure, including a record too short for these reads, is rethrown as
                // ExcelDataFormatException with the cause kept inside.
                throw new ExcelDataFormatException("Invalid data of ExcelCellFont record.", e);
            }

            return font;
        }

        //Read information from the XmlFont and create ExcelCellFont.
        public static ExcelCellFont Read(XmlNode xmlFont)
        {
            ExcelCellFont font = new ExcelCellFont();
            // 0x0190 (400) stays unless a "b" child replaces it with 700.
            font._BoldStyle = 0x0190;
            while (!xmlFont.EndData)
            {
                XmlNode child = xmlFont.Next();
                switch (child.Name)
                {
                    case "b":
                        // The "b" element's attributes are not read, so any "b" child, whatever
                        // its val, gives 700.
                        font._BoldStyle = 700;
                        break;
                    case "charset": //val
                        XmlAttribute[] charset_attr = child.Attributes;
                        for (int i = 0; i < charset_attr.Length; i++)
                        {
                            if (charset_attr[i].Name == "val")
                            {
                                // Charset must fit a byte, 0 to 255, or the font is rejected.
                                if (!Byte.TryParse(charset_attr[i].Value, out font._CharSet))
                                    throw new ExcelDataFormatException("Incorrect value of \"charset\" element. val = " + charset_attr[i].Value + ".");
                            }
                        }
                        break;
                    case "color":   //rgb
                        // XmlColor.GetColor reads the color from the "color" element itself.
                        font._Color = XmlColor.GetColor(child);
                        break;
                    case "family":  //val
                        XmlAttribute[] family_attr = child.Attributes;
                        for (int i = 0; i < family_attr.Length; i++)
                        {
                            if (family_attr[i].Name == "val")
                            {
                                if (!Byte.TryParse(family_attr[i].Value, out font._Family))
                                    throw new ExcelDataFormatException("Incorrect value of \"family\" element. val = " + family_attr[i].Value + ".");
                            }
                        }
                        break;
                    case "i":
                        // Italic and strike set separate bits of _Atributes, so both can be
                        // present at once; as with "b", their val attribute is not read.
                        font._Atributes |= 0x02;  //0000 0000 0000 0010
                        break;
                    // rFont and name are handled the same; without a val attribute the name stays
                    // unset.
                    case "rFont":
                    case "name":    //val
                        XmlAttribute[] name_attr = child.Attributes;
                        for (int i = 0; i < name_attr.Length; i++)
                        {
                            if (name_attr[i].Name == "val")
                                font._Name = name_attr[i].Value;
                        }
                        break;
                    case "strike":
                        font._Atributes |= 0x08;   //0000 0000 0000 1000
                        break;
                    case "sz":      //val
                        NumberStyles style = NumberStyles.Any;
                        CultureInfo provider = new CultureInfo("en-US", false);
                        XmlAttribute[] sz_attr = child.Attributes;
                        for (int i = 0; i < sz_attr.Length; i++)
                        {
                            if (sz_attr[i].Name == "val")
                            {
                                Double size;
                                if (!Double.TryParse(sz_attr[i].Value, style, provider, out size))
                                    throw new ExcelDataFormatException("Incorrect value of \"sz\" element. val = " + sz_attr[i].Value + ".");
                                // Size is scaled by 20 and truncated to Int16, e.g. sz val="10.5"
                                // gives 210.
                                font._Height = (Int16)(size * 20);
                            }
                        }
                        break;
                    case "u":
                        // A "u" element without val means single underline; a val outside the five
                        // known values throws.
                        font._Underline = TypeOfUnderline.Single;
                        XmlAttribute[] u_attr = child.Attributes;
                        for (int i = 0; i < u_attr.Length; i++)
                        {
                            if (u_attr[i].Name == "val")
                            {
                                switch (u_attr[i].Value)
                                {
                                    case "single":
                                        {
                                            font._Underline = TypeOfUnderline.Single;
                                            break;
                                        }
                                    case "double":
                                        {
                                            font._Underline = TypeOfUnderline.Double;
                                            break;
                                        }
                                    case "singleAccounting":
                                        {
                                            font._Underline = TypeOfUnderline.SingleAccounting;
                                            break;
                                        }
                                    case "doubleAccounting":
                                        {
                                            font._Underline = TypeOfUnderline.DoubleAccounting;
                                            break;
                                        }
                                    case "none":
                                        {
                                            font._Underline = TypeOfUnderline.None;
                                            break;
                                        }
                                    default:
                                        throw new ExcelDataFormatException("Incorrect value of \"u\" element. val = " + u_attr[i].Value + ".");
                                }
                            }
                        }
                        break ;
                    case "vertAlign":
                        XmlAttribute[] vertAlign_attr = child.Attributes;
                        for (int i = 0; i < vertAlign_attr.Length; i++)
                        {
                            if (vertAlign_attr[i].Name == "val")
                            {
                                // baseline clears any earlier sub- or superscript setting.
                                switch (vertAlign_attr[i].Value)
                                {
                                    case "baseline":
                                        {
                                            font._Script = TypeOfScript.None;
                                            break;
                                        }
                                    case "subscript":
                                        {
                                            font._Script = TypeOfScript.Subscript;
                                            break;
                                        }
                                    case "superscript":
                                        {
                                            font._Script = TypeOfScript.Superscript;
                                            break;
                                        }
                                    default:
                                        throw new ExcelDataFormatException("Incorrect value of \"vertAligin\" element. val = " + vertAlign_attr[i].Value + ".");
                                }
                            }
                        }
                        break;
                    case "shadow":
                    case "outline":
                    case "extend":
                    case "condense":
                    case "scheme":
                        // These font elements are accepted and ignored; any other child throws.
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown child elements of font. Name of unknown child elements - " + child.Name + ".");
                }
            }
            return font;
        }

        //Read information from the XmlFont and add font to fontCollection.
        public static void Read(XmlNode fontsNode, ExcelCellFontCollection fonts)
        {
            // Every child must be a "font" element; each parsed font is added to the collection in
            // document order, with false as AddFont's second argument.
            while (!fontsNode.EndData)
            {
                XmlNode child = fontsNode.Next();

                if (child.Name != "font")
                    throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + child.Name);

                fonts.AddFont(Read(child), false);
            }
        }

    }
}
