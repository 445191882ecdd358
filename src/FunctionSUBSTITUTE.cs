using System;

namespace Docs.Excel
{
	/// <summary>
	/// Substitutes new text for old text in a text string.
	/// </summary>
	class FunctionSUBSTITUTE : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSUBSTITUTE(int locationId)
		{
			string[] words =
			{"SUBSTITUTE", "BYTT.UT", "WECHSELN", "SUSTITUIR",
             "SUBSTITUE", "SOSTITUISCI", "SUBST"};
			this._ID = 120;
			this._Name = "SUBSTITUTE";
			this.LocalName = words[locationId];
			this._MinPar = 3;
			this._MaxPar = 4;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'V';
		}
		/// <summary>
		/// Substitutes new text for old text in a text string.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			int count = Values.Length;
			// Arguments arrive last-first: the source is the last element, followed by the old
			// text and then the new text. The optional instance number, when present, is at index
			// 0.
			string sourse = Convert.ToString(Values[count - 1]);
			string oldText = Convert.ToString(Values[count - 2]);
			string newText = Convert.ToString(Values[count - 3]);
			int oldTextLength = oldText.Length;
			int sourseLength = sourse.Length;
			double instance_num = -1;
			int matchCount = 0;
			if (count == 4)
				instance_num = Convert.ToDouble(Values[0]);
			// Without an instance number, every occurrence is replaced.
			if (instance_num == -1)
			{
				sourse = sourse.Replace(oldText, newText);
			}
			else
			{
				// Matches are counted at every position, so overlapping occurrences each count.
				// For "aaaa" with old text "aa" and instance 2, the match at index 1 is replaced.
				for (int i = 0; i <= sourseLength - oldTextLength; i++)
				{
					if (sourse.Substring(i, oldTextLength) == oldText)
						matchCount++;
					// Only the requested occurrence is replaced. If there are fewer matches than
					// the instance number, the source is returned unchanged.
					if (matchCount == instance_num)
					{
						sourse = sourse.Remove(i, oldTextLength);
						sourse = sourse.Insert(i, newText);
						break;
					}
				}
			}
			return sourse;
		}
	}
}
