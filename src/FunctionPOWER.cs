using System;

namespace Docs.Excel
{
	/// <summary>
	/// Raises a number to a power.
	/// </summary>
	class FunctionPOWER : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPOWER(int locationId)
		{
			string[] words =
			{"POWER", "OPPHØYD.I", "POTENZ", "POTENCIA",
             "PUISSANCE", "POTENZA", "POTÊNCIA"};
			this._ID = 337;
			this._Name = "POWER";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Raises a number to a power.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			return Math.Pow(dblValues[1], dblValues[0]);
		}
	}
}
