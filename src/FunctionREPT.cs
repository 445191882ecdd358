using System;

namespace Docs.Excel
{
	/// <summary>
	/// Repeats text a given number of times.
	/// </summary>
	class FunctionREPT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionREPT(int locationId)
		{
			string[] words =
			{"REPT", "GJENTA", "WIEDERHOLEN", "REPETIR",
             "REPT", "RIPETI", "REPETIR"};
			this._ID = 30;
			this._Name = "REPT";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Repeats text a given number of times.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[1]);
			double repeatCount = 0;
			string result = "";
			// A non-numeric count or a negative count is rejected. A fractional count is
			// truncated, so 2.9 repeats twice and 0 returns "".
			if (Functions.IsDouble(Values[0]))
				repeatCount = Convert.ToDouble(Values[0]);
			else
				throw new Exception("Incorrect value.");
			if (repeatCount < 0)
				throw new Exception("Incorrect value.");
			repeatCount = Math.Truncate(repeatCount);
			for (int i = 0; i < repeatCount; i++)
				result += s;
			return result;
		}
	}
}
