using System;

namespace Docs.Excel
{
	/// <summary>
	/// Calculates logarithm base 10.
	/// </summary>
	class FunctionLOG10 : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLOG10(int locationId)
		{
			string[] words =
			{"LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10"};
			this._ID = 23;
			this._Name = "LOG10";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}

		/// <summary>
		/// Calculates logarithm base 10.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Log10(dblValues[0]);
		}
	}
}
