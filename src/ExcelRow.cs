using System;
using System.Collections.Generic;
using	System.Drawing;
using	System.IO;

namespace Docs.Excel
	{
	/// <summary>
	/// Represents elements of single row.
	/// </summary>
	public class ExcelRow
	{
		/// <summary>
		/// Twips per point, the scale for Height: stored RowHeight is pixels × 20 × 0.75, so 20 px is stored as
		/// 300.
		/// </summary>
		internal const int TWIPS_PER_POINT = 20;
		/// <summary>
		/// RowIndex
		/// </summary>
		internal int RowIndex;
		/// <summary>
		/// FirstCol
		/// </summary>
		internal int FirstCol;
		/// <summary>
		/// LastCol
		/// </summary>
		internal int LastCol;
		/// <summary>
		/// RowHeight
		/// </summary>
		internal int RowHeight;
		/// <summary>
		/// Optimizer
		/// </summary>
		internal int Optimizer;
		/// <summary>
		/// Options
		/// </summary>
		internal RowOptionFlags Options;
		/// <summary>
		/// List of cells in single row.
		/// </summary>
		internal SortedList<int,BasicExcelCell> ExcelCells;  
		/// <summary>
		/// IndXF
		/// </summary>
		internal short IndXF;
		/// <summary>
		/// Worksheet, which contain the row.
		/// </summary>
		internal ExcelWorksheet parentWsheet;
		/// <summary>
		/// Style of the Row.
		/// </summary>
		internal RowStyle style;
		/// <summary>
		/// Initialize row
		/// </summary>
		/// <param name="RowIndex">Index of the row</param>
		/// <param name="worksheet">Worksheet, which contain the row</param>
		internal ExcelRow(int RowIndex,ExcelWorksheet worksheet)
		{
			this.parentWsheet = worksheet;
			this.RowIndex = RowIndex;
			FirstCol = worksheet.Dimension.FirstColumn;
			LastCol = worksheet.Dimension.LastColumn;
			// 255 reads back through Height as 255 / 20 / 0.75 = 17 px.
			RowHeight = 255;
			Optimizer = 0;
			// Of 320 (256 + 64), RowOptionFlags keeps only bit 64 (unsynced). Bit 256 is dropped
			// and Formatted stays off.
			Options = new RowOptionFlags(320);
			style = new RowStyle(worksheet.style,this);
			ExcelCells = new SortedList<int,BasicExcelCell>();
		}
		/// <summary>
		/// Initialize row with data from Biff8
		/// </summary>
		/// <param name="biff">Biff with data of row</param>
		/// <param name="worksheet">Worksheet, which will contain the row</param>
		/// <param name="xfCollection">List of styles</param>
		internal ExcelRow(GenericBiff biff, ExcelWorksheet worksheet, XFCollection xfCollection)
			{
			// Field order is row index, two ignored column words, height, a skipped word,
			// optimizer, options, then an XF index only when Formatted. Any read failure surfaces
			// as ExcelDataFormatException.
			try
			{
				Stream stream=new MemoryStream(biff.Data);
				BinaryReader reader=new BinaryReader(stream);
				parentWsheet = worksheet;
				RowIndex = reader.ReadUInt16();
				reader.ReadInt16();                   // Logic of FirstCol in document and in Biff Structure dont concide, by that reason value is ignored. 
				FirstCol = parentWsheet.Dimension.FirstColumn;
				reader.ReadInt16();					  // Logic of LastCol in document and in Biff Structure dont concide, by that reason value is ignored. 
				LastCol = parentWsheet.Dimension.LastColumn;
				// Only the low 15 bits are height. 0x7FFF clears the top bit.
				RowHeight = reader.ReadInt16() & 0x7FFF;
				reader.ReadInt16();
				Optimizer = reader.ReadInt16();
				Options = new RowOptionFlags(reader.ReadInt16());
				if (Options.Formatted)
					{
					IndXF = reader.ReadInt16();
					// The XF index is the low 12 bits. The upper four bits of the word are
					// discarded before indexing xfCollection.
					IndXF = (short)(IndXF & 0x0FFF);
					style = new RowStyle(xfCollection[IndXF],this);
					}
				else
					{
					style = new RowStyle(worksheet.style,this);
					}
				ExcelCells = new SortedList<int,BasicExcelCell>();
				}
			catch(Exception e)
				{
				throw new ExcelDataFormatException("Invalid data of ExcelRow record.",e);
				}
			}
		/// <summary>
		/// Initialize row by another row object.
		/// </summary>
		/// <param name="prototip">Original row.</param>
		/// <param name="worksheet">Worksheet, which will contain the row.</param>
		internal ExcelRow(ExcelRow prototip, ExcelWorksheet worksheet)
		{
			parentWsheet = worksheet;
			RowIndex = prototip.RowIndex;
			FirstCol = prototip.FirstCol;
			LastCol = prototip.LastCol;
			RowHeight = prototip.RowHeight;
			Optimizer = prototip.Optimizer;
			// Options is assigned by reference, so both rows share one RowOptionFlags and Hidden
			// changes show in both. Cells, by contrast, are rebuilt one by one below.
			Options = prototip.Options;
			style = new RowStyle(prototip.style,this);
			ExcelCells = new SortedList<int,BasicExcelCell>();
			BasicExcelCell[] cellList = prototip.GetCells();
			for(int i=0;i<cellList.Length;i++)
				ExcelCells.Add(cellList[i]._CellIndex.ColumnIndex, new BasicExcelCell(cellList[i], parentWsheet));
		}
		/// <summary>
		/// Removes the specified cell from the row, and changes all subsequent cells in their positions.
		/// </summary>
		/// <param name="Index"></param>
		internal void RemoveCell(int Index)
		{
			ExcelCells.Remove(Index);
			// This is a snapshot in ascending column order, because ExcelCells changes inside the
			// loop. Ascending order means slot column-1 has already been vacated when each cell
			// moves into it.
			BasicExcelCell[] snapshot = GetCells();
			foreach(BasicExcelCell cell in snapshot)
			{
				if(cell._CellIndex.ColumnIndex > Index)
				{
					ExcelCells.Remove(cell._CellIndex.ColumnIndex);
					cell._CellIndex.ColumnIndex -= 1;
					ExcelCells[cell._CellIndex.ColumnIndex] = cell;
				}
			}
		}

		/// <summary>
		/// Removes the specified cell from the row. Sorting not keep.
		/// </summary>
		/// <param name="Index"></param>
		internal void FastRemoveCell(int Index)
		{
			// Later cells keep their columns, so a gap is left at Index.
			ExcelCells.Remove(Index);
		}
		/// <summary>
		/// Inserts new cell in the current row, with offset subsequent cells.
		/// </summary>
		/// <param name="Index">Index of new cell.</param>
		internal void InsertCell(int Index)
		{
			// Builds a fresh list instead of incrementing keys in place, which would collide.
			// Example: cells at 2 and 3 with Index 2 give a new cell at 2 and the old ones at 3
			// and 4.
			SortedList<int,BasicExcelCell> newCells = new SortedList<int,BasicExcelCell>();
			BasicExcelCell[] cellList = GetCells();
			int i;
			for(i=0;i<cellList.Length;i++)
				{
				if(cellList[i]._CellIndex.ColumnIndex >= Index) break;
				newCells[cellList[i]._CellIndex.ColumnIndex] = cellList[i];
				}
			BasicExcelCell insertedCell = new BasicExcelCell(parentWsheet);
			insertedCell._CellIndex.RowIndex = RowIndex;
			insertedCell._CellIndex.ColumnIndex = Index;
			insertedCell._CellIndex.WsheetIndex = parentWsheet.WorksheetNumber;
			newCells[Index] = insertedCell;

			for (int j=i;j<cellList.Length;j++)
				{
				cellList[j]._CellIndex.ColumnIndex += 1;
				newCells[cellList[j]._CellIndex.ColumnIndex] = cellList[j];
				}

			ExcelCells = newCells;
		}
		/// <summary>
		/// Changes the height of the row, to fit the highest cell in the row.
		/// </summary>
		public void Autofit()
		{
			int ActualHeight = 0;
			int ActualWidth = 0;
			float NewHeight = 0;
			float Width = 1;
			// A 1×1 bitmap only supplies a Graphics for MeasureString.
			Bitmap bmp = new Bitmap(1,1);

			Graphics graph = Graphics.FromImage(bmp);
			BasicExcelCell[] cellList = GetCells();
			for(int i=0; i<cellList.Length; i++)
			{
				Font font = new Font(cellList[i].Style.Font.Name,(float)(cellList[i].Style.Font.Size));
				SizeF stringSize = graph.MeasureString(cellList[i].ValueWithFormat(), font);
				if(cellList[i]._CellStyle.WrapText)
				{
					if(cellList[i].IsMerged)
					{
						ActualWidth = 0;
						for(int column=cellList[i].MergedCells.FirstColumn; column<=cellList[i].MergedCells.LastColumn; column++)
						{
							ActualWidth +=  parentWsheet._Columns[column].Width;
						}
					}
					else
					{
						ActualWidth = parentWsheet._Columns[cellList[i].CellIndex.ColumnIndex].Width;
					}
					
					Width = stringSize.Width / ActualWidth;
					if(Width > 1)
					{
						if ((float)(Width - (int)(Width))>=0.001)
						{
							Width++;
						}
						NewHeight = Width * stringSize.Height;
						Width -=1;
						NewHeight += (float)(Width * stringSize.Height/(2*2));
						if(NewHeight > ActualHeight)
						{
							ActualHeight = (int)NewHeight;
							if(NewHeight - ActualHeight >= 0.5f)
							{
								ActualHeight++;
							}
						}
				
					}
					else
						if(stringSize.Height > ActualHeight)
						{
							ActualHeight = (int)stringSize.Height;
							if(stringSize.Height - ActualHeight >= 0.5f)
							{
								ActualHeight++;
							}
							//adjusting the leading top
							ActualHeight += 2*3;
						}
				}
				else
					if(stringSize.Height > ActualHeight)
					{
						ActualHeight = (int)stringSize.Height;
						if(stringSize.Height - ActualHeight >= 0.5f)
						{
							ActualHeight++;
						}
					}
					
			}
			// With no cells ActualHeight stays 0, so the row height becomes 0.
			this.Height = ActualHeight;
		}

		/// <summary>
		/// Returns list of cells in the row.
		/// </summary>
		/// <returns>List of cells in the row.</returns>
		internal BasicExcelCell[] GetCells()
		{
			// Returns a copy ordered by column, so callers may change ExcelCells while looping
			// over it.
			IList<BasicExcelCell> values = ExcelCells.Values;
			BasicExcelCell[] cells = new BasicExcelCell[values.Count];
			values.CopyTo(cells,0);
			return cells;
		}
		/// <summary>
		/// Single cell of the row.
		/// </summary>
		/// <param name="Index">The column number of the cell.</param>
		internal BasicExcelCell this[int Index]
			{
			get
				{
				if (ExcelCells.ContainsKey(Index)) return ExcelCells[Index];
				// Reading a missing column creates and stores an empty cell with the row's style,
				// so lookups grow the row.
				ExcelCells[Index]=new BasicExcelCell(style, parentWsheet, RowIndex, Index);
				return ExcelCells[Index];
				}
			set
				{
				// The key comes from the cell's own column, not from Index.
				ExcelCells[value.CellIndex.ColumnIndex]=value;
				}
			}
		/// <summary>
		/// Index of the row.
		/// </summary>
		public int Index
		{
			get 
			{
				return RowIndex;
			}
		}

		/// <summary>
		/// The height of the row in pixels.
		/// </summary>
		public int Height
		{
			get
			{
				// Integer truncation. 300 → 20 px, 255 → 17 px.
				return (int)(RowHeight/20.0/0.75);				
			}
			set
			{
				RowHeight = (int)(value * TWIPS_PER_POINT * 0.75);
			}
		}
		/// <summary>
		/// If True the row is hidden.
		/// </summary>
		public bool Hidden
		{
			get
			{
				return Options.ZeroHeight;
			}
			set
			{
				Options.ZeroHeight = value;
			}
		}
		/// <summary>
		/// Range of cells in the row.
		/// </summary>
		public ExcelCellRange Cells
		{
			get
			{
				return new ExcelCellRange(parentWsheet,style,RowIndex, ExcelCells,true);
			}
		}
		/// <summary>
		/// Default style of cells in the row.
		/// </summary>
		public ExcelStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				// Every existing cell gets this same RowStyle instance.
				style = new RowStyle(value, this);
				BasicExcelCell[] cellList = GetCells();
				foreach(BasicExcelCell cell in cellList)
				cell._CellStyle = style;
			}
		}
		/// <summary>
		/// Indicates whether elements of row empty or not.
		/// </summary>
		public bool IsEmpty
			{
			get
				{
				BasicExcelCell[] cellList=GetCells();
				foreach (BasicExcelCell cell in cellList)
					{
					// A row with no cells counts as empty.
					if (!cell.Style.IsDefaultStyle || !cell.IsEmpty || cell.IsMerged) return false;
					}
				return true;
				}
			}
		/// <summary>
		/// Index of last cell in the row. This index contain value from 0 to N. If N=0 then row is empty, else cell with index N is empty.
		/// </summary>
		internal int LastCellIndex
		{
			get
			{
				BasicExcelCell[] CellList = GetCells();
				if(CellList.Length == 0) return 0;
				int lastIndex = CellList[CellList.Length-1].CellIndex.ColumnIndex;
				// One past the last used column. Cells at 0 and 4 give 5, and no cells give 0.
				lastIndex += 1;
				return lastIndex;
			}
		}
		/// <summary>
		/// Index of first cell in the row. This index contain value from 0 to N. If N=0 then cell "A" is empty.
		/// </summary>
		internal int FirstCellIndex
		{
			get
			{
				BasicExcelCell[] CellList = GetCells();
				// Returns 0 both when there are no cells and when column 0 is used.
				if(CellList.Length == 0) return 0;
				return CellList[0].CellIndex.ColumnIndex;
			}
		}
		}
	}
