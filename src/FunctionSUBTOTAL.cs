namespace Docs.Excel
	{
	internal class FunctionSUBTOTAL : Function
		{
		public FunctionSUBTOTAL(int locationId)
			: base()
			{
			string[] localNames = new string[7]
				{ 
				"SUBTOTAL",
				"DELSUM",
				"TEILERGEBNIS",
				"SUBTOTALES",
				"SOUS.TOTAL",
				"SUBTOTALE",
				"SUBTOTAL"
				};
			this._ID = 344;
			this._Name = "SUBTOTAL";
			this.LocalName = localNames[locationId];
			this._MinPar = 0;
			this._MaxPar = 30;
			this._RetClass = 'V';
			// The first argument is a value class and the remaining 29 are reference class.
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			for( byte i = 1; i < this._MaxPar; i++ )
				this._ParamClass[i] = 'R';
			}

		/// <summary>
		/// Only function code 9 sums, so SUBTOTAL(9, 2, 3) returns 5; any other code returns 0.
		/// Values arrive last argument first, so the code is the last value.
		/// </summary>
		public override object Calculate(object[] Values)
			{
			double[] numbers = Functions.ObjectToDouble(Values);
			double sum = 0d;
			if( numbers[numbers.Length - 1] == 9 )
				for( int i = 0; i < numbers.Length - 1; i++ )
					sum = sum + numbers[i];

			return sum;
			}
		}
	}
