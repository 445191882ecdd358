/*
 * Maps number format indexes to format strings, with a fixed table of built-in formats kept apart
 * from the working table Formats. Formats starts empty. InitStandartFormatTable copies the
 * built-ins into it, and AddFormat then adds or replaces entries by index. Lookups go both ways,
 * index to string and string to index. CreateTagNumFmts writes out only the entries whose string
 * is not among the built-ins.
 */
using System.Collections.Generic;
using System.Text;
namespace Docs.Excel
{
	internal class FormatCollection
	{
		internal SortedList<short, string> Formats;
		internal SortedList<short, string> StandartFormats;
		public FormatCollection()
		{
			// Built-in formats by index. Indexes 23 to 36 are not listed here.
			this.StandartFormats = new SortedList<short, string>();
			this.Formats = new SortedList<short, string>();
			this.StandartFormats.Add(0, "");
			this.StandartFormats.Add(1, "0");
			this.StandartFormats.Add(2, "0.00");
			this.StandartFormats.Add(3, "#,##0");
			this.StandartFormats.Add(4, "#,##0.00");
			this.StandartFormats.Add(5, "($#,##0_);($#,##0)");
			this.StandartFormats.Add(6, "($#,##0_);[Red]($#,##0)");
			this.StandartFormats.Add(7, "($#,##0.00_);($#,##0.00)");
			this.StandartFormats.Add(8, "($#,##0.00_);[Red]($#,##0.00)");
			this.StandartFormats.Add(9, "0%");
			this.StandartFormats.Add(10, "0.00%");
			this.StandartFormats.Add(11, "0.00E+00");
			this.StandartFormats.Add(12, "# ?/?");
			this.StandartFormats.Add(13, "# ??/??");
			this.StandartFormats.Add(14, "mm/dd/yyyy");
			this.StandartFormats.Add(15, "d-mmm-yy");
			this.StandartFormats.Add(16, "d-mmm");
			this.StandartFormats.Add(17, "mmm-yy");
			this.StandartFormats.Add(18, "h:mm AM/PM");
			this.StandartFormats.Add(19, "h:mm:ss AM/PM");
			this.StandartFormats.Add(20, "h:mm");
			this.StandartFormats.Add(21, "h:mm:ss");
			this.StandartFormats.Add(22, "mm/dd/yyyy h:mm");
			this.StandartFormats.Add(37, "(#,##0_);(#,##0)");
			this.StandartFormats.Add(38, "(#,##0_);[Red](#,##0)");
			this.StandartFormats.Add(39, "(#,##0.00_);(#,##0.00)");
			this.StandartFormats.Add(40, "(#,##0.00_);[Red](#,##0.00)");
			this.StandartFormats.Add(41, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)");
			this.StandartFormats.Add(42, "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)");
			this.StandartFormats.Add(43, "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)");
			this.StandartFormats.Add(44, "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)");
			this.StandartFormats.Add(45, "mm:ss");
			this.StandartFormats.Add(46, "[h]:mm:ss");
			this.StandartFormats.Add(47, "mm:ss.0");
			this.StandartFormats.Add(48, "##0.0E+0");
			this.StandartFormats.Add(49, "@");
		}
		internal void InitStandartFormatTable()
		{
			// Adds every built-in entry to Formats. SortedList.Add throws on a key already
			// present, so this must run against a Formats table that holds none of these keys yet.
			IList<short> keys = this.StandartFormats.Keys;
			for (int i = 0; i < keys.Count; i++)
			{
				this.Formats.Add(keys[i], this.StandartFormats[keys[i]]);
			}
		}
		internal void AddFormat(Format NewFormat)
		{
			// An existing index has its string replaced instead of raising a duplicate key error.
			if (this.Formats.ContainsKey(NewFormat.FormatIndex))
			{
				this.Formats[NewFormat.FormatIndex] = NewFormat.FormatString;
				return;
			}
			this.Formats.Add(NewFormat.FormatIndex, NewFormat.FormatString);
		}
		/// <summary>
		/// Returns the lowest index holding the given string, or -1 when no entry matches.
		/// </summary>
		internal short GetFormatIndex(string format)
		{
			if (this.Formats.ContainsValue(format))
			{
				int index = this.Formats.IndexOfValue(format);
				return this.Formats.Keys[index];
			}
			return -1;
		}
		public string GetFormatString(short Index)
		{
			if (this.Formats.ContainsKey(Index))
			{
				return this.Formats[Index];
			}
			// An unknown index falls back to "@", the string stored at built-in index 49.
			return "@";
		}
		internal bool IsContainFormat(string format)
		{
			return this.Formats.ContainsValue(format);
		}
		internal Format this[int Key]
		{
			get
			{
				return new Format(this.Formats[(short)Key], Key);
			}
		}
		public bool IsOnlyBasicFormat
		{
			get
			{
				short[] keys = this.Keys;
				for (int i = 0; i < keys.Length; i++)
				{
					// Compares strings, not indexes, so a custom index holding a built-in string
					// still counts as basic.
					if (!this.StandartFormats.ContainsValue(this.Formats[keys[i]]))
					{
						return false;
					}
				}
				return true;
			}
		}
		public int Count
		{
			get
			{
				return this.Formats.Count;
			}
		}
		internal int MaxIndex
		{
			get
			{
				IList<short> keys = this.Keys;
				// The scan starts from the first key, so an empty table throws here.
				short maxIndex = keys[0];
				for (int i = 1; i < keys.Count; i++)
				{
					if (maxIndex < keys[i])
					{
						maxIndex = keys[i];
					}
				}
				return maxIndex;
			}
		}
		internal short[] Keys
		{
			get
			{
				short[] array = new short[this.Formats.Count];
				this.Formats.Keys.CopyTo(array, 0);
				return array;
			}
		}
		public string CreateTagNumFmts()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int count = 0;
			IList<short> keys = this.Formats.Keys;
			for (int i = 0; i < keys.Count; i++)
			{
				// Skips any entry whose string is built in, matching IsOnlyBasicFormat. For
				// example, Formats holding 0 → "" and 164 → "0.000" yields <numFmts count="1" >
				// wrapping one numFmt element for 164.
				if (!this.StandartFormats.ContainsValue(this.Formats[keys[i]]))
				{
					stringBuilder.Append(new Format(this.Formats[keys[i]], keys[i]).CreateTagNumFmt());
					count++;
				}
			}
			// The opening tag is inserted after the loop because the count is known only then.
			stringBuilder.Insert(0, "<numFmts count=\"" + count.ToString() + "\" >");
			stringBuilder.Append("</numFmts>");
			return stringBuilder.ToString();
		}
	}
}
