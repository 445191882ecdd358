using System;

namespace Docs.Excel
{
	/// <summary>
	/// Calculates logarithm of a given base.
	/// </summary>
	class FunctionLOG : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLOG(int locationId)
		{
			string[] words =
			{"LOG", "LOG", "LOG", "LOG", "LOG", "LOG", "LOG"};
			this._ID = 109;
			this._Name = "LOG";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}

		/// <summary>
		/// Calculates logarithm of a given base.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Arguments reach Calculate last-first, so index 1 holds the number and index 0 the
			// base. LOG(100; 10) arrives as {10, 100} and gives 2; without a base, LOG(100) is 2.
			if (dblValues.Length == 1)
				return Math.Log10(dblValues[0]);
			return Math.Log(dblValues[1], dblValues[0]);
		}
	}
}
