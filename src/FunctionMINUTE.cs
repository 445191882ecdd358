using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the minute of the hour.
	/// </summary>
	class FunctionMINUTE : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMINUTE(int locationId)
		{
			string[] words =
			{"MINUTE", "MINUTT", "MINUTE",
			 "MINUTO", "MINUTE", "MINUTI",
			"MINUTO"};
			this._ID = 72;
			this._Name = "MINUTE";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the minute of the hour.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			DateTime dt = Functions.ExcelDateToCSharp(Values);
			return Convert.ToDouble(dt.Minute);
		}
	}
}
