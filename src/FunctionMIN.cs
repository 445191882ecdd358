namespace Docs.Excel
{
	/// <summary>
	/// Calculates the smallest value from the seria of values.
	/// </summary>
	class FunctionMIN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMIN(int locationId)
		{
			string[] words =
			{"MIN", "MIN", "MIN", "MIN", "MIN", "MIN", "MÍNIMO"};
			this._ID = 6;
			this._Name = "MIN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (byte i = 0; i < this._MaxPar; i++)
			{
				this._ParamClass[i] = 'R';
			}
		}
		/// <summary>
		/// Calculates the smallest value from the seria of values.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			// The scan starts from the first value, so a single argument is returned as is.
			double res = dblValues[0];
			foreach(double value in dblValues)
			{
				if (value < res)
					res = value;
			}
			return res;
		}
	}
}
