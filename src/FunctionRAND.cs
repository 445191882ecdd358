using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns a random number that is greater than or
	/// equal to 0 and less than 1. A new random real number is returned every time the worksheet is calculated.
	/// </summary>
	class FunctionRAND : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionRAND(int locationId)
		{
			string[] words =
			{"RAND", "TILFELDIG", "ZUFALLSZAHL", "ALEATORIO",
             "ALEA", "CASUALE", "ALEATÓRIO"};
			this._ID = 63;
			this._Name = "RAND";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 0;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
		}
		/// <summary>
		/// Returns a random number that is greater than or
		/// equal to 0 and less than 1. A new random real number is returned every time the worksheet is calculated.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			Random r = new Random();
			return r.NextDouble();
		}
	}
}
