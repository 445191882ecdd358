/*
 * ISERROR (function id 3, one argument) returns true when the text of its argument is one of seven
 * error values.
 */
namespace Docs.Excel
	{
	internal class FunctionISERROR : Function
		{
		public FunctionISERROR(int locationId)
			: base()
			{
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
			// locationId indexes the seven-entry table, so it must be 0 to 6.
			this.LocalName = localNames[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			}

		public override object Calculate(object[] values)
			{
			// The match uses ToString(), so a string holding "#N/A" also counts; a null argument
			// raises NullReferenceException.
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
	}
