/*
 * Captures what HTML output needs from one worksheet cell, all taken once in the constructor: its
 * borders, font, alignment, display background, formatted text, hyperlink, column width, row
 * height and merge state.
 */
namespace Docs.Excel
{
	internal class HtmlCell
	{
		#region Fields
		internal ExcelCellBorder borders;
		internal ExcelCellFont   font;

		internal TypeOfHAlignment horizontalAlignment;
		internal TypeOfVAlignment verticalAlignment;
		internal System.Drawing.Color backgroundColor;

		internal HtmlHyperlink hyperlink;

		internal string text;

		internal int indCellStyle;
		
		internal int Width;

		internal int Height;
		
		internal bool IsMerged;

		internal bool IsTopLeft;

		internal MergedExcelCells Merged;
		#endregion

		public HtmlCell(BasicExcelCell excelCell)
		{
			// Borders get a new object owned by a fresh default ExcelStyle rather than by the
			// cell's style. The font, by contrast, is the same object the cell's style holds.
			this.borders = new ExcelCellBorder(new ExcelStyle(), excelCell._CellStyle.borders);
			this.font    = excelCell._CellStyle.font;

			// General alignment on Number or RK cells becomes Right, while any explicit alignment
			// is kept.
			if(excelCell._CellStyle.hAlignment == TypeOfHAlignment.General && 
				(excelCell.CellType == TypeOfCells.Number || excelCell.CellType == TypeOfCells.RK))
			{
				this.horizontalAlignment = TypeOfHAlignment.Right;
			}
			else
			{
				this.horizontalAlignment = excelCell._CellStyle.hAlignment;
			}
			
			this.verticalAlignment   = excelCell._CellStyle.vAlignment;
			// With no fill and both colors equal to palette entries 65 and 64, the plain
			// background color is shown. Otherwise the pattern color is used as the background.
			if(excelCell._CellStyle.patternFillStyle == TypeOfFillPattern.None & 
				excelCell._CellStyle.backgroundColor == ColorPalette.GetColor(65) & 
				excelCell._CellStyle.patternForeColor == ColorPalette.GetColor(64))
			{
				this.backgroundColor = excelCell._CellStyle.backgroundColor;
			}
			else
			{
				this.backgroundColor
					= excelCell._CellStyle.patternForeColor;
			}
			
			if(excelCell.CellType == TypeOfCells.Hyperlink)
			{
				hyperlink = new HtmlHyperlink(excelCell.Hyperlink);
			}
			
			text = excelCell.ValueWithFormat();

			Width = excelCell.ParentWsheet.ColumnWidths.GetColumnWidth(excelCell._CellIndex.ColumnIndex);

			Height = excelCell.ParentWsheet._Rows[excelCell._CellIndex.RowIndex].Height;

			IsMerged = excelCell.IsMerged;

			IsTopLeft = excelCell.IsTopLeftCell;

			if(IsMerged)
			{
				Merged = new MergedExcelCells(excelCell.MergedCells);
			}
		}
	}
}
