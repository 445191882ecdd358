using System;

namespace Docs.Excel
{
	/// <summary>
	/// Checks if any argument is the logical value TRUE.
	/// </summary>
	class FunctionOR : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionOR(int locationId)
		{
			string[] words =
			{"OR", "ELLER", "ODER", "O", "OU", "O",
			 "OU"};
			this._ID = 37;
			this._Name = "OR";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'R';
		}
		/// <summary>
		/// Checks if any argument is the logical value TRUE.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			foreach(object value in Values)
			{
				// The texts "true" and "TRUE" and any number other than zero count as true. Any
				// other value is skipped.
				if ((value.ToString() == "true") || (value.ToString() == "TRUE") ||
					(Functions.IsDouble(value) && Convert.ToDouble(value) != 0))
					return true;
			}
			return false;
		}
	}
}
