/*
 * Models a cell that is either a leaf holding text and a style or a container of rows of child
 * cells, and lays such a tree out on the first worksheet of an Excel workbook. PlaceWidth resolves
 * user widths, given as plain numbers or percentages, from the top down. It pads short rows with
 * span filler cells and shares leftover width among columns that have none. GetWidthList collects
 * the right edges of leaf cells, InsideRows and InsideColumns count the sheet rows and columns a
 * nested grid needs, and MergingRow pushes vertical merge counts down to the leaves.
 * PlaceExcelCell then walks the tree, writing each leaf's text and style and merging ranges, with
 * positions derived from Width, mergedRow and a list of column edges.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Docs.Services;
namespace Docs.Excel
{
    /// <summary>
    /// Ячейка для записи в сетку Grid
    /// </summary>
    class GridCell
    {
        /// <summary>
        /// Ширина
        /// </summary>
        public int Width;
        /// <summary>
        /// Ширина определенная пользователем. Для расчетов использовать Width
        /// </summary>
        public string OriginalWidth;
        /// <summary>
        /// Количество объединяемых ячеек по вертикали
        /// </summary>
        public int RowSpan;
        /// <summary>
        /// Статус объединения строк
        /// </summary>
        public SpanStatus RowSpanStatus;
        /// <summary>
        /// Количество объединяемых ячеек по горизонтали
        /// </summary>
        public int ColSpan;
        /// <summary>
        /// Статус объединения столбцов
        /// </summary>
        public SpanStatus ColSpanStatus;
        /// <summary>
        /// Объединенных ячеек по вертикали
        /// </summary>
        public int mergedRow;
        /// <summary>
        /// Объединенных ячеек по горизонтали
        /// </summary>
        public int MergedColumn;
        /// <summary>
        /// Внутрение ячейки
        /// </summary>
        public List<List<GridCell>> InsideCellList;
        /// <summary>
        /// Текст ячейки
        /// </summary>
        public string Text;
        /// <summary>
        /// Стиль ячейки
        /// </summary>
        public GridStyle Style;
        /// <summary>
        /// Создает новый экземпляр ячейки
        /// </summary>
        /// <param name="width">ширина</param>
        /// <param name="rowSpan">количество объединяемых ячеек по вертикали</param>
        /// <param name="colSpan">количество объединяемых ячеек по горизонтали</param>
        public GridCell(string width, int rowSpan, int colSpan)
        {
            // A fresh cell has no children, so every method treats it as a leaf until rows are
            // added to InsideCellList.
            InsideCellList = new List<List<GridCell>>();
            OriginalWidth = width;
            RowSpan = rowSpan;
            ColSpan = colSpan;

            // A positive span marks this cell as the start of a merge; zero or a negative count
            // means it does not span.
            if (rowSpan > 0)
                RowSpanStatus = SpanStatus.start;
            else RowSpanStatus = SpanStatus.none;

            if (colSpan > 0)
                ColSpanStatus = SpanStatus.start;
            else ColSpanStatus = SpanStatus.none;

            // Merged counts start at zero and are filled in later by MergingRow, the MergedRow
            // setter and PlaceExcelCell.
            mergedRow = 0;
            MergedColumn = 0;

            Style = new GridStyle();
            Text = string.Empty;
        }
        /// <summary>
        /// Создает новый экземпляр ячейки
        /// </summary>
        /// <param name="width">ширина</param>
        /// <param name="rowSpan">количество объединяемых ячеек по вертикали</param>
        /// <param name="colSpan">количество объединяемых ячеек по горизонтали</param>
        /// <param name="rowSpanStatus">статус объединения строк</param>
        /// <param name="colSpanStatus">статус объединения столбцов</param>
        public GridCell(string width, int rowSpan, int colSpan, SpanStatus rowSpanStatus, SpanStatus colSpanStatus)
        {
            // Takes the span statuses as given instead of deriving them from the counts;
            // PlaceWidth uses this to create filler cells whose column status is continued while
            // both span counts stay zero.
            InsideCellList = new List<List<GridCell>>();
            OriginalWidth = width;
            RowSpan = rowSpan;
            ColSpan = colSpan;

            RowSpanStatus = rowSpanStatus;

            ColSpanStatus = colSpanStatus;

            mergedRow = 0;
            MergedColumn = 0;

            Style = new GridStyle();
            Text = string.Empty;
        }
        /// <summary>
        /// Высчитывает ширину
        /// </summary>
        /// <param name="availableWidth">общая длина</param>
        void CalculationWidth(int availableWidth)
        {
            // Resolves only this cell's own width against the given total, without touching its
            // children; PlaceWidth calls it for every child before it settles the column widths.
            Width = ConvertWidth(OriginalWidth, availableWidth);
        }
        /// <summary>
        /// Расставляет ширину
        /// </summary>
        /// <param name="availableWidth">максимальная длина</param>
        public void PlaceWidth(int availableWidth)
        {
            // устанока ширины для каждой ячейки
            if (InsideCellList.Count == 0)
            {
                // A leaf just converts its own width, so "30%" of 400 gives 120 and "75" gives 75.
                Width = ConvertWidth(OriginalWidth, availableWidth);
                return;
            }

            // идет заполнение ширины для внутренних ячеек
            // максимальное количество ячеек в строке
            int maxCellInRow = 0;
            // The longest row decides how many columns the nested grid has.
            for (int i = 0; i < InsideCellList.Count; i++)
            {
                if (InsideCellList[i].Count > maxCellInRow)
                    maxCellInRow = InsideCellList[i].Count;
            }
            // выравнивание структуры ячеек
            for (int i = 0; i < InsideCellList.Count; i++)
            {
                // Shorter rows are padded to that length: the last real cell becomes a column-span
                // start that covers itself and the missing slots, and fillers of width "0" marked
                // continued are appended. With 4 columns and a 2-cell row, the second cell gets
                // ColSpan 3 and two fillers are added.
                if (InsideCellList[i].Count < maxCellInRow)
                {
                    InsideCellList[i][InsideCellList[i].Count - 1].ColSpanStatus = SpanStatus.start;
                    InsideCellList[i][InsideCellList[i].Count - 1].ColSpan = maxCellInRow - (InsideCellList[i].Count - 1);
                    for (int j = InsideCellList[i].Count; j < maxCellInRow; j++)
                    {
                        InsideCellList[i].Add(new GridCell("0", 0, 0, SpanStatus.none, SpanStatus.continued));
                    }
                }
            }
            // высчитывание ширины
            for (int i = 0; i < InsideCellList.Count; i++)
            {
                for (int j = 0; j < InsideCellList[i].Count; j++)
                {
                    // Each child, fillers included, first resolves its own width against the
                    // parent's full width; fillers resolve to 0.
                    InsideCellList[i][j].CalculationWidth(availableWidth);
                }
            }
            // установка ширины
            // расчёт ширины отдельной ячейки
            int[] widthArray = new int[InsideCellList[0].Count];
            // Builds one width per column from the cells that have a width. A spanning cell
            // contributes its width divided by ColSpan to its own column only, and a later row
            // overwrites an earlier one in the same column. widthArray is sized by the first row,
            // which after padding is as long as the longest row.
            for (int i = 0; i < InsideCellList.Count; i++)
            {
                for (int j = 0; j < InsideCellList[i].Count; j++)
                {
                    if (InsideCellList[i][j].Width > 0)
                    {
                        if (InsideCellList[i][j].ColSpan > 0)
                            widthArray[j] = InsideCellList[i][j].Width / InsideCellList[i][j].ColSpan;
                        else
                            widthArray[j] = InsideCellList[i][j].Width;
                    }
                }
            }
            // Columns still at 0 are counted as empty; the others add up to the width already
            // claimed.
            int emptyColumns = 0;
            int commonWidth = 0;
            for (int i = 0; i < widthArray.Length; i++)
            {
                if (widthArray[i] == 0)
                    emptyColumns++;
                else commonWidth += widthArray[i];
            }
            // расчет ширины
            int otherWidth = 0;
            // Leftover width is split evenly, with integer division, among the columns that got
            // none, so 300 available with [100, 0, 0] gives 100 each. When every column already
            // has a width, nothing is shared out.
            if (emptyColumns > 0) otherWidth = (availableWidth - commonWidth) / emptyColumns;
            for (int i = 0; i < widthArray.Length; i++)
            {
                if (widthArray[i] == 0)
                    widthArray[i] = otherWidth;
            }


            // расстановка ширины
            for (int i = 0; i < InsideCellList.Count; i++)
            {
                for (int j = 0; j < InsideCellList[i].Count; j++)
                {
                    // Every cell in a column receives that column's width, so a spanning cell now
                    // holds only its first column's width; PlaceExcelCell adds the spanned cells'
                    // widths back before placing it.
                    InsideCellList[i][j].Width = widthArray[j];
                }
            }
            // расстановка ширины для внутренних ячеек
            for (int i = 0; i < InsideCellList.Count; i++)
            {
                for (int j = 0; j < InsideCellList[i].Count; j++)
                {
                    // Nested grids recurse only after this level is fixed, and each divides its
                    // cell's final width.
                    if (InsideCellList[i][j].InsideCellList.Count > 0)
                        InsideCellList[i][j].PlaceWidth(InsideCellList[i][j].Width);
                }
            }
        }
        /// <summary>
        /// Расставляет строки на основе списка
        /// </summary>
        /// <param name="startPosition">начальное положение</param>
        /// <returns>список, в котором каждому отдельному элементу присваиваются 
        /// координаты с учетом предыдущих значений</returns>
        public List<int> GetWidthList(int startPosition)
        {
            int accumulator;
            List<int> widthList = new List<int>();
            // Leaves yield their right edge, startPosition + Width. Containers restart the offset
            // at startPosition for each row and give each child the sum of the widths before it. A
            // container at 0 with one row of leaves 100 and 50 returns [100, 150]; the edges of
            // all rows are concatenated in row order, so values can repeat.
            if (InsideCellList.Count > 0)
            {
                for (int i = 0; i < InsideCellList.Count; i++)
                {
                    accumulator = 0;
                    for (int j = 0; j < InsideCellList[i].Count; j++)
                    {
                        widthList.AddRange(InsideCellList[i][j].GetWidthList(startPosition + accumulator));
                        accumulator += InsideCellList[i][j].Width;
                    }
                }
            }
            else widthList.Add(startPosition + Width);
            return widthList;
        }
        /// <summary>
        /// Конвертирует ширину ячейки
        /// </summary>
        /// <param name="widthString">ширина, которую нужно сконвертировать</param>
        /// <param name="availableWidth">значение возвращаемое в относительных долях</param>
        /// <returns>возвращает ширину ячейки</returns>
        int ConvertWidth(string widthString, int availableWidth)
        {
            // The first run of digits is the value and whatever follows it is the unit; only "%"
            // is handled specially, and any other suffix such as "px" leaves the number as it is.
            Match matchWidth = Regex.Match(widthString, "[0-9]+");
            string unit = widthString.Substring(matchWidth.Index + matchWidth.Length);

            // For a percentage, the total is divided by 100 before multiplying, in integers, so
            // 250 with "50%" gives 2 * 50 = 100.
            if (unit == "%")
                return (availableWidth / 100) * Convert.ToInt32(matchWidth.Value);
            return Convert.ToInt32(matchWidth.Value);
        }
        /// <summary>
        /// Расставляет ячейки в книге excel
        /// </summary>
        /// <param name="workbook">книга</param>
        /// <param name="sensitivity">чтобы при округлении не было снижения ширины на 1 пиксел.</param> 
        public int PlaceExcelCell(ExcelWorkbook workbook, List<int> widthList, int rowIndex, 
            int columnIndex, int sensitivity)
        {
            int width;
            int extraColumns;
            // если в ячейке ничего нет(это последняя ячейка)
            if (InsideCellList.Count == 0)
            {
                // определение ширины ячейки(относительно таблицы)
                width = Width;
                // width becomes this leaf's right edge: its Width plus the right edge of the
                // column before it, taken from widthList[columnIndex - 1].
                if (columnIndex > 0)
                    width += widthList[columnIndex - 1];
                // если полученное значение расходится не больше, чем установленная чувствительность,
                // значит ячейку можно растянуть
                for (int i = columnIndex; i < widthList.Count; i++)
                    if (width - widthList[i] <= sensitivity)
                    {
                        // The first edge at or beyond width minus sensitivity ends the merge, and
                        // MergedColumn is that edge's distance from columnIndex. With edges [100,
                        // 150, 300], columnIndex 1, Width 150 and a small sensitivity, width is
                        // 250, edge 150 falls 100 short and edge 300 qualifies, so MergedColumn is
                        // 1. If no edge qualifies, MergedColumn keeps its previous value.
                        MergedColumn = i - columnIndex;
                        break;
                    }
                // запись в ячейку Excel
                if (mergedRow > 0 || MergedColumn > 0)
                {
                    // The merged block runs from this cell down mergedRow rows and right
                    // MergedColumn columns on the first worksheet.
                    String mergedRange = new ExcelCellAddress(rowIndex, columnIndex, 0).ToString() + ":" 
                     + new ExcelCellAddress(rowIndex + mergedRow, columnIndex + MergedColumn, 0).ToString();

                    workbook._Worksheets[0]._Cells[mergedRange].IsMerged = true;
                }
                // Value and style go on the top-left cell of the block, and wrapText is switched
                // on so long text wraps inside it.
                String address = new ExcelCellAddress(rowIndex, columnIndex, 0).ToString();
                var cell = workbook._Worksheets[0]._Cells[address];
                cell.Value = Text;
                cell.Style.wrapText = 1;
                Style.ToExcelStyle(cell.Style);
            }
            else
            // если внутреннии ячейки есть
            {
                // начинаем расставлять ячейки
                extraColumns = 0;
                // processedRow counts the extra sheet rows that nested grids in earlier rows took
                // up. columnOffset keeps the column shift this container started with, so every
                // row restarts from it.
                int processedRow = 0;
                int columnOffset = MergedColumn;
                int maxRows = 0;
                for (int i = 0; i < InsideCellList.Count; i++)
                {
                    MergedColumn = columnOffset;
                    extraColumns = 0;
                    for (int j = 0; j < InsideCellList[i].Count; j++)
                    {
                        // maxRows tracks the tallest nested grid in this row, which later pushes
                        // the following rows down.
                        if (InsideCellList[i][j].InsideRows > maxRows)
                            maxRows = InsideCellList[i][j].InsideRows;

                        // extraColumns adds the surplus columns of the previous nested grid, its
                        // InsideColumns minus one, so later cells shift right past them; it
                        // accumulates within the row and is reset for each new row.
                        if (j > 0)
                            if (InsideCellList[i][j - 1].InsideColumns > 0)
                                extraColumns += InsideCellList[i][j - 1].InsideColumns - 1;

                        // A vertical span start collects the merged rows of the cells it covers
                        // below, plus RowSpan - 1 for those rows themselves; reading row i + p
                        // requires those rows to exist.
                        if (InsideCellList[i][j].RowSpanStatus == SpanStatus.start)
                        {
                            for (int p = 1; p < InsideCellList[i][j].RowSpan; p++)
                            {
                                InsideCellList[i][j].mergedRow += InsideCellList[i + p][j].mergedRow;
                            }
                            InsideCellList[i][j].mergedRow += InsideCellList[i][j].RowSpan - 1;
                        }

                        if (InsideCellList[i][j].ColSpanStatus == SpanStatus.start)
                        {
                            // The spanned cells' widths are added back into the start cell so its
                            // right edge reaches the end of the span before it is placed.
                            for (int p = 0; p < InsideCellList[i][j].ColSpan - 1; p++)
                            {
                                InsideCellList[i][j].Width += InsideCellList[i][j + p + 1].Width;
                            }
                            MergedColumn += InsideCellList[i][j].PlaceExcelCell(workbook, widthList, rowIndex + processedRow + i, 
                                columnIndex + MergedColumn + j + extraColumns, sensitivity);
                            // Skipping j by ColSpan - 1 already moves the position past the
                            // spanned slots, so that much is taken off the returned merge count to
                            // avoid counting it twice. A 2-column span whose cell returns 1 leaves
                            // MergedColumn unchanged, and the next cell lands two columns further
                            // on.
                            MergedColumn -= InsideCellList[i][j].ColSpan - 1;
                            j += InsideCellList[i][j].ColSpan - 1;
                        }
                        else if (InsideCellList[i][j].RowSpanStatus == SpanStatus.continued)
                        {
                            // A cell under a vertical span is not written; it only takes the
                            // column shift of the cell above, so later cells line up as in the
                            // previous row.
                            MergedColumn += InsideCellList[i - 1][j].MergedColumn;
                        }
                        else
                        {
                            // Ordinary cells are placed at the running column, and their extra
                            // merged columns shift every cell after them.
                            MergedColumn += InsideCellList[i][j].PlaceExcelCell(workbook, widthList, rowIndex + processedRow + i, 
                                columnIndex + MergedColumn + j + extraColumns, sensitivity);
                        }
                    }
                    // After each row, the tallest nested grid's row count minus one is added to
                    // processedRow, so a row holding a 3-row grid pushes the next row down by 2.
                    if (maxRows > 0)
                    {
                        maxRows--;
                        processedRow += maxRows;
                        maxRows = 0;
                    }
                }
            }
            // Returns how many extra columns this cell took up to the right, which the caller adds
            // to its own column shift.
            return MergedColumn;
        }
        /// <summary>
        /// Количество внутренних строк
        /// </summary>
        public int InsideRows
        {
            get
            {
                // Counts this grid's rows plus, for each row, the extra rows of its tallest nested
                // child; a leaf gives 0. Two rows, where the first holds a child with 3 inner
                // rows, give 2 + 2 = 4.
                int rows = InsideCellList.Count;
                int maxRows;
                for (int i = 0; i < InsideCellList.Count; i++)
                {
                    maxRows = 0;
                    for	(int j = 0 ; j < InsideCellList[i].Count; j++)
                    {
                        if (InsideCellList[i][j].InsideRows > maxRows)
                            maxRows = InsideCellList[i][j].InsideRows;
                    }
                    if (maxRows > 0)
                        rows += maxRows - 1;
                }
                return rows;
            }
        }
        /// <summary>
        /// Устанавливает количество объединяемых строк
        /// </summary>
        public void MergingRow()
        {
            
                int maxRow, merged;

                // In each row, a child shorter than the tallest child is merged down by the
                // difference, and leaves take one less because their own row already counts. With
                // a tallest child of 3 rows, a leaf gets 2 and a 2-row grid gets 1, which the
                // MergedRow setter passes on to its bottom row.
                for (int i = 0; i < InsideCellList.Count; i++)
                {
                    maxRow = 0;
                    for (int j = 0; j < InsideCellList[i].Count; j++)
                    {
                        if (InsideCellList[i][j].InsideRows > maxRow)
                            maxRow = InsideCellList[i][j].InsideRows;
                    }
                    for (int j = 0; j < InsideCellList[i].Count; j++)
                    {
                        merged = maxRow - InsideCellList[i][j].InsideRows;
                        if (maxRow > 0 & InsideCellList[i][j].InsideRows == 0)
                            merged--;
                        InsideCellList[i][j].MergedRow = merged;
                    }
                }
            
        }
        /// <summary>
        /// Количество внутренних столбцов
        /// </summary>
        public int InsideColumns
        {
            get
            {
                // Counts the first row's cells plus, for each column, the extra columns of the
                // widest nested child. It reads every row at the first row's column indexes, so
                // rows must be at least that long, as PlaceWidth's padding makes them.
                if (InsideCellList.Count == 0)
                    return 0;

                int columns = InsideCellList[0].Count;
                int maxColumn;
                for (int i = 0; i < InsideCellList[0].Count; i++)
                {
                    maxColumn = 0;
                    for (int j = 0; j < InsideCellList.Count; j++)
                    {
                        if (InsideCellList[j][i].InsideColumns > maxColumn)
                            maxColumn = InsideCellList[j][i].InsideColumns;
                    }
                    if (maxColumn > 0)
                        columns += maxColumn - 1;
                }
                return columns;
            }
        }
        /// <summary>
        /// Устанавливает или возаращает объединяемых по вертикали
        /// </summary>
        public int MergedRow
        {
            set
            {
                // On a container the value is not stored but handed to every cell of its last row,
                // recursively, so the bottom leaves carry the merge; on a leaf it is stored in
                // mergedRow, which the getter returns.
                if (InsideCellList.Count > 0)
                    for (int i = 0; i < InsideCellList[InsideCellList.Count - 1].Count; i++)
                    {
                        InsideCellList[InsideCellList.Count - 1][i].MergedRow = value;
                    }
                else mergedRow = value;
            }
            get { return mergedRow; }
        }
        ///<summary>
        ///возвращает количество строк
        ///</summary>
        public int Count
        {
            // Number of child rows; 0 for a leaf.
            get { return InsideCellList.Count; }
        }
    }
}
