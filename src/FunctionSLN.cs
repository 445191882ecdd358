namespace Docs.Excel
{
	/// <summary>
	/// Returns the straight-line depreciation of an asset for one period.
	/// </summary>
	class FunctionSLN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSLN(int locationId)
		{
			string[] words =
			{"SLN", "LINAVS", "LIA", "SLN", "AMORLIN",
             "AMMORT.COST", "AMORT"};
			this._ID = 142;
			this._Name = "SLN";
			this.LocalName = words[locationId];
			this._MinPar = 3;
			this._MaxPar = 3;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'V';
		}
		/// <summary>
		/// Returns the straight-line depreciation of an asset for one period.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 2 is the cost, 1 the salvage and 0 the life. Cost 1000, salvage 100 and life 9
			// give 100. A life of zero yields infinity or NaN from double division rather than an
			// exception.
			return (dblValues[2] - dblValues[1]) / dblValues[0];
		}
	}
}
