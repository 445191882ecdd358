using System;

namespace Docs.Excel
{
	/// <summary>
	/// Extracts a middle substring from a string.
	/// </summary>
	class FunctionMID : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMID(int locationId)
		{
			string[] words =
			{"MID", "DELTEKST", "TEIL", "EXTRAE", "STXT",
			 "STRINGA.ESTRAI", "SEG.TEXTO"};
			this._ID = 31;
			this._Name = "MID";
			this.LocalName = words[locationId];
			this._MinPar = 3;
			this._MaxPar = 3;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
			this._ParamClass[2] = 'V';
		}
		/// <summary>
		/// Extracts a middle substring from a string.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			// Arguments arrive last-first: index 2 is the text, 1 the one-based start and 0 the
			// length.
			string sMainString = Convert.ToString(Values[2]);
			int iStartPosition = Convert.ToInt32(Values[1]);
			int iLength = Convert.ToInt32(Values[0]);
			// The start position is converted from one-based to the zero-based index that
			// Substring expects.
			iStartPosition--;
			// A start past the end yields an empty string rather than an error. A start of exactly
			// Length + 1 also ends up as Substring(Length, 0), which is empty.
			if (iStartPosition > sMainString.Length)
				return "";
			// The length is clipped to the end of the text. For "abcdef" with start 5 and length
			// 10, the index is 4, the length becomes 2 and the result is "ef".
			if (iStartPosition + iLength > sMainString.Length)
				iLength = sMainString.Length - iStartPosition;
			// A start below 1 or a negative length is rejected only after clipping, so a negative
			// length combined with a start past the end still returns "".
			if ((iStartPosition < 0) | (iLength < 0))
				throw new Exception("Incorrect value.");
			return sMainString.Substring(iStartPosition, iLength);
		}
	}
}
