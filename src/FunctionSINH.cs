using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the hyperbolic sine of a number.
	/// </summary>
	class FunctionSINH : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSINH(int locationId)
		{
			string[] words =
			{"SINH", "SINH", "SINHYP", "SENOH", "SINH", "SENH", "SENH"};
			this._ID = 229;
			this._Name = "SINH";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the hyperbolic sine of a number.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			return Math.Sinh(dblValues[0]);
		}
	}
}
