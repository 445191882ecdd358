/*
 * Turns a color element of a spreadsheet style into a System.Drawing.Color by reading its
 * attributes in order, each one replacing or adjusting the color built so far. The result starts
 * as WindowText. auto resets it to that; indexed, rgb and theme replace it; tint adjusts whatever
 * value came before it, so tint must follow the attribute it modifies. A color element with no
 * attributes, an unknown attribute name, or a bad indexed, theme or tint value throws
 * ExcelDataFormatException.
 */
using System;
using System.Drawing;
using Docs.Services;
using System.Globalization;

namespace Docs.Excel
{
    class XmlColor
    {
        #region Методы

        public static Color GetColor(XmlNode colorTag)
        {
            Color color = ColorPalette.KnownColor_WindowText;
            // A fixed en-US culture makes tint parse with a dot as the decimal separator on any
            // machine; NumberStyles.Any also accepts signs, exponents and thousands separators, so
            // "-0.25" parses the same everywhere.
            CultureInfo ci = new CultureInfo("en-US", false);
            NumberStyles ns = NumberStyles.Any;

            if (colorTag.Attributes.Length <= 0)
                throw new ExcelDataFormatException(@"Not found attribute of color which contain data of color.");

            foreach (XmlAttribute currentAttribute in colorTag.Attributes)
            {
                switch (currentAttribute.Name)
                {
                    // auto ignores its value, so auto="0" also yields WindowText.
                    case "auto":
                        {
                            color = ColorPalette.KnownColor_WindowText;
                            break;
                        }
                    case "indexed":
                        {
                            short id;
                            // A value that is non-numeric or outside the Int16 range fails
                            // TryParse and throws before the palette lookup.
                            if (!Int16.TryParse(currentAttribute.Value, out id))
                                throw new ExcelDataFormatException(@"Incorrect value of indexed color. Value of indexed color = " + currentAttribute.Value + ".");

                            color = ColorPalette.GetColorFromIndex(id);
                            break;
                        }
                    case "rgb":
                        {
                            // Eight hex digits are AARRGGBB; for example FF4472C4 gives alpha 255,
                            // red 68, green 114, blue 196.
                            if (currentAttribute.Value.Length == 8)
                            {
                                int A = Convert.ToByte(currentAttribute.Value.Substring(0, 2), 16);
                                int R = Convert.ToByte(currentAttribute.Value.Substring(2, 2), 16);
                                int G = Convert.ToByte(currentAttribute.Value.Substring(4, 2), 16);
                                int B = Convert.ToByte(currentAttribute.Value.Substring(6, 2), 16);

                                color = Color.FromArgb(A, R, G, B);
                            }
                            else if (currentAttribute.Value.Length == 4)
                            {
                                // Four digits are ARGB, in the order of the eight-digit form: the
                                // values named R, G, B and A below are passed on as A, R, G and B.
                                int R = Convert.ToByte(currentAttribute.Value.Substring(0, 1), 16);
                                // Scales one hex digit from 0..15 to 0..255 with integer steps
                                // that truncate: 15 gives 1500/15 = 100 and then 255, while 8
                                // gives 800/15 = 53 and then 255*53/100 = 135.
                                R = (byte)(255 * ((R * 100) / 15) / 100);

                                int G = Convert.ToByte(currentAttribute.Value.Substring(1, 1), 16);
                                G = (byte)(255 * ((G * 100) / 15) / 100);

                                int B = Convert.ToByte(currentAttribute.Value.Substring(2, 1), 16);
                                B = (byte)(255 * ((B * 100) / 15) / 100);

                                int A = Convert.ToByte(currentAttribute.Value.Substring(3, 1), 16);
                                A = (byte)(255 * ((A * 100) / 15) / 100);

                                color = Color.FromArgb(R, G, B, A);
                            }
                            else if (currentAttribute.Value.Length == 3)
                            {
                                // Three digits are RGB, each scaled as above, and the color is
                                // fully opaque.
                                int R = Convert.ToByte(currentAttribute.Value.Substring(0, 1), 16);
                                R = (byte)(255 * ((R * 100) / 15) / 100);

                                int G = Convert.ToByte(currentAttribute.Value.Substring(1, 1), 16);
                                G = (byte)(255 * ((G * 100) / 15) / 100);

                                int B = Convert.ToByte(currentAttribute.Value.Substring(2, 1), 16);
                                B = (byte)(255 * ((B * 100) / 15) / 100);

                                color = Color.FromArgb(R, G, B);
                            }
                            else
                            {
                                // Any other length is parsed as one byte used for alpha and all
                                // three channels, so "80" gives 128 for each; a value too large
                                // for a byte makes Convert.ToByte throw.
                                byte A = Convert.ToByte(currentAttribute.Value, 16);
                                color = Color.FromArgb(A, A, A, A);
                            }
                            break;
                        }
                    case "theme":
                        {
                            short id;
                            if (!Int16.TryParse(currentAttribute.Value, out id))
                                throw new ExcelDataFormatException(@"Incorrect value of theme color. Value of theme color = " + currentAttribute.Value + ".");

                            color = ColorPalette.GetThemeColor(id);
                            break;
                        }
                    // Corrects the color as it stands at this point. With theme="1" tint="0.5" the
                    // theme color is corrected, while a tint listed before an rgb or theme
                    // attribute is overwritten by it.
                    case "tint":
                        {
                            Double dCorrection;
                            if (!Double.TryParse(currentAttribute.Value, ns, ci, out dCorrection))
                                throw new ExcelDataFormatException(@"Incorrect value of tint color. Value of tint color = " + currentAttribute.Value + ".");

                            color = ColorPalette.TintCorrection(color, dCorrection);
                            break;
                        }
                    default:
                        {
                            throw new ExcelDataFormatException(@"Unknown attribute of color. Name of unknown attribute - " + currentAttribute.Name + ".");
                        }
                }
            }
            return color;
        }

        #endregion
    }
}
