using System;

namespace Docs.Excel
{
	/// <summary>
	/// Determines the sign of a number. 
	/// </summary>
	class FunctionSIGN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSIGN(int locationId)
		{
			string[] words =
			{"SIGN", "FORTEGN", "VORZEICHEN", "SIGNO",
			 "SIGNE", "SEGNO", "SINAL"};
			this._ID = 26;
			this._Name = "SIGN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Determines the sign of a number.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			// Math.Sign returns an int, so this result is a boxed int rather than the double the
			// other numeric functions return.
			return Math.Sign(dblValues[0]);
		}
	}
}
