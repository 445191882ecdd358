using System;

namespace Docs.Excel
{
	/// <summary>
	/// Returns the right-most characters from a text value.
	/// </summary>
	class FunctionRIGHT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionRIGHT(int locationId)
		{
			string[] words =
			{"RIGHT", "HØYRE", "RECHTS-", "DERECHA",
			 "DROITE", "DESTRA", "DIREITA"};
			this._ID = 116;
			this._Name = "RIGHT";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Returns the right-most characters from a text value.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			int count = Values.Length;
			int count_symbols = 1;
			string text;
			// With two arguments, index 1 is the text and index 0 the count. With one argument,
			// the count defaults to 1.
			if (count == 2)
			{
				text = Convert.ToString(Values[1]);
				count_symbols = Convert.ToInt32(Values[0]);
			}
			else
				text = Convert.ToString(Values[0]);
			// A count longer than the text returns the whole text, so "abc" with count 5 gives
			// "abc".
			if (count_symbols > text.Length)
				count_symbols = text.Length;
			return text.Substring(text.Length - count_symbols, count_symbols);
		}
	}
}
