using System;
using System.Collections.Generic;       
        
namespace Docs.Excel
{
    /// <summary>
    /// Contains collection of cells of sheet.
    /// </summary>
    public class ExcelCellCollection
    {
        //Start of privat area
		private ExcelWorksheet ParentWsheet;
        private ExcelRowCollection Rows;
        //End of

        //Start of internal area
        internal ExcelCellCollection(ExcelWorksheet Wsheet)
        {
            ParentWsheet = Wsheet;
            // Rows is taken from the worksheet once, here. Every indexer and MoveCell goes through
            // this reference.
            Rows = Wsheet.Rows;
        }
        //End of
       
        /// <summary>
        /// Gets one cell of worksheet.
        /// </summary>
        /// <param name="RowIndex">Index of row.</param>
        /// <param name="ColumnIndex">Index of column.</param>
        /// <returns>Return cell of worksheet.</returns>
        public ExcelCell this[int RowIndex, int ColumnIndex]
        {
            get 
            {
                // Indices are zero-based. 1048575 is 2^20 − 1 and 16383 is 2^14 − 1, so up to
                // 1,048,576 rows and 16,384 columns are accepted.
                if (RowIndex < 0 || RowIndex > 1048575)
                {
                    throw new ExcelRowIndexException("Incorrect index of excel row.");
                }
                if (ColumnIndex < 0 || ColumnIndex > 16383)
                {
                    throw new ExcelColumnIndexException("Incorrect index of excel column.");
                }
                return Rows[RowIndex].Cells[ColumnIndex];  
            }
        }
        /// <summary>
        /// Gets collection of cells of worksheet.
        /// </summary>
        /// <param name="TopLeftRowIndex">Index of row of top left cell.</param>
        /// <param name="TopLeftColumnIndex">Index of column of top left cell.</param>
        /// <param name="BottomRightRowIndex">Index of row of bottom right cell.</param>
        /// <param name="BottomRightColumnIndex">Index of column of bottom right cell.</param>
        /// <returns>Return collection of cells.</returns>
        public ExcelCell this[int TopLeftRowIndex, int TopLeftColumnIndex, int BottomRightRowIndex, int BottomRightColumnIndex]
        {
            // The corners may be given in either order and are swapped into top-left and
            // bottom-right first. For example, (5, 3, 2, 1) becomes rows 2..5 and columns 1..3,
            // which gives 4 × 3 = 12 cells.
            get
            {
                //Check on invers coordinates on rows
                if (TopLeftRowIndex > BottomRightRowIndex)
                {
                    Swap(ref TopLeftRowIndex, ref BottomRightRowIndex);    
                }
                //Check on invers coordinates on columns               
                if (TopLeftColumnIndex > BottomRightColumnIndex)
                {
                    Swap(ref TopLeftColumnIndex, ref BottomRightColumnIndex);
                }
                //Create list of cells
                System.Collections.Generic.List<BasicExcelCell> ListCell = new List<BasicExcelCell>();
                //Populate the list with cells from defined ranges
                for (int iRow = TopLeftRowIndex; iRow <= BottomRightRowIndex; iRow++)
                {
                    // Cells are collected row by row, left to right within each row, so the list
                    // is in row-major order.
                    for (int jColumn = TopLeftColumnIndex; jColumn <= BottomRightColumnIndex; jColumn++)
                    { 
                        ListCell.Add(Rows[iRow][jColumn]);
                    }
                }
                //Create object of cell collection                                  
                return new ExcelCell(ParentWsheet, ListCell);
            }
        }
        /// <summary>
        /// Gets collection of cell.
        /// </summary>
        /// <param name="Index">The address collection of cells.</param>
        /// <returns>Return collection of cells.</returns>
        public ExcelCell this[string Index]
        {
            get
            {
                // Only the outer ends are trimmed. "A1 : B2" splits into "A1 " and " B2", and the
                // leading space then fails the first-character check in GetSimpleIndex.
                Index = Index.Trim();
                System.Collections.Generic.List<BasicExcelCell> ListCell = new List<BasicExcelCell>();
                //Division of argument Index by symbol ':' to address on one cell or complex
                string[] Addresses = Index.Split(':');
                // No colon means a single cell and one colon means a range. Any other number of
                // colons throws ExcelCellIndexException.
                switch (Addresses.Length)
                {                           
                    case 1://Simple address  
                        // The whole trimmed string is parsed here; with no colon it is the same
                        // text as Addresses[0].
                        ExcelCellAddress SimpleAddr = GetSimpleIndex(Index, ParentWsheet.WorksheetNumber);
                        return Rows[SimpleAddr.RowIndex].Cells[SimpleAddr.ColumnIndex];                    
                    case 2://Complex address
                        //Get complex addresses of cells
                        ExcelCellAddress[] ComplexAddr = GetComplexIndex(Addresses, ParentWsheet.WorksheetNumber);
                        for (int i = 0; i < ComplexAddr.Length; i++)
                        {  
                            ListCell.Add(Rows[ComplexAddr[i].RowIndex][ComplexAddr[i].ColumnIndex]);
                        }
                        return new ExcelCell(ParentWsheet, ListCell);
                    default:
                        throw new ExcelCellIndexException("Incorrect index of cell.");                                      
                }
            }
        }                             
                      
        /// <summary>
        /// Move one cell to new address.
        /// </summary>
        /// <param name="RowIndex">Index of row where cell is.</param>       
        /// <param name="ColumnIndex">Index of column where cell is.</param>
        /// <param name="RowPosition">Index of row where cell has gone.</param>
        /// <param name="ColumnPosition">Index of column where cell has gone.</param>
        public void MoveCell(int RowIndex, int ColumnIndex, int RowPosition, int ColumnPosition)
        {
            // The public overload never recounts formulas; only internal callers can ask for that.
            MoveCell(RowIndex, ColumnIndex, RowPosition, ColumnPosition, false);
        }

        /// <summary>
        /// Move one cell to new address.
        /// </summary>
        /// <param name="RowIndex">Index of row where cell is.</param>       
        /// <param name="ColumnIndex">Index of column where cell is.</param>
        /// <param name="RowPosition">Index of row where cell has gone.</param>
        /// <param name="ColumnPosition">Index of column where cell has gone.</param>
        /// <param name="IsRecounFormulas">If it is true then must recount formulas.</param>
        internal void MoveCell(int RowIndex, int ColumnIndex, int RowPosition, int ColumnPosition, bool IsRecounFormulas)
        {
            // Steps run in this order. The cell's own address is updated, then it is stored at the
            // destination, then the source slot gets a new blank cell. Whatever cell was at the
            // destination is replaced.
            BasicExcelCell Cell = Rows[RowIndex][ColumnIndex];
            Cell.CellIndex = new ExcelCellAddress(RowPosition, ColumnPosition, Cell.CellIndex.WsheetIndex);
            //Move to new position
            Rows[RowPosition][ColumnPosition] = Cell;
            //Clear 
            Rows[RowIndex][ColumnIndex] = new BasicExcelCell(new ExcelStyle(ParentWsheet.style), ParentWsheet, RowIndex, ColumnIndex);
            // The recount runs over the whole workbook, after the cell is already at its new
            // position.
            if (IsRecounFormulas)
            {
                ParentWsheet.ParentWbook.RecountFormulas();
            }
           
        }

        /// <summary>
        /// Gets height of region that is contained from minimum and maximum row index including empty cells.
        /// </summary>
        /// <returns>Return height of worksheet.</returns>
        public int Height
        {                      
            get
            {                            
                // Taken from the row collection as is; see LastRow there for what the number
                // counts.
                return Rows.LastRow; 
            }          
        }

        /// <summary>
        /// Gets width of region that contained from minimal and maximum column index including empty cells.
        /// </summary>
        /// <returns>Return width.</returns>
        public int Width
        {          
            get
            {
                // Taken from the row collection as is; see LastColumnIndex there.
                return Rows.LastColumnIndex;
            }
        }
        //Start of internal area
        /// <summary>
        /// Get simple address.
        /// </summary>
        /// <param name="address">String with address of cell.</param>
        /// <param name="WorksheetNumber">The number of worksheet.</param>
        /// <returns>Return simple address.</returns>
        internal static ExcelCellAddress GetSimpleIndex(string address, int WorksheetNumber)
        {
            // Lowercasing lets "B12" and "b12" both match the [a-z] pattern. Anything that sorts
            // below 'a', such as a digit, '$' or a space, is rejected as the first character.
            address = address.ToLower();
            if (address[0] < 'a')
            {
                throw new ExcelColumnIndexException("Incorrect index of column.");
            }          
            // The letters must start a word and the digits must end one. "B12" gives column text
            // "b" and row text "12".
            System.Text.RegularExpressions.Match mCol = System.Text.RegularExpressions.Regex.Match(address, @"\b[a-z]+");                  
            System.Text.RegularExpressions.Match mRow = System.Text.RegularExpressions.Regex.Match(address, @"[0-9]+\b");
            // Row numbers in the address are one-based, so "0" is rejected. After the decrement,
            // "12" becomes row index 11.
            if (mRow.Value == "0")
            {
                throw new ExcelRowIndexException("Incorrect index of row.");
            }
            int RowIndex, ColumnIndex;
            
            ColumnIndex = ExcelColumn.ColumNameToIndex(mCol.Value);
            int.TryParse(mRow.Value, out RowIndex); 
            RowIndex -= 1;
            return new ExcelCellAddress(RowIndex, ColumnIndex, (short)WorksheetNumber);
        }                             
               
        /// <summary>
        /// Get complex address.
        /// </summary>
        /// <param name="address">Strings addresses of cell.</param>
        /// <param name="WorksheetNumber">The number of worksheet.</param>
        /// <returns>Returns complex addresses of cells.</returns>
        internal static ExcelCellAddress[] GetComplexIndex(string[] address, int WorksheetNumber)
        {
            // There is room for exactly two corners. Callers must pass two strings, as the indexer
            // does for its two-part case.
            int CornerCount = 2;
            ExcelCellAddress[] SAddress = new ExcelCellAddress[CornerCount];
            for (int index = 0; index < address.Length; index++)
            {
                SAddress[index] = ExcelCellCollection.GetSimpleIndex(address[index], WorksheetNumber); 
            }
            int RowIndex1 = SAddress[0].RowIndex;
            int ColumnIndex1 = SAddress[0].ColumnIndex;
            int RowIndex2 = SAddress[1].RowIndex;
            int ColumnIndex2 = SAddress[1].ColumnIndex;
            //Transposition of rows indexes
            if (RowIndex1 > RowIndex2)
            {
                Swap(ref RowIndex1, ref RowIndex2);
            }
            //Transposition of columns indexes
            if (ColumnIndex1 > ColumnIndex2)
            {
                Swap(ref ColumnIndex1, ref ColumnIndex2);
            }
            // Both bounds are inclusive. Rows 2 to 5 in the address (indices 1..4) give RowCount
            // 4, and the result holds RowCount × ColCount addresses in row-major order.
            int RowCount = RowIndex2 - RowIndex1 + 1;
            int ColCount = ColumnIndex2 - ColumnIndex1 + 1;
            ExcelCellAddress[] ArrayAddr = new ExcelCellAddress[RowCount * ColCount];
            int k = 0;
            for (int i = RowIndex1; i <= RowIndex2; i++)
            {
                for (int j = ColumnIndex1; j <= ColumnIndex2; j++)
                {
                    ArrayAddr[k] = new ExcelCellAddress(i, j, WorksheetNumber);
                    k++;
                }
            }            
            return ArrayAddr;
        }

        /// <summary>
        /// Swaps the two values. Used to put a reversed pair of bounds into ascending order.
        /// </summary>
        private static void Swap(ref int FirstNum, ref int SecondNum)
        {
            int Num = FirstNum;
            FirstNum = SecondNum;
            SecondNum = Num;
        }
        //End of
    }   
           
}
