using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the serial number of the current date and time.
	/// </summary>
	class FunctionNOW : Function
	{
		/// <summary>
		/// Is used to pass a locationId value.
		/// </summary>
		private int locationId;

		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionNOW(int locationId)
		{
			this.locationId = locationId;
			string[] words =
			{"NOW", "NÅ", "JETZT", "AHORA", "MAINTENANT", "ADESSO",
			 "AGORA"};
			this._ID = 74;
			this._Name = "NOW";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 0;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
		}
		/// <summary>
		/// Returns the serial number of the current date and time.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double serial, timeOfDay;
			double seconds = 0.00;
			DateTime now = DateTime.Now;
			// The date part is built by FunctionDATE from year, month and day, in that order.
			serial = Convert.ToDouble(
				new FunctionDATE(locationId).Calculate(now.Year, now.Month, now.Day));
			// Seconds since midnight.
			seconds+=now.Hour*3600;
			seconds+=now.Minute*60;
			seconds+=now.Second;
			// The product of 1.157407407e+09 and 0.00001 is about 1/86400 scaled by 1e9, so
			// rounding keeps the fraction of the day to nine decimal places. At 12:00:00, 43200 s
			// becomes 499999999.8, which rounds to 500000000 and then gives 0.5.
			timeOfDay = seconds*1.157407407e+09;
			timeOfDay*=0.00001;
			timeOfDay = Math.Round(timeOfDay);
			timeOfDay*=0.000000001;
			serial+=timeOfDay;
			return serial;
		}
	}
}
