using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns a positive square root.
	/// </summary>
	class FunctionSQRT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSQRT(int locationId)
		{
			string[] words =
			{"SQRT", "ROT", "WURZEL", "RAIZ", "RACINE",
             "RADQ", "RAIZQ"};
			this._ID = 20;
			this._Name = "SQRT";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns a positive square root.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Sqrt(dblValues[0]);
		}
	}
}
