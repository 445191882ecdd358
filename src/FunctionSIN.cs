using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the sine of an angle.
	/// </summary>
	class FunctionSIN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSIN(int locationId)
		{
			string[] words =
			{"SIN", "SIN", "SIN", "SENO", "SIN",
             "SEN", "SEN"};
			this._ID = 15;
			this._Name = "SIN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the sine of an angle.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Sin(dblValues[0]);
		}
	}
}
