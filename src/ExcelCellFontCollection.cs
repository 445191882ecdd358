/*
 * Keeps fonts in a sorted list keyed by a short index and hands out those indexes. When asked to
 * check, it reuses the key of an equal stored font. New keys follow the count but skip 4, so keys
 * run 0, 1, 2, 3, 5, 6 and onward.
 */
using System.Collections.Generic;
namespace Docs.Excel
{
	internal class ExcelCellFontCollection
	{
		private SortedList<short, ExcelCellFont> FontList;
		public short GetFontIndex(ExcelCellFont Font)
		{
			// The font must already be stored. A miss gives position -1, and reading Keys at -1
			// throws.
			int position = this.FontList.IndexOfValue(Font);
			return this.FontList.Keys[position];
		}
		public short AddFont(ExcelCellFont NewFont, bool IsCheck)
		{
			if (IsCheck)
			{
				int position = this.FontList.IndexOfValue(NewFont);
				if (position != -1)
				{
					return this.FontList.Keys[position];
				}
				return this.Add(NewFont);
			}
			else
			{
				return this.Add(NewFont);
			}
		}
		internal short Add(ExcelCellFont NewFont)
		{
			short key = (short)this.FontList.Count;
			if (key >= 4)
			{
				key += 1;
			}
			this.FontList.Add(key, NewFont);
			return key;
		}
		internal void AddRange(System.Collections.ICollection fonts)
		{
			foreach (ExcelCellFont newFont in fonts)
			{
				this.AddFont(newFont, false);
			}
		}
		internal void Clear()
		{
			this.FontList.Clear();
		}
		internal ExcelCellFont this[int Index]
		{
			get
			{
				return this.FontList[(short)Index];
			}
		}
		public ExcelCellFontCollection()
		{
			this.FontList = new SortedList<short, ExcelCellFont>();
		}
		public int Count
		{
			get
			{
				return this.FontList.Count;
			}
		}
		internal short[] Keys
		{
			get
			{
				short[] array = new short[this.FontList.Count];
				this.FontList.Keys.CopyTo(array, 0);
				return array;
			}
		}
	}
}
