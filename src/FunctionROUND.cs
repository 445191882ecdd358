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
		public object Calculate(double value1, double value2)
		{
			int sign = Math.Sign(value2);
			double number = 0;
			// Negative digits round to the left of the point. The number is truncated first,
			// scaled by 10^-|digits|, rounded half away from zero and scaled back. For 1234.5 with
			// -2, the value 1234 times 0.01 is 12.34, which rounds to 12 and gives 1200.
			if (sign < 0)
			{
				double factor = 0.1;
				value1 = Math.Truncate(value1);
				value2 = Math.Abs(value2);
				// The factor begins at 0.1 for one digit, and each further digit multiplies it by
				// 0.1 again.
				for (byte i = 1; i < value2; i++)
					factor*=0.1;
				double s1 = value1 * factor;
				double s2 = Math.Round(s1, MidpointRounding.AwayFromZero);
				number = Math.Round(s2 / factor);
			}
			if (sign == 0)
			{
				number = Math.Round(value1, MidpointRounding.AwayFromZero);
			}
			if (sign > 0)
			{
				// The scaled value and the result are taken to 15 significant digits, as a
				// spreadsheet holds them, so 1.005 with 2 digits, scaled to 100.49999999999999,
				// rounds as 100.5 to 101 and gives 1.01. Convert.ToInt32 rounds a fractional digit
				// count to the nearest integer, with ties going to even.
				double scale = Math.Pow(10, Convert.ToInt32(value2));
				number = Convert.ToDouble((Math.Round(Convert.ToDouble((value1 * scale).ToString("G15")),
					MidpointRounding.AwayFromZero) / scale).ToString("G15"));
			}
			return number;
		}
	}
}
