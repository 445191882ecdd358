/*
 * Abstract base of formula functions: each subclass sets the protected fields in its constructor
 * (id, name, LocalName, allowed argument counts, return and parameter class characters) and
 * implements Calculate over the argument values.
 */
namespace Docs.Excel
	{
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
		/// The comparison is exact and case-sensitive: a name matches only if it equals Name or
		/// LocalName.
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
		/// True when the argument count may vary: LOG, allowing 1 to 2, is variable, while ISERROR,
		/// allowing exactly 1, is not.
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
	}
