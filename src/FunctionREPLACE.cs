using System;

namespace Docs.Excel
{
	/// <summary>
	/// Replaces characters within text.
	/// </summary>
	class FunctionREPLACE : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionREPLACE(int locationId)
		{
			string[] words =
			{"REPLACE", "ERSTATT", "ERSETZEN", "REEMPLAZAR",
			 "REMPLACER", "RIMPIAZZA", "SUBSTITUIR"};
			this._ID = 119;
			this._Name = "REPLACE";
			this.LocalName = words[locationId];
			this._MinPar = 4;
			this._MaxPar = 4;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
			{
				this._ParamClass[i] = 'V';
			}
		}
		/// <summary>
		/// Replaces characters within text.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			// Arguments arrive last-first: index 3 is the old text, 2 the one-based start, 1 the
			// count and 0 the new text.
			string OldText = Convert.ToString(Values[3]);
			int StartPos = Convert.ToInt32(Values[2]);
			int CountSymbols = Convert.ToInt32(Values[1]);
			string NewText = Convert.ToString(Values[0]);
			// The one-based start is checked before being made zero-based, so 1 is the lowest
			// accepted value; a start past the end appends the new text.
			if ((StartPos < 1) | (CountSymbols < 0))
				throw new Exception("Incorrect value.");
			StartPos = Math.Min(StartPos - 1, OldText.Length);
			// A count past the end of the text removes up to the end. For "abcdef" with start 2,
			// count 3 and new text "X", removal gives "aef" and insertion gives "aXef".
			OldText = OldText.Remove(StartPos, Math.Min(CountSymbols, OldText.Length - StartPos));
			OldText = OldText.Insert(StartPos, NewText);
			return OldText;
		}
	}
}
