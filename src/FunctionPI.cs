using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the number 3.1415926535897932, the mathematical constant pi, accurate to 15 digits.
	/// </summary>
	class FunctionPI : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPI(int locationId)
		{
			string[] words =
			{"PI", "PI", "PI", "PI", "PI", "PI.GRECO", "PI"};
			this._ID = 19;
			this._Name = "PI";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 0;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
		}
		/// <summary>
		/// Returns the number 3.1415926535897932, 
		/// the mathematical constant pi, accurate to 15 digits.
		/// </summary>
		public override object Calculate(object[] values)
		{
			return Math.PI;
		}
	}
}
