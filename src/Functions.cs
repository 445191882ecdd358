namespace Docs.Excel
	{
	/// <summary>
	/// Base for formula functions: an id, an English name, a local name, argument limits and
	/// argument classes.
	/// </summary>
	abstract internal class Function
		{
		protected short _ID;

		protected string _Name;

		public string LocalName;

		protected byte _MinPar;

		protected byte _MaxPar;

		protected char _RetClass;

		protected char[] _ParamClass;

		public Function()
			{
			}

		/// <summary>
		/// Matches either the English or the local name, with case-sensitive comparison.
		/// </summary>
		public virtual bool HasName(string name)
			{
			if( this._Name == name || this.LocalName == name )
				{
				return true;
				}
			else
				{
				return false;
				}
			}

		/// <summary>
		/// True when argument counts vary. SUBTOTAL, with 0 to 30 arguments, is variable; ISERROR,
		/// with exactly 1, is fixed.
		/// </summary>
		public bool IsFuncVar
			{
			get
				{
				if( this._MinPar != this._MaxPar )
					return true;
				else
					return false;
				}
			}

		public byte NumOfArgMin
			{
			get
				{
				return this._MinPar;
				}
			}

		public byte NumOfArgMax
			{
			get
				{
				return this._MaxPar;
				}
			}

		public short ID
			{
			get
				{
				return this._ID;
				}
			}

		public string Name
			{
			get
				{
				return this._Name;
				}
			}

		public char[] ParamClass
			{
			get
				{
				return this._ParamClass;
				}
			}

		public char RetClass
			{
			get
				{
				return this._RetClass;
				}
			}

		abstract public object Calculate(object[] Values);
		}

	internal class FunctionISERROR : Function
		{
		public FunctionISERROR(int locationId)
			: base()
			{
			// locationId selects the local name and must be 0 to 6.
			string[] localNames = new string[7]
				{ 
				"ISERROR",
				"ERFEIL",
				"ISERROR",
				"ISERROR",
				"ISERROR",
				"ISERROR",
				"ISERROR"
				};
			this._ID = 3;
			this._Name = "ISERROR";
			this.LocalName = localNames[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			}

		/// <summary>
		/// True only for these exact error texts. A null first value throws.
		/// </summary>
		public override object Calculate(object[] values)
			{
			switch( values[0].ToString() )
				{
				case "#NULL!":
				case "#DIV/0!":
				case "#VALUE!":
				case "#REF!":
				case "#NAME?":
				case "#NUM!":
				case "#N/A":
					return true;
				default:
					return false;
				}
			}
		}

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
			double[] dvalues = Functions.ObjectToDouble(Values);
			double d = 0d;
			if( dvalues[dvalues.Length - 1] == 9 )
				for( int i = 0; i < dvalues.Length - 1; i++ )
					d = d + dvalues[i];

			return d;
			}
		}
	}
