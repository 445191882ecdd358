using System;

namespace Docs.Excel
{
	/// <summary>
	/// Calculates the remainder of two numbers.
	/// </summary>
	class FunctionMOD : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMOD(int locationId)
		{
			string[] words =
			{"MOD", "REST", "MOD", "RESIDUO", "MOD", "RESTO", "RESTO"};
			this._ID = 39;
			this._Name = "MOD";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Calculates the remainder of two numbers.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 1 is the number and index 0 the divisor. The result is number - divisor *
			// INT(number / divisor), so it takes the divisor's sign: MOD(-7; 3) is 2, MOD(7; -3) is -2.
			if (dblValues[0] == 0)
				throw new DivideByZeroException();
			return dblValues[1] - dblValues[0] * Math.Floor(dblValues[1] / dblValues[0]);
		}
	}
}
