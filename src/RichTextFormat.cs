/*
 * Turns a list of formatted text runs into parallel lists holding each run's starting character
 * and font index.
 */
using System.Collections.Generic;
namespace Docs.Excel
{
	internal struct RichTextFormat
	{
		public List<int> CharIndexes;
		public List<int> FontIndexes;
		public int Count;
		public RichTextFormat(int NumberOfItems)
		{
			this.CharIndexes = new List<int>(NumberOfItems);
			this.FontIndexes = new List<int>(NumberOfItems);
			this.Count = NumberOfItems;
		}
		public RichTextFormat(RichTextString UserRichString)
		{
			this.CharIndexes = new List<int>();
			this.FontIndexes = new List<int>();
			// Starts are running sums of run lengths. Runs "ab" with font 5 and "cde" with font 7
			// give CharIndexes 0, 2 and FontIndexes 5, 7. At least one run is required.
			int runStart = 0;
			this.CharIndexes.Add(0);
			this.FontIndexes.Add(UserRichString.RichString[0].IndFont);
			for (int i = 0; i < UserRichString.Count - 1; i++)
			{
				runStart += UserRichString.RichString[i]._RichString.Length;
				this.CharIndexes.Add(runStart);
				this.FontIndexes.Add(UserRichString.RichString[i + 1].IndFont);
			}
			this.Count = UserRichString.Count;
		}
	}
}
