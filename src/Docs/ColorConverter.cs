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
        static readonly Regex rgbFunction = new Regex(
            @"^rgb\(\s*([^,\s\)]+)\s*,\s*([^,\s\)]+)\s*,\s*([^,\s\)]+)\s*\)$",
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
        /// KnownColor, with the "grey" spellings and rebeccapurple), "#rgb", "#rrggbb" and
        /// rgb() with numbers or percentages. Term.IsColor accepts the same forms. Case and
        /// surrounding spaces are ignored.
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
                if (!TryParseHex(text.Substring(1), out color))
                    return Color.Empty;
            }
            else if (text.StartsWith("rgb"))
            {
                if (!TryParseRgb(text, out color))
                    return Color.Empty;
            }
            else if (!TryParseName(text, out color))
            {
                return Color.Empty;
            }
            isColor = true;
            return color;
        }

        /// <summary>
        /// Three digits double each one ("f80" is "ff8800"); six give red, green and blue.
        /// </summary>
        private static bool TryParseHex(string digits, out Color color)
        {
            color = Color.Empty;
            if (digits.Length == 3)
            {
                StringBuilder doubled = new StringBuilder();
                foreach (char digit in digits)
                    doubled.Append(digit, 2);
                digits = doubled.ToString();
            }
            int rgb;
            if (digits.Length != 6 ||
                !int.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgb))
                return false;
            color = Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
            return true;
        }

        /// <summary>
        /// rgb(r, g, b) with channels of 0-255 or percentages; values out of range are clamped.
        /// </summary>
        private static bool TryParseRgb(string text, out Color color)
        {
            color = Color.Empty;
            Match match = rgbFunction.Match(text);
            int red, green, blue;
            if (!match.Success ||
                !TryParseChannel(match.Groups[1].Value, out red) ||
                !TryParseChannel(match.Groups[2].Value, out green) ||
                !TryParseChannel(match.Groups[3].Value, out blue))
                return false;
            color = Color.FromArgb(255, red, green, blue);
            return true;
        }

        /// <summary>
        /// A plain number is read on the scale 0..255, a percentage on 0..100%; both give 0..255.
        /// </summary>
        private static bool TryParseChannel(string text, out int channel)
        {
            channel = 0;
            bool percent = text.EndsWith("%");
            if (percent)
                text = text.Substring(0, text.Length - 1);
            double number;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return false;
            double share = percent ? number / 100 : number / 255;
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
