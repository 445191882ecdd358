/*
 * Copies a border change made on a merged cell's style to the other cells of its merged region, so
 * that each edge setting reaches only the cells on that edge. GetMergedCell gathers the region's
 * cells row by row from the parent worksheet into one flat list and reports its row and column
 * counts. ToMakeChanges then uses those counts to index the list. Nothing happens when the cell is
 * not merged.
 */
using System.Collections.Generic;

namespace Docs.Excel
{
    internal class BasicCellStyle : ExcelStyle
    {
        /// <summary>
        /// The cell this style belongs to; its merged range and parent worksheet decide which cells
        /// a change reaches.
        /// </summary>
        internal BasicExcelCell cell;

        public BasicCellStyle(XF xf, BasicExcelCell cell)
            : base(xf)
        {
            this.cell = cell;
        }

        /// <summary>
        /// The values come from this style's own borders; the changed argument is not read. The
        /// list is row-major, so row r, column c sits at r * NumOfColumn + c. For a 3×4 region, the
        /// top edge is indices 0..3, the bottom edge 8..11, the left edge 0, 4, 8 and the right
        /// edge 3, 7, 11. Diagonal settings go to every cell. Parameters outside the switch are
        /// ignored.
        /// </summary>
        internal override void ToMakeChanges(ExcelCellBorder changed, int parameter)
        {
            if (cell.IsMerged)
            {
                int NumOfRow, NumOfColumn;
                int rowStart, rowEnd, i;
                List<BasicExcelCell> mergedCells = GetMergedCell(out NumOfRow, out NumOfColumn);
                switch (parameter)
                {
                    case StyleParameter.BottomLineColor:
                        // The last row starts at (NumOfRow - 1) * NumOfColumn; for 3 rows of 4
                        // columns that is 8, and the range ends before 12.
                        rowStart = (NumOfRow - 1) * NumOfColumn;
                        rowEnd = NumOfRow * NumOfColumn;
                        for (i = rowStart; i < rowEnd; ++i)
                        {
                            mergedCells[i]._CellStyle.borders.bottomLineColor = borders.bottomLineColor;
                        }
                        break;
                    case StyleParameter.BottomLineStyle:
                        rowStart = (NumOfRow - 1) * NumOfColumn;
                        rowEnd = NumOfRow * NumOfColumn;
                        for (i = rowStart; i < rowEnd; ++i)
                        {
                            mergedCells[i]._CellStyle.borders.bottomLineStyle = borders.bottomLineStyle;
                        }
                        break;
                    // A diagonal is drawn inside each cell, not along an edge, so it goes to every
                    // cell of the region.
                    case StyleParameter.DiagonalLineColor:
                        foreach (BasicExcelCell bec in mergedCells)
                        {
                            bec._CellStyle.borders.diagonalLineColor = borders.diagonalLineColor;
                        }
                        break;
                    case StyleParameter.DiagonalLineStyle:
                        foreach (BasicExcelCell bec in mergedCells)
                        {
                            bec._CellStyle.borders.diagonalLineStyle = borders.diagonalLineStyle;
                        }
                        break;
                    case StyleParameter.Diagonal:
                        foreach (BasicExcelCell bec in mergedCells)
                        {
                            bec._CellStyle.borders.diagonal = borders.diagonal;
                        }
                        break;
                    case StyleParameter.LeftLineColor:
                        for (i = 0; i < NumOfRow; ++i)
                        {
                            mergedCells[i * NumOfColumn]._CellStyle.borders.leftLineColor = borders.leftLineColor;
                        }
                        break;
                    case StyleParameter.LeftLineStyle:
                        for (i = 0; i < NumOfRow; ++i)
                        {
                            mergedCells[i * NumOfColumn]._CellStyle.borders.leftLineStyle = borders.leftLineStyle;
                        }
                        break;
                    case StyleParameter.RightLineColor:
                        for (i = 0; i < NumOfRow; ++i)
                        {
                            // Adding NumOfColumn - 1 selects the last column of row i.
                            mergedCells[i * NumOfColumn + (NumOfColumn - 1)]._CellStyle.borders.rightLineColor = borders.rightLineColor;
                        }
                        break;
                    case StyleParameter.RightLineStyle:
                        for (i = 0; i < NumOfRow; ++i)
                        {
                            mergedCells[i * NumOfColumn + (NumOfColumn - 1)]._CellStyle.borders.rightLineStyle = borders.rightLineStyle;
                        }
                        break;
                    case StyleParameter.TopLineColor:
                        for (i = 0; i < NumOfColumn; ++i)
                        {
                            mergedCells[i]._CellStyle.borders.topLineColor = borders.topLineColor;
                        }
                        break;
                    case StyleParameter.TopLineStyle:
                        for (i = 0; i < NumOfColumn; ++i)
                        {
                            mergedCells[i]._CellStyle.borders.topLineStyle = borders.topLineStyle;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Both counts are inclusive: FirstRow 2 and LastRow 4 give NumOfRow 3. The cells are added
        /// row by row, left to right, which is the order the index arithmetic in ToMakeChanges
        /// depends on.
        /// </summary>
        private List<BasicExcelCell> GetMergedCell(out int NumOfRow, out int NumOfColumn)
        {
            int firstRow = cell.MergedCells.FirstRow;
            int firstCol = cell.MergedCells.FirstColumn;
            int lastRow = cell.MergedCells.LastRow;
            int lastCol = cell.MergedCells.LastColumn;
            NumOfRow = lastRow - firstRow + 1;
            NumOfColumn = lastCol - firstCol + 1;

            List<BasicExcelCell> mergedCell = new List<BasicExcelCell>();

            for (int i = firstRow; i <= lastRow; ++i)
            {
                for (int j = firstCol; j <= lastCol; ++j)
                {
                    mergedCell.Add(cell.ParentWsheet.Rows[i][j]);
                }
            }

            return mergedCell;
        }
    }
}
