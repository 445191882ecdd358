using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Docs
{
    /// <summary>
    /// Turns CSS and HTML colour text into a System.Drawing.Color. It lives in namespace Docs so
    /// that callers in Docs.Services and Docs.Excel both find it before
    /// System.Drawing.ColorConverter, which their using directives also bring in.
    /// </summary>
    internal static class ColorConverter
    {
        static readonly Regex colorFunction = new Regex(
            @"^(rgba?|hsla?)\(\s*([^,\s\)]+)\s*,\s*([^,\s\)]+)\s*,\s*([^,\s\)]+)\s*(?:,\s*([^,\s\)]+)\s*)?\)$",
            RegexOptions.Compiled);

        /// <summary>
        /// Same as the two-argument form, for callers that do not need to know whether the text
        /// was a colour. Text that is not a colour gives Color.Empty.
        /// </summary>
        /// <param name="value">Colour text such as "red", "#f00", "#ff0000" or "rgb(255, 0, 0)".</param>
        public static Color GetColor(string value)
        {
            bool isColor;
            return GetColor(value, out isColor);
        }

        /// <summary>
        /// Reads a colour name (the named colours of CSS, which System.Drawing knows as
        /// KnownColor, with "grey" also accepted for "gray", and the system colour names such as
        /// "windowtext"), "#rgb", "#rgba", "#rrggbb", "#rrggbbaa", "rrggbb" without the hash as old
        /// bgcolor attributes write it, rgb()/rgba() with numbers or percentages, and
        /// hsl()/hsla(). These are the forms Term.IsColor accepts. Case and surrounding spaces are
        /// ignored.
        /// </summary>
        /// <param name="value">Colour text.</param>
        /// <param name="isColor">True when value is a colour; false otherwise.</param>
        /// <returns>The colour, or Color.Empty when value is not a colour.</returns>
        public static Color GetColor(string value, out bool isColor)
        {
            isColor = false;
            if (value == null)
                return Color.Empty;
            string text = value.Trim().ToLowerInvariant();
            if (text.Length == 0)
                return Color.Empty;

            Color color;
            if (text[0] == '#')
            {
                if (!TryParseHex(text.Substring(1), true, out color))
                    return Color.Empty;
            }
            else if (text.StartsWith("rgb") || text.StartsWith("hsl"))
            {
                if (!TryParseFunction(text, out color))
                    return Color.Empty;
            }
            else if (!TryParseName(text, out color) && !TryParseHex(text, false, out color))
            {
                return Color.Empty;
            }
            isColor = true;
            return color;
        }

        /// <summary>
        /// Three or four digits double each one ("f80" is "ff8800"); six give red, green and blue,
        /// and eight add alpha last. Without the hash only the six-digit form is taken, so numbers
        /// such as "100" stay numbers.
        /// </summary>
        private static bool TryParseHex(string digits, bool hasHash, out Color color)
        {
            color = Color.Empty;
            if (!hasHash && digits.Length != 6)
                return false;
            if (digits.Length == 3 || digits.Length == 4)
            {
                StringBuilder doubled = new StringBuilder();
                foreach (char digit in digits)
                    doubled.Append(digit, 2);
                digits = doubled.ToString();
            }
            if (digits.Length == 6)
                digits += "ff";
            uint rgba;
            if (digits.Length != 8 ||
                !uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba))
                return false;
            color = Color.FromArgb((int)(rgba & 0xFF), (int)(rgba >> 24), (int)((rgba >> 16) & 0xFF), (int)((rgba >> 8) & 0xFF));
            return true;
        }

        /// <summary>
        /// rgb(r, g, b), rgba(r, g, b, a), hsl(h, s%, l%) or hsla(h, s%, l%, a). Channels are
        /// 0-255 or percentages, hue is in degrees, and alpha is 0-1 or a percentage; values out
        /// of range are clamped.
        /// </summary>
        private static bool TryParseFunction(string text, out Color color)
        {
            color = Color.Empty;
            Match match = colorFunction.Match(text);
            if (!match.Success)
                return false;
            int alpha = 255;
            if (match.Groups[5].Success && !TryParseChannel(match.Groups[5].Value, 1, out alpha))
                return false;
            if (match.Groups[1].Value.StartsWith("rgb"))
            {
                int red, green, blue;
                if (!TryParseChannel(match.Groups[2].Value, 255, out red) ||
                    !TryParseChannel(match.Groups[3].Value, 255, out green) ||
                    !TryParseChannel(match.Groups[4].Value, 255, out blue))
                    return false;
                color = Color.FromArgb(alpha, red, green, blue);
                return true;
            }
            double hue, saturation, lightness;
            if (!double.TryParse(match.Groups[2].Value.Replace("deg", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out hue) ||
                !TryParsePercent(match.Groups[3].Value, out saturation) ||
                !TryParsePercent(match.Groups[4].Value, out lightness))
                return false;
            // The CSS Color Module conversion from hue, saturation and lightness.
            hue = ((hue % 360) + 360) % 360 / 60;
            double chroma = (1 - Math.Abs(2 * lightness - 1)) * saturation;
            double second = chroma * (1 - Math.Abs(hue % 2 - 1));
            double r = 0, g = 0, b = 0;
            switch ((int)hue)
            {
                case 0: r = chroma; g = second; break;
                case 1: r = second; g = chroma; break;
                case 2: g = chroma; b = second; break;
                case 3: g = second; b = chroma; break;
                case 4: r = second; b = chroma; break;
                default: r = chroma; b = second; break;
            }
            double m = lightness - chroma / 2;
            color = Color.FromArgb(alpha, (int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
            return true;
        }

        /// <summary>
        /// A percentage as a share from 0 to 1, clamped.
        /// </summary>
        private static bool TryParsePercent(string text, out double share)
        {
            share = 0;
            if (!text.EndsWith("%") ||
                !double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out share))
                return false;
            share = Math.Max(0, Math.Min(1, share / 100));
            return true;
        }

        /// <summary>
        /// A plain number is read on the scale 0..max, a percentage on 0..100%; both give 0..255.
        /// </summary>
        private static bool TryParseChannel(string text, double max, out int channel)
        {
            channel = 0;
            bool percent = text.EndsWith("%");
            if (percent)
                text = text.Substring(0, text.Length - 1);
            double number;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return false;
            double share = percent ? number / 100 : number / max;
            channel = (int)Math.Round(Math.Max(0, Math.Min(1, share)) * 255);
            return true;
        }

        /// <summary>
        /// Names are matched against KnownColor. Only letters are allowed, because Enum.TryParse
        /// would also accept numbers.
        /// </summary>
        private static bool TryParseName(string name, out Color color)
        {
            color = Color.Empty;
            for (int i = 0; i < name.Length; i++)
                if (name[i] < 'a' || name[i] > 'z')
                    return false;
            if (name == "rebeccapurple")
            {
                color = Color.FromArgb(0x66, 0x33, 0x99);
                return true;
            }
            KnownColor known;
            if (!Enum.TryParse(name.Replace("grey", "gray"), true, out known))
                return false;
            color = Color.FromKnownColor(known);
            return true;
        }
    }
}
