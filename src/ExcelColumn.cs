/*
 * Gives one worksheet column a handle for reading and changing its width, hidden flag, style and
 * cells. Width and Hidden go straight to the worksheet's column descriptors, while the cell views
 * are rebuilt from the rows on every call. The static helpers convert between column letters and
 * numbers.
 */
using System;
using Docs.Excel;

namespace Docs.Excel
{
	public class ExcelColumn
	{
		internal int ColumnIndex;
		private ColumnStyle style;
		private ExcelWorksheet ParentWsheet;

		internal ExcelColumn(int ColumnIndex, ExcelStyle style, ExcelWorksheet Wsheet)
		{
			ParentWsheet		= Wsheet;
			// The given style is wrapped in a ColumnStyle bound to this column, and the Style
			// property returns that wrapper.
			this.style		= new ColumnStyle(style, this);
			this.ColumnIndex	= ColumnIndex;
		}

		public void Autofit()
		{
			int result = 0;
			System.Drawing.SizeF stringSize;
			System.Drawing.Font font;
			System.Drawing.Bitmap img = new System.Drawing.Bitmap(1, 1);
			System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(img);

			// Measures each row's formatted text in that cell's own font on a throwaway 1x1 bitmap
			// graphics, keeping the widest result truncated to an int. If no row is measured,
			// Width becomes 0.
			for(int i = 0; i < ParentWsheet._Rows.LastRow; i++)
			{
				font = new System.Drawing.Font(ParentWsheet.Cells[i,ColumnIndex].Style.Font.Name, (float)ParentWsheet.Cells[i,ColumnIndex].Style.Font.Size);
				stringSize = graph.MeasureString(ParentWsheet.Cells[i,ColumnIndex].ValueWithFormat(), font);
				if(stringSize.Width > result)
				{
					result = (int)stringSize.Width;
				}
			}

			Width = result;
		}

		internal BasicExcelCell[] GetCells()
		{
			System.Collections.Generic.List<BasicExcelCell> cellArray = new System.Collections.Generic.List<BasicExcelCell>();
			ExcelRow[] rows = ParentWsheet.Rows.GetRows();
			
			foreach(ExcelRow row in rows)
			{
				BasicExcelCell[] rowCells = row.GetCells();

				foreach(BasicExcelCell cell in rowCells)
				{
					if(cell._CellIndex.ColumnIndex == ColumnIndex)
					{
						cellArray.Add(row[ColumnIndex]);
					}
				}
			}

			return cellArray.ToArray();
		}
		
		public int Index
		{
			get
			{
				return ColumnIndex;
			}
		}

		public int Width
		{
			get
			{
				return ParentWsheet.ColumnWidths.GetColumnWidth(ColumnIndex);
			}
			set
			{
				ParentWsheet.ColumnWidths.SetColumnWidth(ColumnIndex, value);
			}
		}

		public bool Hidden
		{
			get
			{
				bool result;
				// Any stored value other than 1 reads as not hidden.
				if(ParentWsheet.ColumnWidths.GetColumnDescriptor(ColumnIndex).Hidden != 1)
				{
					result = false;
				}
				else
				{
					result = true;
				}
				return result;
			}
			set
			{
				ParentWsheet.ColumnWidths.GetColumnDescriptor(ColumnIndex).Hidden = (value == true ? 1 : 0);
			}
		}

		public ExcelCellRange Cells
		{
			get
			{
				System.Collections.Generic.SortedList<int, BasicExcelCell> cellArray = new System.Collections.Generic.SortedList<int,BasicExcelCell>();
				ExcelRow[] rows = ParentWsheet.Rows.GetRows();
			
				foreach(ExcelRow row in rows)
				{
					BasicExcelCell[] rowCells = row.GetCells();

					foreach(BasicExcelCell cell in rowCells)
					{
						if(cell._CellIndex.ColumnIndex == ColumnIndex)
						{
							// Keyed by RowIndex, so the range holds the cells top to bottom.
							cellArray.Add(row.RowIndex, row[ColumnIndex]);
						}
					}
				}

				return new ExcelCellRange(ParentWsheet, ParentWsheet.ColumnWidths.GetColumnDescriptor(ColumnIndex).columnStyle, ColumnIndex, cellArray, false);
			}
		}

		public ExcelStyle Style
		{
			get
			{
				return style;
			}
		}

		#region Static Methods
		public static string ColumnIndexToName(int Index)
		{
			if((Index < 0) || (Index >16384))
			{
				throw new ExcelColumnIndexException("Incorrect index of column.");
			}
			
			char[] alphabet = new char[]{'A','B','C','D','E','F','G','H','I','J','K','L','M','N','O','P','Q','R','S','T','U','V','W','X','Y','Z'};
			// Takes a one-based number: 1 gives A and 26 gives Z. For 28, the value becomes 27 and
			// splits into a leading 1 (A) and a remainder of 1 (B), giving AB.
			Index -= 1;
			int leadingIndex = Index / 26;
			
			if(leadingIndex > 0)
			{
				return ColumnIndexToName(leadingIndex)+alphabet[Index % 26].ToString();
			}
			else
			{
				return alphabet[Index % 26].ToString();
			}
		}

		public static int ColumNameToIndex(string Name)
		{
			// Gives a zero-based result, unlike ColumnIndexToName: A is 0, and AB is (0+1)*26 + 1
			// = 27. Each earlier letter counts from 1, hence the +1 before multiplying.
			int result = Name.ToUpper()[0]-64-1;

			for(int i = 1; i < Name.Length; i++)
			{
				result = (result+1)*26;
				result += Name.ToUpper()[i]-64-1;
			}

			return result;
		}
		#endregion
	}
}
