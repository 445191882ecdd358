/*
 * Static helpers that round to a given number of decimal places and convert between radians and
 * degrees.
 */
using System;

namespace Docs.Excel
	{
	class MathUtilities
		{
		/// <summary>
		/// Powers of ten from 10^0 to 10^9, indexed by the number of decimal places that round
		/// accepts.
		/// </summary>
		static int[] powers = { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

		public MathUtilities()
			{
			}

		public static double round(double number, int decimal_places)
			{
			if( decimal_places < 0 || decimal_places > 9 )
				throw new ArgumentException("Precision out of range [0,9]", "decimal_places");

			int pwr = powers[decimal_places];
			// Adds 0.5 and rounds down: round(1.25, 1) gives 12.5 + 0.5 = 13, then 1.3, and
			// round(-1.26, 1) gives -12.6 + 0.5 = -12.1, down to -13, then -1.3.
			double val = Math.Floor(number * pwr + 0.5);
			return val / pwr;
			}

		/// <summary>
		/// Example: Math.PI gives 180, and Math.PI / 2 gives 90.
		/// </summary>
		public static double rad2deg(double radians)
			{
			return (radians / Math.PI * 180.0);
			}

		public static double deg2rad(double degrees)
			{
			return (degrees * Math.PI / 180.0);
			}
		}
	}
