using System;

namespace Docs.Excel
{
	/// <summary>
	/// Capitalizes the first letter of a text value and lowers the rest.
	/// </summary>
	class FunctionPROPER : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPROPER(int locationId)
		{
			string[] words =
			{"PROPER", "STOR.FORBOKSTAV", "GROSS2", 
			 "NOMPROPIO", "NOMPROPRE", "MAIUSC.INIZ", "INICIAL.MAIÚSCULA"};
			this._ID = 114;
			this._Name = "PROPER";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Capitalizes the first letter of each word of a text value and lowers the rest.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[0]);
			// Each letter that follows a character other than a letter is capitalised, so
			// "hello world" gives "Hello World"; an empty text stays empty.
			char[] chars = s.ToLower().ToCharArray();
			for (int i = 0; i < chars.Length; i++)
				if (i == 0 || !char.IsLetter(chars[i - 1]))
					chars[i] = char.ToUpper(chars[i]);
			return new string(chars);
		}
	}
}
