namespace Docs.Excel
{
	/// <summary>
	/// Calculates the largest value from the seria of values.
	/// </summary>
	class FunctionMAX : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMAX(int locationId)
		{
			string[] words =
			{"MAX", "STØRST", "MAX", "MAX", "MAX", "MAX", "MÁXIMO"};
			this._ID = 7;
			this._Name = "MAX";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			// Each of the up to 30 arguments gets the same class 'R'.
			for (byte i = 0; i < this._MaxPar; i++)
			{
				this._ParamClass[i] = 'R';
			}
		}
		/// <summary>
		/// Calculates the largest value from the seria of values.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			// The scan starts from the first value, so a single argument is returned as is.
			double res = dblValues[0];
			foreach(double value in dblValues)
			{
				if (value > res)
					res = value;
			}
			return res;
		}
	}
}
