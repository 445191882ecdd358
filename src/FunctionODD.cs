using System;

namespace Docs.Excel
{
	/// <summary>
	/// Rounds a number up to the nearest odd integer.
	/// </summary>
	class FunctionODD : Function
	{
		/// <summary>
		/// Is used to pass a locationId value.
		/// </summary>
		private int locationId;

		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionODD(int locationId)
		{
			this.locationId = locationId;
			this._ID = 298;
			this._Name = "ODD";
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Rounds a number up to the nearest odd integer.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			int sign = Math.Sign(dblValues[0]);
			// Ceiling to a whole number is applied to the magnitude, as EVEN does. The sign is put
			// back at the end, so results move away from zero: ODD(-1.5) is -3.
			double magnitude = Math.Abs(dblValues[0]);
			double result = Convert.ToDouble(
				new FunctionCEILING(this.locationId).Calculate(magnitude, 1d));
			// An even ceiling is bumped to the next odd value. A ceiling of 3 is kept, and a
			// ceiling of 4 becomes 5.
			if (result % 2 == 0)
				result++;
			if (sign < 0)
				result = 0 - result;
			return result;
		}
	}
}
