using System;

namespace Docs.Excel
{
	/// <summary>
	/// Converts a string to lower case.
	/// </summary>
	class FunctionLOWER : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLOWER(int locationId)
		{
			string[] words =
			{"LOWER", "SMÅ", "KLEIN", "MINUSC", "MINUSCULE", "MINUSC",
			 "MINÚSCULAS"};
			this._ID = 112;
			this._Name = "LOWER";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Converts a string to lower case.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[0]);
			// ToLower uses the current culture's casing rules.
			return s.ToLower();
		}
	}
}
