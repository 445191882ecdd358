using System;

namespace Docs.Excel
{
	/// <summary>
	/// Converts degrees to radians.
	/// </summary>
	class FunctionRADIANS : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionRADIANS(int locationId)
		{
			string[] words =
			{"RADIANS", "RADIANER", "BOGENMASS", "RADIANES",
             "RADIANS", "RADIANTI", "RADIANOS"};
			this._ID = 342;
			this._Name = "RADIANS";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// 180 degrees gives Math.PI.
			return dblValues[0]*Math.PI/180;
		}
	}
}
