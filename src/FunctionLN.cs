using System;

namespace Docs.Excel
{
	/// <summary>
	/// Calculates Natural logarithm.
	/// </summary>
	class FunctionLN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLN(int locationId)
		{
			// One name per supported language. locationId selects the local name and must be 0 to
			// 6, or the index throws.
			string[] words =
			{"LN", "LN", "LN",	"LN", "LN", "LN", "LN"};
			this._ID = 22;
			this._Name = "LN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			// One parameter class per allowed argument, so the array length equals _MaxPar.
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}

		/// <summary>
		/// Calculates Natural logarithm.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Log(dblValues[0]);
		}
	}
}
