using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the second of the minute.
	/// </summary>
	class FunctionSECOND : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSECOND(int locationId)
		{
			string[] words =
			{"SECOND", "SEKUND", "SEKUNDE", "SEGUNDO",
			 "SECONDE", "SECONDI", "SEGUNDO"};
			this._ID = 73;
			this._Name = "SECOND";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the second of the minute.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			DateTime dt = Functions.ExcelDateToCSharp(Values);
			return Convert.ToDouble(dt.Second);
		}
	}
}
