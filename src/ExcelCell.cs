/*
 * Presents one cell or a rectangular block of cells as a single object over a list of
 * BasicExcelCell entries, along with the worksheet that holds them. Content members such as Value,
 * RichString, Hyperlink and the formula data read and write only the first cell. Corner positions
 * come from the first and last cells. Border and fill setters either go through the shared Style
 * wrapper, which the merged paths use, or walk every cell and set each cell's own style. Merging
 * builds one MergedExcelCells span from the corner positions and gives it to every cell, and
 * defined names are registered in the parent workbook's name list.
 */
using System.Collections.Generic;
using System.Drawing;
namespace Docs.Excel
{
	public class ExcelCell
	{
		/// <summary>
		/// Cells of the block. The border code reads this list row by row, with cells[0] as the
		/// top-left corner and the last entry as the bottom-right. The list must hold at least one
		/// cell, because the constructor and most members index cells[0].
		/// </summary>
		internal List<BasicExcelCell> cells;
		internal ExcelWorksheet worksheet;
		/// <summary>
		/// Style wrapper built from the first cell's style and bound to this object. The Style
		/// property returns it, and the Style setter replaces it.
		/// </summary>
		internal CellStyle style;
		internal ExcelCell(ExcelWorksheet worksheet, List<BasicExcelCell> cells)
		{
			this.worksheet = worksheet;
			this.cells = cells;
			style = new CellStyle(cells[0]._CellStyle, this);
		}
		/// <summary>
		/// Sets all four sides at once. A merged block is styled once through Style. Otherwise
		/// every cell gets every side, so inner cells also receive the same top, bottom, left and
		/// right lines.
		/// </summary>
		public void SetBordersStyles(TypeOfBorderLine TopLineStyle, System.Drawing.Color TopLineColor, TypeOfBorderLine BottomLineStyle, System.Drawing.Color BottomLineColor, TypeOfBorderLine LeftLineStyle, System.Drawing.Color LeftLineColor, TypeOfBorderLine RightLineStyle, System.Drawing.Color RightLineColor)
		{
			if (this.IsMerged)
			{
				this.Style.Borders.TopLineStyle = TopLineStyle;
				this.Style.Borders.TopLineColor = TopLineColor;
				this.Style.Borders.BottomLineStyle = BottomLineStyle;
				this.Style.Borders.BottomLineColor = BottomLineColor;
				this.Style.Borders.LeftLineStyle = LeftLineStyle;
				this.Style.Borders.LeftLineColor = LeftLineColor;
				this.Style.Borders.RightLineStyle = RightLineStyle;
				this.Style.Borders.RightLineColor = RightLineColor;
				return;
			}
			foreach (BasicExcelCell basicExcelCell in this.cells)
			{
				basicExcelCell.Style.Borders.TopLineStyle = TopLineStyle;
				basicExcelCell.Style.Borders.TopLineColor = TopLineColor;
				basicExcelCell.Style.Borders.BottomLineStyle = BottomLineStyle;
				basicExcelCell.Style.Borders.BottomLineColor = BottomLineColor;
				basicExcelCell.Style.Borders.LeftLineStyle = LeftLineStyle;
				basicExcelCell.Style.Borders.LeftLineColor = LeftLineColor;
				basicExcelCell.Style.Borders.RightLineStyle = RightLineStyle;
				basicExcelCell.Style.Borders.RightLineColor = RightLineColor;
			}
		}
		/// <summary>
		/// Applies one line style and color to the sides picked by the MultipleBorders flags. The
		/// merged path styles the block once through Style. The unmerged path walks the cells:
		/// Outside draws only the edge sides, and the other flags draw the picked sides on every
		/// cell.
		/// </summary>
		public void SetBordersStyles(TypeOfMultipleBorders MultipleBorders, TypeOfBorderLine LineStyle, System.Drawing.Color LineColor)
		{
			if (this.IsMerged)
			{
				// A merged block is styled as one unit here, so Outside is widened to All before
				// the side flags are tested.
				if (MultipleBorders == TypeOfMultipleBorders.Outside)
				{
					MultipleBorders = TypeOfMultipleBorders.All;
				}
				if ((MultipleBorders & TypeOfMultipleBorders.Top) == TypeOfMultipleBorders.Top)
				{
					this.Style.Borders.TopLineStyle = LineStyle;
					this.Style.Borders.TopLineColor = LineColor;
				}
				if ((MultipleBorders & TypeOfMultipleBorders.Bottom) == TypeOfMultipleBorders.Bottom)
				{
					this.Style.Borders.BottomLineStyle = LineStyle;
					this.Style.Borders.BottomLineColor = LineColor;
				}
				if ((MultipleBorders & TypeOfMultipleBorders.Left) == TypeOfMultipleBorders.Left)
				{
					this.Style.Borders.LeftLineStyle = LineStyle;
					this.Style.Borders.LeftLineColor = LineColor;
				}
				if ((MultipleBorders & TypeOfMultipleBorders.Right) == TypeOfMultipleBorders.Right)
				{
					this.Style.Borders.RightLineStyle = LineStyle;
					this.Style.Borders.RightLineColor = LineColor;
				}
				// Diagonal sets both directions and returns at once, so the DiagonalDown and
				// DiagonalUp tests below cannot narrow it to one direction.
				if ((MultipleBorders & TypeOfMultipleBorders.Diagonal) == TypeOfMultipleBorders.Diagonal)
				{
					this.Style.Borders.Diagonal = TypeOfDiagonal.Both;
					this.Style.Borders.DiagonalLineStyle = LineStyle;
					this.Style.Borders.DiagonalLineColor = LineColor;
					return;
				}
				if ((MultipleBorders & TypeOfMultipleBorders.DiagonalDown) == TypeOfMultipleBorders.DiagonalDown)
				{
					this.Style.Borders.Diagonal = TypeOfDiagonal.Down;
					this.Style.Borders.DiagonalLineStyle = LineStyle;
					this.Style.Borders.DiagonalLineColor = LineColor;
				}
				// Down and Up are tested in turn. If both pass, Up is assigned last and is the
				// value that stays.
				if ((MultipleBorders & TypeOfMultipleBorders.DiagonalUp) == TypeOfMultipleBorders.DiagonalUp)
				{
					this.Style.Borders.Diagonal = TypeOfDiagonal.Up;
					this.Style.Borders.DiagonalLineStyle = LineStyle;
					this.Style.Borders.DiagonalLineColor = LineColor;
					return;
				}
			}
			else
			{
				foreach (BasicExcelCell cell in this.cells)
				{
					// Outside styles only the block's edges. Edge positions are worked out from
					// the column and row counts, treating the list as rows laid end to end.
					if ((MultipleBorders & TypeOfMultipleBorders.Outside) == TypeOfMultipleBorders.Outside)
					{
						// The counts come from the corner cells. A first cell at column 1, row 2
						// and a last cell at column 3, row 4 give 3 columns and 3 rows.
						int columnCount = this.cells[this.cells.Count - 1]._CellIndex.ColumnIndex - this.cells[0]._CellIndex.ColumnIndex + 1;
						int rowCount = this.cells[this.cells.Count - 1]._CellIndex.RowIndex - this.cells[0]._CellIndex.RowIndex + 1;
						// Top edge is list positions 0 to columnCount-1. For a 3x3 block that is 0, 1 and
						// 2.
						for (int i = 0; i < columnCount; i++)
						{
							this.cells[i].Style.Borders.TopLineStyle = LineStyle;
							this.cells[i].Style.Borders.TopLineColor = LineColor;
						}
						// The bottom edge is the last row's slice of the list. For a 3x3 block
						// that is positions 6 up to, but not including, 9.
						int bottomStart = (rowCount - 1) * columnCount;
						int bottomEnd = rowCount * columnCount;
						for (int i = bottomStart; i < bottomEnd; i++)
						{
							this.cells[i].Style.Borders.BottomLineStyle = LineStyle;
							this.cells[i].Style.Borders.BottomLineColor = LineColor;
						}
						// The left edge is the first cell of each row: positions 0, 3 and 6 in a
						// 3x3 block.
						for (int i = 0; i < rowCount; i++)
						{
							this.cells[i * columnCount].Style.Borders.LeftLineStyle = LineStyle;
							this.cells[i * columnCount].Style.Borders.LeftLineColor = LineColor;
						}
						// Offset of the last column in each row. For a 3x3 block the right edge is 2,
						// 5 and 8.
						int lastColumnOffset = columnCount - 1;
						for (int i = 0; i < rowCount; i++)
						{
							this.cells[lastColumnOffset + i * columnCount].Style.Borders.RightLineStyle = LineStyle;
							this.cells[lastColumnOffset + i * columnCount].Style.Borders.RightLineColor = LineColor;
						}
					}
					// Unlike Outside, the single-side flags apply to every cell in the block,
					// interior cells included.
					if ((MultipleBorders & TypeOfMultipleBorders.Top) == TypeOfMultipleBorders.Top)
					{
						cell.Style.Borders.TopLineStyle = LineStyle;
						cell.Style.Borders.TopLineColor = LineColor;
					}
					if ((MultipleBorders & TypeOfMultipleBorders.Bottom) == TypeOfMultipleBorders.Bottom)
					{
						cell.Style.Borders.BottomLineStyle = LineStyle;
						cell.Style.Borders.BottomLineColor = LineColor;
					}
					if ((MultipleBorders & TypeOfMultipleBorders.Left) == TypeOfMultipleBorders.Left)
					{
						cell.Style.Borders.LeftLineStyle = LineStyle;
						cell.Style.Borders.LeftLineColor = LineColor;
					}
					if ((MultipleBorders & TypeOfMultipleBorders.Right) == TypeOfMultipleBorders.Right)
					{
						cell.Style.Borders.RightLineStyle = LineStyle;
						cell.Style.Borders.RightLineColor = LineColor;
					}
					// Diagonal takes both directions. Down and Up are tested only when Diagonal is
					// absent, and Up, tested second, overrides Down.
					if ((MultipleBorders & TypeOfMultipleBorders.Diagonal) == TypeOfMultipleBorders.Diagonal)
					{
						cell.Style.Borders.Diagonal = TypeOfDiagonal.Both;
						cell.Style.Borders.DiagonalLineStyle = LineStyle;
						cell.Style.Borders.DiagonalLineColor = LineColor;
					}
					else
					{
						if ((MultipleBorders & TypeOfMultipleBorders.DiagonalDown) == TypeOfMultipleBorders.DiagonalDown)
						{
							cell.Style.Borders.Diagonal = TypeOfDiagonal.Down;
							cell.Style.Borders.DiagonalLineStyle = LineStyle;
							cell.Style.Borders.DiagonalLineColor = LineColor;
						}
						if ((MultipleBorders & TypeOfMultipleBorders.DiagonalUp) == TypeOfMultipleBorders.DiagonalUp)
						{
							cell.Style.Borders.Diagonal = TypeOfDiagonal.Up;
							cell.Style.Borders.DiagonalLineStyle = LineStyle;
							cell.Style.Borders.DiagonalLineColor = LineColor;
						}
					}
				}
			}
		}
		/// <summary>
		/// Writes through the block's Style wrapper in every case, without the merged or per-cell
		/// split that the border setters have.
		/// </summary>
		public void SetDiagonalStyle(TypeOfDiagonal Diagonal, TypeOfBorderLine DiagonalLineStyle, System.Drawing.Color DiagonalLineColor)
		{
			this.Style.Borders.Diagonal = Diagonal;
			this.Style.Borders.DiagonalLineStyle = DiagonalLineStyle;
			this.Style.Borders.DiagonalLineColor = DiagonalLineColor;
		}
		public void SetFillColorOfCell(System.Drawing.Color BackGroundColor, System.Drawing.Color PatternForeColor, TypeOfFillPattern PatternFillStyle)
		{
			this.Style.BackgroundColor = BackGroundColor;
			this.Style.PatternForeColor = PatternForeColor;
			this.Style.PatternFillStyle = PatternFillStyle;
		}
		/// <summary>
		/// Changes only the background color. The pattern color and fill style keep their current
		/// values.
		/// </summary>
		public void SetFillColorOfCell(System.Drawing.Color BackGroundColor)
		{
			this.Style.BackgroundColor = BackGroundColor;
		}
		/// <summary>
		/// Precedents are taken from the first cell alone.
		/// </summary>
		public ExcelCell[] GetTracePrecedents()
		{
			return this.cells[0].GetTracePrecedents();
		}
		/// <summary>
		/// The name is keyed by worksheet number and the two corner cell indexes. Setting an empty
		/// string adds nothing and removes nothing. Any other value adds a new CellName entry
		/// spanning the block.
		/// </summary>
		public string DefinedName
		{
			get
			{
				return this.worksheet.ParentWbook.defineCellNameList.GetCellName(this.worksheet.WorksheetNumber, this.cells[0]._CellIndex, this.cells[this.cells.Count - 1]._CellIndex).name;
			}
			set
			{
				if (value != string.Empty)
				{
					this.worksheet.ParentWbook.defineCellNameList.Add(new CellName(value, this.cells[0]._CellIndex, this.cells[this.cells.Count - 1]._CellIndex));
				}
			}
		}
		/// <summary>
		/// Value and the members after it, up to and including RPN, act on the first cell only. The
		/// other cells in the block keep their own contents.
		/// </summary>
		public object Value
		{
			get
			{
				return this.cells[0].Value;
			}
			set
			{
				this.cells[0].Value = value;
			}
		}
		public RichTextString RichString
		{
			get
			{
				return this.cells[0].RichString;
			}
			set
			{
				this.cells[0].RichString = value;
			}
		}
		public ExcelCellHyperlink Hyperlink
		{
			get
			{
				return this.cells[0].Hyperlink;
			}
			set
			{
				this.cells[0].Hyperlink = value;
			}
		}
		public string FormulaString
		{
			get
			{
				return this.cells[0].FormulaString;
			}
		}
		internal byte[] RPN
		{
			get
			{
				return this.cells[0].RPN;
			}
			set
			{
				this.cells[0].RPN = value;
			}
		}
		/// <summary>
		/// The setter wraps the given style in a new CellStyle bound to this object. It assigns
		/// that one wrapper to every cell, replacing the wrapper built in the constructor.
		/// </summary>
		public ExcelStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = new CellStyle(value, this);
				foreach (BasicExcelCell basicExcelCell in this.cells)
				{
					basicExcelCell.Style = this.style;
				}
			}
		}
		public string ValueWithFormat()
		{
			return this.cells[0].ValueWithFormat();
		}
		/// <summary>
		/// Reads true when any cell reports being merged, so one merged cell is enough.
		/// </summary>
		public bool IsMerged
		{
			get
			{
				foreach (BasicExcelCell basicExcelCell in this.cells)
				{
					if (basicExcelCell.IsMerged)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				// Merging builds a single MergedExcelCells span from the corners and shares it
				// among all cells. For example, a block from row 2, column 1 to row 4, column 3
				// spans rows 2 to 4 and columns 1 to 3.
				if (value)
				{
					int firstRowIndex = this.cells[0].CellIndex.RowIndex;
					int lastRowIndex = this.cells[this.cells.Count - 1].CellIndex.RowIndex;
					int firstColumnIndex = this.cells[0].CellIndex.ColumnIndex;
					int lastColumnIndex = this.cells[this.cells.Count - 1].CellIndex.ColumnIndex;
					MergedExcelCells mergedCells = new MergedExcelCells(firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex);
					foreach (BasicExcelCell basicExcelCell in this.cells)
					{
						basicExcelCell.MergedCells = mergedCells;
					}
					return;
				}
				// Unmerging keeps each cell's existing MergedCells object and only clears its
				// IsMerged flag.
				foreach (BasicExcelCell basicExcelCell in this.cells)
				{
					basicExcelCell.MergedCells.IsMerged = false;
				}
			}
		}
		/// <summary>
		/// True only when no cell in the block reports content.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				foreach (BasicExcelCell basicExcelCell in this.cells)
				{
					if (!basicExcelCell.IsEmpty)
					{
						return false;
					}
				}
				return true;
			}
		}
		/// <summary>
		/// The first indexes come from cells[0], and the last indexes come from the final entry.
		/// </summary>
		public int FirstRowIndex
		{
			get
			{
				return this.cells[0]._CellIndex.RowIndex;
			}
		}
		public int FirstColumIndex
		{
			get
			{
				return this.cells[0]._CellIndex.ColumnIndex;
			}
		}
		public int LastRowIndex
		{
			get
			{
				return this.cells[this.cells.Count - 1]._CellIndex.RowIndex;
			}
		}
		public int LastColumIndex
		{
			get
			{
				return this.cells[this.cells.Count - 1]._CellIndex.ColumnIndex;
			}
		}
		/// <summary>
		/// Height and Width are index differences, so a single cell gives 0 and a 3x3 block gives
		/// 2.
		/// </summary>
		public int Height
		{
			get
			{
				return this.LastRowIndex - this.FirstRowIndex;
			}
		}
		public int Width
		{
			get
			{
				return this.LastColumIndex - this.FirstColumIndex;
			}
		}
		public ExcelWorksheet Worksheet
		{
			get
			{
				return this.worksheet;
			}
		}
	}
}
