/*
 * Keeps a worksheet's print area as a CellName called "Print_Area", plus a flag that says whether
 * one is set. Every SetPrintArea overload resolves its cells to addresses and calls
 * CreatePrintArea. ClearPrintArea puts back an empty CellName and clears the flag.
 */
namespace Docs.Excel
	{
	public class PrintArea
		{
		private ExcelWorksheet parentWorksheet;
		private CellName area;
		private bool hasPrintArea;

		internal PrintArea(ExcelWorksheet parentWorksheet)
			{
			this.parentWorksheet = parentWorksheet;
			this.area = new CellName();
			this.hasPrintArea = false;
			}

		/// <summary>
		/// Copies another sheet's print area by rebuilding its CellName with this worksheet's
		/// number.
		/// </summary>
		internal PrintArea(ExcelWorksheet worksheet, PrintArea prototip)
			{
			this.parentWorksheet = worksheet;
			this.area = new CellName(prototip.area, worksheet.WorksheetNumber);
			this.hasPrintArea = prototip.hasPrintArea;
			}

		public void SetPrintArea(ExcelCell topLeft, ExcelCell bottomRight)
			{
			CreatePrintArea(topLeft.cells[0]._CellIndex, bottomRight.cells[0]._CellIndex);
			}

		public void SetPrintArea(ExcelCell range)
			{
			// The area runs from the first to the last cell that the range holds.
			CreatePrintArea(range.cells[0]._CellIndex, range.cells[range.cells.Count - 1]._CellIndex);
			}

		public void SetPrintArea(int topLeftRowIndex, int topLeftColumnIndex, int bottomRightRowIndex, int bottomRightColumnIndex)
			{
			CreatePrintArea(parentWorksheet._Rows[topLeftRowIndex][topLeftColumnIndex]._CellIndex, parentWorksheet._Rows[bottomRightRowIndex][bottomRightColumnIndex]._CellIndex);
			}

		internal void CreatePrintArea(ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
			{
			this.area = new CellName("Print_Area", topLeft, bottomRight);
			this.hasPrintArea = true;
			}

		public void ClearPrintArea()
			{
			area = new CellName();
			hasPrintArea = false;
			}

		/// <summary>
		/// Reads the stored corners whether or not HasPrintArea is true, so check that flag to know
		/// whether they describe a real area.
		/// </summary>
		public void GetPrintArea(out int topLeftRow, out int topLeftColumn, out int bottomRightRow, out int bottomRightColumn)
			{
			topLeftRow = area.topLeft.RowIndex;
			topLeftColumn = area.topLeft.ColumnIndex;
			bottomRightRow = area.bottomRight.RowIndex;
			bottomRightColumn = area.bottomRight.ColumnIndex;
			}

		internal CellName GetPrintArea()
			{
			return this.area;
			}

		public bool HasPrintArea
			{
			get
				{
				return this.hasPrintArea;
				}
			}
		}
	}
