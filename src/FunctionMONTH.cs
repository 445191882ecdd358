using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the month of the year.
	/// </summary>
	class FunctionMONTH : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMONTH(int locationId)
		{
			string[] words =
			{"MONTH", "MÅNED", "MONAT", "MES", "MOIS",
			 "MESE", "MÊS"};
			this._ID = 68;
			this._Name = "MONTH";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the month of the year.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Serial 1 falls one day after this base date.
			DateTime basedate = new DateTime(1899, 12, 31, 0, 0, 0);
			// Serials from 59 upward are shifted back one day before being added. Serial 61
			// becomes 60 days after the base, which is 1 March 1900.
			if (dblValues[0] >= 59)
				dblValues[0]--;
			basedate = basedate.AddDays(dblValues[0]);
			return basedate.Month;
		}
	}
}
