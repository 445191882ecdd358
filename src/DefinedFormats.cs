/*
 * Supplies ready-made number, date, time, percentage, fraction, exponential and text format
 * strings as static read-only properties. Almost all return fixed literals. Only Currency and
 * Financial are built anew on each read from the current culture's decimal separator and currency
 * symbol, so their result depends on the thread's culture when they are read.
 */
using System.Globalization;

namespace Docs.Excel {
    /// <summary>
    /// Определяет часто употребляемые числовые и булевы форматы как текст.
    /// </summary>
    public class DefinedFormats {

        public static string Numerical {
            get {
                return "0,00";
            }
        }

        public static string NumericalWithDivided {
            get {
                return "# ##0,00";
            }
        }

        /// <summary>
        /// With a current culture whose decimal separator is "." and currency symbol "$", this
        /// returns "# ##0.00$".
        /// </summary>
        public static string Currency {
            get {
                CultureInfo currCulture = CultureInfo.CurrentCulture;
                return "# ##0" + currCulture.NumberFormat.NumberDecimalSeparator + "00" + currCulture.NumberFormat.CurrencySymbol;
            }
        }

        public static string CurrencyDollar {
            get {
                return "# ##0,00$";
            }
        }

        /// <summary>
        /// Builds exactly the same string as Currency.
        /// </summary>
        public static string Financial {
            get {
                CultureInfo currCulture = CultureInfo.CurrentCulture;
                return "# ##0" + currCulture.NumberFormat.NumberDecimalSeparator + "00" + currCulture.NumberFormat.CurrencySymbol;
            }
        }

        /// <summary>
        /// Returns the same literal as CurrencyDollar.
        /// </summary>
        public static string FinancicalDollar {
            get {
                return "# ##0,00$";
            }
        }

        public static string Data_Month_Day_One {
            get {
                return "MM.dd";
            }
        }

        public static string Data_Month_Day_Two {
            get {
                return "MMM.dd";
            }
        }

        public static string DataFullOne {
            get {
                return "MM.dd.yy";
            }
        }

        public static string DataFullTwo {
            get {
                return "MM.dd.yyyy";
            }
        }

        public static string DataFullThree {
            get {
                return "MMM.dd.yyyy";
            }
        }

        public static string Time_AMPM_One {
            get {
                return "h:mm AM/PM";
            }
        }

        public static string Time_AMPM_Two {
            get {
                return "h:mm:ss AM/PM";
            }
        }

        public static string Time_24Hour_One {
            get {
                return "hh:mm";
            }
        }

        public static string Time_24Hour_Two {
            get {
                return "hh:mm:ss";
            }
        }

        public static string Date_Time {
            get {
                return "MM.dd.yy h:mm";
            }
        }

        public static string Percentage {
            get {
                return "0%";
            }
        }

        /// <summary>
        /// Shows two decimal places, where Percentage shows none.
        /// </summary>
        public static string PercentageWithDivided {
            get {
                return "0.00%";
            }
        }

        /// <summary>
        /// Each "?" is a digit placeholder, so this allows one-digit numerators and denominators,
        /// TwoNumberFraction two, and TreeNumberFraction three.
        /// </summary>
        public static string SimpleFraction {
            get {
                return "# ?/?";
            }
        }

        public static string TwoNumberFraction {
            get {
                return "# ??/??";
            }
        }

        public static string TreeNumberFraction {
            get {
                return "# ???/???";
            }
        }

        /// <summary>
        /// Mantissa with two decimals and an exponent of at least two digits.
        /// </summary>
        public static string Exponential {
            get {
                return "0.00E+00";
            }
        }

        /// <summary>
        /// "@" is the spreadsheet text placeholder, which shows the cell value as entered.
        /// </summary>
        public static string Textual {
            get {
                return "@";
            }
        }
    }
}
