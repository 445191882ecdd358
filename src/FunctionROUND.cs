using System;

namespace Docs.Excel
{
	/// <summary>
	/// Rounds up a number to a specified number of digits.
	/// </summary>
	class FunctionROUND : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionROUND(int locationId)
		{
			string[] words =
			{"ROUND", "AVRUND", "RUNDEN", "REDONDEAR",
			 "ARRONDI", "Funzione ARROTONDA", "ARRED"};
			this._ID = 27;
			this._Name = "ROUND";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Rounds up a number to a specified number of digits.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 1 is the number and index 0 the digit count, so the overload receives them in
			// natural order.
			return this.Calculate(dblValues[1], dblValues[0]);
		}
		/// <summary>
		/// Rounds up a number to a specified number of digits.
		/// </summary>
		public object Calculate(double number, double digits)
		{
			int sign = Math.Sign(digits);
			double result = 0;
			// Negative digits round to the left of the point. The number is truncated first,
			// scaled by 10^-|digits|, rounded half away from zero and scaled back. For 1234.5 with
			// -2, the value 1234 times 0.01 is 12.34, which rounds to 12 and gives 1200.
			if (sign < 0)
			{
				double factor = 0.1;
				number = Math.Truncate(number);
				digits = Math.Abs(digits);
				// The factor begins at 0.1 for one digit, and each further digit multiplies it by
				// 0.1 again.
				for (byte i = 1; i < digits; i++)
					factor*=0.1;
				double scaled = number * factor;
				double rounded = Math.Round(scaled, MidpointRounding.AwayFromZero);
				result = Math.Round(rounded / factor);
			}
			if (sign == 0)
			{
				result = Math.Round(number, MidpointRounding.AwayFromZero);
			}
			if (sign > 0)
			{
				// The scaled value and the result are taken to 15 significant digits, as a
				// spreadsheet holds them, so 1.005 with 2 digits, scaled to 100.49999999999999,
				// rounds as 100.5 to 101 and gives 1.01. Convert.ToInt32 rounds a fractional digit
				// count to the nearest integer, with ties going to even.
				double scale = Math.Pow(10, Convert.ToInt32(digits));
				result = Convert.ToDouble((Math.Round(Convert.ToDouble((number * scale).ToString("G15")),
					MidpointRounding.AwayFromZero) / scale).ToString("G15"));
			}
			return result;
		}
	}
}
