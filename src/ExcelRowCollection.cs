using System;
using System.Collections.Generic;

namespace Docs.Excel
	{
	/// <summary>
	/// Manage the Rows in a Worksheet
	/// </summary>
	public class ExcelRowCollection
		{
		/// <summary>
		/// Keyed by row index. Each key must equal the row's RowIndex for the shifting code below.
		/// </summary>
		private SortedList<int, ExcelRow> Rows;
		private ExcelWorksheet	ParentWsheet;
		/// <summary>
		/// Initialize.
		/// </summary>
		/// <param name="Wsheet">Worksheet.</param>
		internal ExcelRowCollection(ExcelWorksheet Wsheet)
			{
			ParentWsheet=Wsheet;
			Rows=new SortedList<int, ExcelRow>();
			}
		/// <summary>
		/// Add new row.
		/// </summary>
		/// <param name="NewRow">Element for adding into collection.</param>
		internal void Add(ExcelRow NewRow)
			{
			// Replaces any row already stored at that index.
			Rows[NewRow.RowIndex]=NewRow;
			}
		/// <summary>
		/// Removes the specified row from the collection. Sorting not keep.
		/// </summary>
		/// <param name="RowIndex">Index of Row for delete.</param>
		internal void FastRemoveRow(int RowIndex)
		{
			// No renumbering, merge or formula update, so a gap is left.
			Rows.Remove(RowIndex);
		}
		/// <summary>
		/// Removes th specified row from the collection, and changes all subsequent rows in their positions.
		/// </summary>
		/// <param name="RowIndex">Index of Row for delete.</param>
		public void Remove(int RowIndex)
			{
			// Merged ranges are adjusted first, while Rows still holds the old indexes. Example:
			// merge 3–6 becomes 3–5 when removing 4, and 2–5 when removing 2.
			SortedList<string,MergedExcelCells> mergedCells = GetMergedCellList();
			for(int i=0; i<mergedCells.Values.Count; i++)
			{
				for(int j=mergedCells.Values[i].FirstRow; j<=mergedCells.Values[i].LastRow; j++)
				{
					for(int k=mergedCells.Values[i].FirstColumn; k<=mergedCells.Values[i].LastColumn; k++)
					{
						if(mergedCells.Values[i].FirstRow > RowIndex)
						{
							Rows[j][k].MergedCells.FirstRow -= 1;
		}
						if(mergedCells.Values[i].LastRow >= RowIndex)
						{
							Rows[j][k].MergedCells.LastRow -= 1;
						}
					}
				}
			}
			
			// Ascending snapshot. Each later row is stored under index-1 before its old key is
			// removed, and that slot was freed by the previous step.
			ExcelRow[] snapshot = GetRows();
			foreach(ExcelRow row in snapshot)
				{
				if(row.RowIndex == RowIndex) Rows.Remove(RowIndex);
				if(row.RowIndex > RowIndex)
					{
					row.RowIndex--;
					Rows[row.RowIndex] = row;
					Rows.Remove(row.RowIndex+1);
					BasicExcelCell[] rowCells = row.GetCells();
					foreach(BasicExcelCell cell in rowCells)
						cell._CellIndex.RowIndex -= 1;
					}
				}

			// Formula references are rewritten in every snapshot row, including the deleted one,
			// after renumbering.
			foreach(ExcelRow row in snapshot)
				{
				BasicExcelCell[] rowCells = row.GetCells();
				foreach(BasicExcelCell cell in rowCells)
					{
					if(cell.IsFormula)
					{
						FormulaParser.ReplaceRef(ref cell._RPN,RowIndex, true,false);
						cell._FormulaString = "=" + FormulaParser.RPNToString(cell._RPN, ParentWsheet.ParentWbook);
					}
					}
			}
		}
		/// <summary>
		/// Change the position of the Row.
		/// </summary>
		/// <param name="RowIndex">Index of the Row.</param>
		/// <param name="positionIndex">Possition for going moved row.</param>
		public void MoveRow(int RowIndex, int positionIndex)
		{
			// Moving down, rows RowIndex+1..positionIndex each move up one; moving up, rows
			// positionIndex..RowIndex-1 each move down one. Missing rows between are made empty.
			// Example: moving 2 to 5 makes 3, 4, 5 into 2, 3, 4, and row 2 becomes 5.
			ExcelRow sentRow = Rows[RowIndex];
			for(int i=RowIndex+1; i<=positionIndex; i++)
			{
				BasicExcelCell[] rowCells = this[i].GetCells();
				for(int j=0; j<rowCells.Length; j++)
				{
					rowCells[j]._CellIndex.RowIndex -= 1;
					rowCells[j].ResetReference();
				}
				Rows[i].RowIndex--;
				Rows[Rows[i].RowIndex] = Rows[i];
			}
			for(int i=RowIndex-1; i>=positionIndex; i--)
			{
				BasicExcelCell[] rowCells = this[i].GetCells();
				for(int j=0; j<rowCells.Length; j++)
				{
					rowCells[j]._CellIndex.RowIndex += 1;
					rowCells[j].ResetReference();
				}
				Rows[i].RowIndex++;
				Rows[Rows[i].RowIndex] = Rows[i];
			}
			BasicExcelCell[] sentRowCells = sentRow.GetCells();
			for(int i=0; i<sentRowCells.Length; i++)
			{
				sentRowCells[i]._CellIndex.RowIndex = positionIndex;
				sentRowCells[i].ResetReference();
			}
			sentRow.RowIndex = positionIndex;
			Rows[sentRow.RowIndex] = sentRow;
			// References were reset per cell, so every formula in the workbook is recounted.
			ParentWsheet.ParentWbook.RecountFormulas();
		}
		/// <summary>
		/// Insert in position of index a new row.
		/// </summary>
		/// <param name="RowIndex"></param>
		public void Insert(int RowIndex)
		{
			// Ranges starting at or after RowIndex move down, and ranges spanning it grow.
			// Example: merge 3–6 becomes 3–7 when inserting at 4, and 4–7 when inserting at 3.
			SortedList<string,MergedExcelCells> mergedCells = GetMergedCellList();

			for(int i=0; i<mergedCells.Values.Count; i++)
			{
				for(int j=mergedCells.Values[i].FirstRow; j<=mergedCells.Values[i].LastRow; j++)
				{
					for(int k=mergedCells.Values[i].FirstColumn; k<=mergedCells.Values[i].LastColumn; k++)
					{
						if(mergedCells.Values[i].FirstRow >= RowIndex)
						{
							Rows[j][k].MergedCells.FirstRow += 1;
						}
						if(mergedCells.Values[i].LastRow >= RowIndex)
						{
							Rows[j][k].MergedCells.LastRow += 1;
						}
					}
				}
			}

			ExcelRow[] snapshot = GetRows();
			foreach(ExcelRow row in snapshot)
			{
				if(row.RowIndex >= RowIndex) 
				{
					// Ascending snapshot: the old key is dropped unless the row above has moved into it.
					if(Rows[row.RowIndex] == row) Rows.Remove(row.RowIndex);
					row.RowIndex++;
					Rows[row.RowIndex] = row;
					BasicExcelCell[] rowCells = row.GetCells();
					foreach(BasicExcelCell cell in rowCells)
						cell._CellIndex.RowIndex += 1;
				}
				Rows[RowIndex] = new ExcelRow(RowIndex, ParentWsheet);
			}

			foreach(ExcelRow row in snapshot)
			{
				BasicExcelCell[] rowCells = row.GetCells();
				foreach(BasicExcelCell cell in rowCells)
				{
					// References are shifted only after all rows are renumbered.
					if(cell.IsFormula)
					{
						FormulaParser.ReplaceRef(ref cell._RPN,RowIndex, true, true);
						cell._FormulaString = "=" + FormulaParser.RPNToString(cell._RPN, ParentWsheet.ParentWbook);
						// Cells the insert makes inside a range are linked too.
						cell.FindConnection();
					}
				}
			}
		}

		/// <summary>
		/// Each merged range appears once, keyed by its top-left cell's address. For other cells,
		/// earlier rows are searched in the range's first column. Those indexer lookups can add
		/// empty cells.
		/// </summary>
		internal SortedList<string,MergedExcelCells> GetMergedCellList()
		{
			SortedList<string,MergedExcelCells> mergedCells = new SortedList<string,MergedExcelCells>();
			ExcelCellAddress cellRef = new ExcelCellAddress();
			
			
			SortedList<int,ExcelRow> rowsIndexed = GetIndexedRows();
			IList<ExcelRow> rList = rowsIndexed.Values;
			for(int rowIndex=0; rowIndex<rList.Count; rowIndex++)
			{
				foreach(BasicExcelCell cell in rList[rowIndex].GetCells())
				{
					if(cell.IsMerged)
					{
						if(!cell.IsTopLeftCell)
						{
							for(int i=rowIndex-1; i>=0; i--)
							{
								if(rList[i][cell.MergedCells.FirstColumn].IsTopLeftCell)
								{
									cellRef = rList[i][cell.MergedCells.FirstColumn].CellIndex;
									break;
								}
							}
						}
						else cellRef = cell.CellIndex;
						if(!mergedCells.ContainsKey(cellRef.ToString()))
						{
							mergedCells.Add(cellRef.ToString(),rowsIndexed[cellRef.RowIndex][cellRef.ColumnIndex].MergedCells);
						}
					}
				}
			}		
			return mergedCells;
		}

		/// <summary>
		/// Returns list of rows.
		/// </summary>
		/// <returns>List of rows.</returns>
		public ExcelRow[] GetRows()
			{
			ExcelRow[] rows=new ExcelRow[Rows.Count];
			Rows.Values.CopyTo(rows, 0);
			return rows;
			}

		private SortedList<int,ExcelRow> GetIndexedRows()
		{
			SortedList<int,ExcelRow> rows = new SortedList<int, ExcelRow>();
			ExcelRow[] rowArray = GetRows();
			for(int i=0; i<rowArray.Length; i++)
			{
				rows.Add(rowArray[i].Index, rowArray[i]);
			}
			return rows;
		}

		/// <summary>
		/// Returns row, or creates new empty one.
		/// </summary>
		public ExcelRow this[int Index]
			{
			get
				{
				// Valid indexes are 0 to 1048575 ((1 << 20) - 1). A missing row is created and
				// stored.
				if (Index<0 || Index>(1<<20) - 1) throw new ExcelRowIndexException("Incorrect index of row.");
				if (Rows.ContainsKey(Index)) return Rows[Index];
				Rows[Index]=new ExcelRow(Index, ParentWsheet);
				return Rows[Index];
				}
			}

		/// <summary>
		/// Returns total count of rows.
		/// </summary>
		public int Count
			{
			get
				{
				// This is the last row index + 1, not the number of stored rows. Rows 0 and 9 give
				// 10.
				return LastRow;
				}
			}
		/// <summary>
		/// Index of first not empty row.
		/// </summary>
		internal int FirstRow
			{
			get
				{
				ExcelRow[] rows=GetRows();
				if (rows.Length==0) return 0;
				return rows[0].RowIndex;
				}
			}
		/// <summary>
		/// Index of last not empty row. If there is no rows, LastRow will be equal to 0.
		/// </summary>
		internal int LastRow
			{
			get
				{
				ExcelRow[] rows=GetRows();
				if (rows.Length==0) return 0;
				int lastRow=rows[rows.Length-1].RowIndex;
				return ++lastRow;
				}
			}
		/// <summary>
		/// Index of column with first not empty cell.
		/// </summary>
		internal int FirstColumnIndex
			{
			get
				{
				ExcelRow[] rows=GetRows();
				if (rows.Length==0) return 0;
				int result=rows[0].FirstCellIndex;
				foreach (ExcelRow row in rows)
					{
					// Rows without cells report 0 and pull the minimum to 0.
					if (row.FirstCellIndex<result) result=row.FirstCellIndex;
					}
				return result;
				}
			}
		/// <summary>
		/// Index of column with last not empty cell.
		/// </summary>
		internal int LastColumnIndex
			{
			get
				{
				int result=0;
				ExcelRow[] rows=GetRows();
				foreach (ExcelRow row in rows)
					{
					// Exclusive, as in ExcelRow.LastCellIndex.
					if (row.LastCellIndex>result) result=row.LastCellIndex;
					}
				return result;
				}
			}
		}
	}
