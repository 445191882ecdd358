using System;

namespace Docs.Excel
{
	/// <summary>
	/// Changes the logical value from TRUE to FALSE and vice versa.
	/// </summary>
	class FunctionNOT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionNOT(int locationId)
		{
			string[] words =
			{"NOT", "IKKE", "NICHT", "NO", "NON", "NON",
			 "NÃO"};
			this._ID = 38;
			this._Name = "NOT";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Changes the logical value from TRUE to FALSE and vice versa.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Values[0].ToString();
			// A number is false when it is zero.
			if (Functions.IsDouble(Values[0]))
				return Convert.ToDouble(Values[0]) == 0;
			return !Convert.ToBoolean(s);
		}
	}
}
