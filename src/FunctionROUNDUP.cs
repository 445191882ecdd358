using System;

namespace Docs.Excel
{
	/// <summary>
	/// Rounds a number up, away from zero.
	/// </summary>
	class FunctionROUNDUP : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionROUNDUP(int locationId)
		{
			string[] words =
			{"ROUNDUP", "AVRUND.OPP", "AUFRUNDEN", "REDONDEAR.MAS",
			 "ARRONDI.SUP", "ARROTONDA.PER.ECC", "ARRED.PARA.CIMA"};
			this._ID = 212;
			this._Name = "ROUNDUP";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Rounds a number up, away from zero.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			int sign = Math.Sign(dblValues[0]);
			double result = 0;
			double factor = 0;
			// The factor here is the reciprocal of the one in ROUNDDOWN, because the number is
			// divided by it rather than multiplied.
			if (sign > 0)
			{
				factor = 0.1;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=0.1;
			}
			if (sign == 0)
			{
				factor = 1;
			}
			if (sign < 0)
			{
				factor = 10;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=10;
			}
			// Any leftover fraction after truncation moves the scaled value one away from zero.
			// For 3.21 with 1 digit, 32.1 becomes 33, giving 3.3. With zero digits, 2.1
			// gives 3 and -2.1 gives -3. The scaled value and the result are taken to 15
			// significant digits, as in ROUNDDOWN, so 3.3 is not 3.3000000000000003.
			double scaled = Convert.ToDouble((dblValues[1] / factor).ToString("G15"));
			double truncated = Math.Truncate(scaled);
			if (scaled - truncated != 0)
				truncated += Math.Sign(scaled);
			result = Convert.ToDouble((truncated * factor).ToString("G15"));
			return result;
		}
	}
}
