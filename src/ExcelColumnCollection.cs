/*
 * Works on a worksheet's columns as a set: the indexers hand out column objects, and Insert,
 * Remove and MoveColumn shift a column's cells, merged-region bounds, descriptors and formula
 * references together. Each structural change keeps the same order: adjust the merged bounds,
 * change the column data, then rewrite every formula's parsed form and regenerate its text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Docs.Excel;

namespace Docs.Excel
{
	public class ExcelColumnCollection
	{
		internal ExcelWorksheet worksheet;
		internal ExcelRowCollection rows;
		
		internal ExcelColumnCollection(ExcelWorksheet Wsheet)
		{
			worksheet = Wsheet;
			rows = Wsheet.Rows;
		}

		internal int GetSimpleIndex(string address)
		{
			// Only the first character is checked, and only against uppercase, so a lowercase
			// first letter is rejected even though the converter uppercases. The index returned is
			// zero-based.
			if(address[0] < 'A' || address[0] > 'Z')
			{
				throw new ExcelColumnIndexException("The column index contains odd symbols.");
			}

			return ExcelColumn.ColumNameToIndex(address);
		}

		public void Remove(int Index)
		{
			SortedList<string,MergedExcelCells> mergedCells = rows.GetMergedCellList();

			for(int m = 0; m < mergedCells.Values.Count; m++)
			{
				for(int i = mergedCells.Values[m].FirstRow; i <= mergedCells.Values[m].LastRow; i++)
				{
					for(int j = mergedCells.Values[m].FirstColumn; j <= mergedCells.Values[m].LastColumn; j++)
					{
						// A region starting after the removed column moves left, while one
						// starting exactly at it keeps its first column as the next column slides
						// in. Insert uses >= instead, so a region starting at the inserted column
						// moves right whole.
						if(mergedCells.Values[m].FirstColumn > Index)
						{
							rows[i][j].MergedCells.FirstColumn --;
						}
						if(mergedCells.Values[m].LastColumn >= Index)
						{
							rows[i][j].MergedCells.LastColumn --;
						}
					}
				}
			}

			ExcelRow[] currRows = rows.GetRows();
			

			foreach(ExcelRow row in currRows)
			{
				row.RemoveCell(Index);
			}
			
			worksheet.ColumnWidths.RemoveColumnInfo(Index);

			foreach(ExcelRow row in currRows)
			{
				BasicExcelCell[] currCells = row.GetCells();

				foreach(BasicExcelCell cell in currCells)
				{
					if(cell.IsFormula)
					{
						// This runs after the cells are removed, so the rewritten references match
						// the new layout; the regenerated text gets its leading '=' back.
						FormulaParser.ReplaceRef(ref cell._RPN, Index, false, false);
						cell._FormulaString = "=" + FormulaParser.RPNToString(cell._RPN, worksheet.ParentWbook);
					}
				}
			}
		}

		public void MoveColumn(int ColumnIndex, int ColumnPosition)
		{
			// The new column goes at ColumnPosition for a move to the left and one past it for a
			// move to the right, so the moved column ends at ColumnPosition. Cells are moved into
			// it before the source is removed; a source to the right of the insert has shifted
			// one column right. Formulas are recounted before that removal.
			Insert(ColumnIndex > ColumnPosition ? ColumnPosition : ++ColumnPosition);
			// For example, moving 5 to 2 inserts at 2, so the source is now 6; its cells go to 2
			// and column 6 is removed. Moving 2 to 5 inserts at 6 and fills it from 2, and
			// removing 2 brings the new column back to 5.
			if(ColumnIndex >= ColumnPosition) ColumnIndex++;
			ExcelRow[] currRows = rows.GetRows();

			for(int i = 0; i < currRows.Length; i++)
			{
				worksheet.Cells.MoveCell(currRows[i].RowIndex, ColumnIndex, currRows[i].RowIndex, ColumnPosition);
			}

			worksheet.ParentWbook.RecountFormulas();
			Remove(ColumnIndex);
		}
		
		public void Insert(int Index)
		{
			SortedList<string,MergedExcelCells> mergedCells = rows.GetMergedCellList();

			for(int m = 0; m < mergedCells.Values.Count; m++)
			{
				for(int i = mergedCells.Values[m].FirstRow; i <= mergedCells.Values[m].LastRow; i++)
				{
					for(int j=mergedCells.Values[m].FirstColumn; j<=mergedCells.Values[m].LastColumn; j++)
					{
						if(mergedCells.Values[m].FirstColumn >= Index)
						{
							rows[i][j].MergedCells.FirstColumn ++;
						}
						if(mergedCells.Values[m].LastColumn >= Index)
						{
							rows[i][j].MergedCells.LastColumn ++;
						}	
					}
				}
			}

			// The new descriptor starts unhidden, with its own copy of the worksheet style.
			worksheet.ColumnWidths.InsertColumnDescriptor(Index, new ColumnDescriptor(Index, 2341, 0, new ExcelStyle(worksheet.style)));
			
			ExcelRow[] currRows = rows.GetRows();

			foreach(ExcelRow row in currRows)
			{
				row.InsertCell(Index);
			}

			foreach(ExcelRow row in currRows)
			{
				BasicExcelCell[] currCells = row.GetCells();

				foreach(BasicExcelCell cell in currCells)
				{
					if(cell.IsFormula)
					{
						FormulaParser.ReplaceRef(ref cell._RPN, Index, false, true);
						cell._FormulaString = "=" + FormulaParser.RPNToString(cell._RPN, worksheet.ParentWbook);
						// Cells the insert makes inside a range are linked too.
						cell.FindConnection();
					}
				}
			}
		}

		public ExcelColumn this[int index]
		{
			get
			{
				if((index < 0) || (index > 16383))
				{
					throw new ExcelColumnIndexException("Incorrect index of column.");
				}
				else
				{
					// A new column object is built on each access, and its ColumnStyle wrapper is
					// stored back as the descriptor's style.
					ExcelColumn result   = new ExcelColumn(index, worksheet.ColumnWidths.GetColumnDescriptor(index).columnStyle, worksheet);
					worksheet.ColumnWidths.GetColumnDescriptor(index).columnStyle = result.Style;
					return result;
				}
			}
		}

		public ExcelColumn this[string address]
		{
			get
			{
				int colID			= GetSimpleIndex(address);
				ExcelColumn result	= new ExcelColumn(colID, worksheet.ColumnWidths.GetColumnDescriptor(colID).columnStyle, worksheet);
				worksheet.ColumnWidths.GetColumnDescriptor(colID).columnStyle = result.Style;
				return result; 
			}
		}

		public int Count
		{
			get
			{
				// Reports the rows' last column index, not a count of column objects.
				return worksheet.Rows.LastColumnIndex;
			}
		}
	}
}
