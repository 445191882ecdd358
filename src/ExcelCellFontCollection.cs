using System.Collections.Generic;
namespace Docs.Excel
{
	internal class ExcelCellFontCollection
	{
		private SortedList<short, ExcelCellFont> FontList;
		/// <summary>
		/// The font must already be in the list. Otherwise IndexOfValue gives -1 and the key lookup
		/// throws.
		/// </summary>
		public short GetFontIndex(ExcelCellFont Font)
		{
			int num = this.FontList.IndexOfValue(Font);
			IList<short> keys = this.FontList.Keys;
			return keys[num];
		}
		public short AddFont(ExcelCellFont NewFont, bool IsCheck)
		{
			// With IsCheck set, an equal font already in the list is reused instead of added
			// again.
			if (IsCheck)
			{
				int num = this.FontList.IndexOfValue(NewFont);
				if (num != -1)
				{
					IList<short> keys = this.FontList.Keys;
					return keys[num];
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
			short num = (short)this.FontList.Count;
			// Key 4 is never given out. The fifth font added gets key 5, and after that keys
			// follow the count plus one.
			if (num >= 4)
			{
				num += 1;
			}
			this.FontList.Add(num, NewFont);
			return num;
		}
		internal void AddRange(System.Collections.ICollection c)
		{
			foreach (object obj in c)
			{
				ExcelCellFont newFont = (ExcelCellFont)obj;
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
				IList<short> keys = this.FontList.Keys;
				keys.CopyTo(array, 0);
				return array;
			}
		}
	}
}
