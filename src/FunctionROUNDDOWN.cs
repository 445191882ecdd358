using System;

namespace Docs.Excel
{
	/// <summary>
	/// Rounds a number down, toward zero.
	/// </summary>
	class FunctionROUNDDOWN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionROUNDDOWN(int locationId)
		{
			string[] words =
			{"ROUNDDOWN", "AVRUND.NED", "ABRUNDEN", "REDONDEAR.MENOS",
			 "ARRONDI.INF", "ARROTONDA.PER.DIF", "ARRED.PARA.BAIXO"};
			this._ID = 213;
			this._Name = "ROUNDDOWN";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Rounds a number down, toward zero.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 0 is the digit count and index 1 the number. The factor is 10^digits, or
			// 10^-|digits| for negative counts, so scaling, truncating toward zero and unscaling
			// drops the unwanted digits.
			int sign = Math.Sign(dblValues[0]);
			double result = 0;
			double factor = 0;
			if (sign < 0)
			{
				factor = 0.1;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=0.1;
			}
			if (sign == 0)
			{
				return Math.Truncate(dblValues[1]);
			}
			if (sign > 0)
			{
				factor = 10;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=10;
			}
			// For 3.789 with 2 digits, 378.9 truncates to 378, giving 3.78. For -1234 with -2,
			// -12.34 truncates to -12, giving -1200. The scaled value and the result are taken to
			// 15 significant digits, as a spreadsheet holds them, so 0.29 * 100, which is
			// 28.999999999999996, truncates as 29.
			double scaled = Convert.ToDouble((dblValues[1] * factor).ToString("G15"));
			double truncated = Math.Truncate(scaled);
			result = Convert.ToDouble((truncated / factor).ToString("G15"));
			return result;
		}
	}
}
