/*
 * Lays out a parsed HTML body as a flat list of Leaf blocks, each with a size, a style and a
 * position in points, for building an Excel document. The constructor walks the body with Layout,
 * which recurses through the tags: block tags open a new leaf, and text is appended to the current
 * leaf. CreateLeaf advances currentHeight as each leaf closes. Each table becomes a grid of
 * HtmlCellDescriptor, and every cell lays out its own content into its own leaf list by swapping
 * currentTree. When the outermost table closes, column widths and row heights are computed and the
 * cell leaves are positioned, then copied flat into the tree in place of the table leaf.
 * currentLeaf, currentTree, currentHeight and tableDescriptors are shared mutable state, so every
 * step that swaps one of them must put it back.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using Docs.Services;

#endregion

namespace Docs.Excel
{
    /// <summary> Rendering new Excel document from HTML string. </summary>
    internal class RenderTree
    {
        private int pageWidth; // page width in points
        /// <summary>
        /// The leaf that text is appended to and that CreateLeaf closes before opening the next
        /// one; it stays null until the first leaf is created.
        /// </summary>
        private Leaf currentLeaf;
        /// <summary>
        /// Depth of the table tags currently being laid out; 0 means the code is outside every
        /// table.
        /// </summary>
        private byte insideLevel;
        /// <summary>
        /// Y offset in points where the next leaf starts; CreateLeaf adds the height of each leaf
        /// it closes.
        /// </summary>
        private int currentHeight;

        // tree of names containing complete information:
        // lenght, width, height (hight calculate dynamically), coordinates and contain, HTML style in excel. 
        public List<Leaf> Tree; // root
        /// <summary>
        /// The list that new leaves go into: Tree at the top level, or the leafs list of a table
        /// cell while that cell's content is laid out.
        /// </summary>
        private List<Leaf> currentTree;
        /// <summary>
        /// Row grid of the table being built; it is saved and replaced for a nested table, then put
        /// back afterwards.
        /// </summary>
        private List<HtmlCellDescriptor[]> tableDescriptors;
        /// <summary>
        /// Leaf of the outermost open table. Its descriptors are sized and placed once every nested
        /// table has closed.
        /// </summary>
        private Leaf firstTableLeaf;

        /// <summary>
        /// INIT OBJECT
        /// </summary>
        /// <param name="pageWidth">Width of paper.</param>
        public RenderTree(int pageWidth, HtmlTag bodyTag)
        {
            Tree = new List<Leaf>();
            this.pageWidth = pageWidth;
            currentHeight = 0;
            insideLevel = 0;
            currentTree = Tree;
            // Starts as a new Leaf so firstTableLeaf is not null before any table is met.
            firstTableLeaf = new Leaf();

            //first input body tag, because we don't use width. ;
            //must be use width of page paper.

            Layout(bodyTag, pageWidth, true);

            // A body with no content creates no leaf.
            if (currentLeaf != null)
                currentLeaf.Position.X = GetXPosition(currentLeaf);


            // Drops the Empty leaves left in the page tree; each cell clears its own list in
            // CreateCellDescriptors.
            ClearEmpty();		//second where is line empty yes is it delete.
        }

        /// <summary>
        /// Lays out one node. The return value says whether this node created a leaf, and the
        /// caller passes it to the next sibling as createNewLeaf. So text that follows a block tag
        /// opens a leaf of its own, while text that follows other text joins the current leaf.
        /// </summary>
        public bool Layout(HtmlNode node, int availableWidth, bool createNewLeaf)
        {
            bool leafCreated = false;

            if (node is HtmlTag)
            {
                var tag = node as HtmlTag;

                string tagName = tag.Name;

                switch (tagName)
                {
                    #region "table"

                    case "table":
                        {
                            // Opens the table's own leaf first, so currentLeaf is the table leaf
                            // whose TableDescriptors receive the rows.
                            CreateLeaf(tag, availableWidth, true);

                            int heightBeforeTable = currentHeight;

                            // Only the outermost table is remembered here; nested tables stay
                            // inside the leaf list of their cell.
                            if (insideLevel == 0)
                            {
                                firstTableLeaf = currentLeaf; //init private
                            }

                            insideLevel++;

                            // Saved so that a nested table built below does not lose the grid of
                            // the table around it.
                            var outerTableDescriptors = tableDescriptors;

                            // CreateTableDescriptors appends rows to tableDescriptors, so pointing
                            // it at this list fills the table leaf's own TableDescriptors in
                            // place.
                            tableDescriptors = currentLeaf.TableDescriptors;

                            tableDescriptors = CreateTableDescriptors(tag, availableWidth);

                            // Building the cells lays out their content, which moves
                            // currentHeight; resetting it keeps the table's Y at the point where
                            // its leaf began.
                            currentHeight = heightBeforeTable;

                            tableDescriptors = outerTableDescriptors;

                            leafCreated = true;

                            createNewLeaf = true;

                            insideLevel--;

                            if (insideLevel == 0) // <=> all tags "table" is closed and we are for the "outer" table
                            {
                                // Every table tag is now closed. Widths and heights are computed
                                // across the whole table tree and the leaves are placed. The cell
                                // leaves are then copied into the current tree, replacing the
                                // table leaf.
                                tableDescriptors = firstTableLeaf.TableDescriptors;

                                TableLayout(availableWidth);

                                CopyLeaf(tableDescriptors);

                                currentTree.Remove(firstTableLeaf);

                                // Opens a fresh leaf after the table so following text does not
                                // join a cell leaf. setPosition is false because TableLayout has
                                // already moved currentHeight past the table.
                                CreateLeaf(tag, availableWidth, false);
                            }


                            // Returns before the child loop below, because the table's children
                            // were already handled through its descriptors.
                            return leafCreated;
                        }

                    #endregion

                    #region LI

                    case "li":
                        {
                            // The item's first text child joins this leaf after the marker,
                            // because createNewLeaf is set to false before the children are
                            // walked.
                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);
                            leafCreated = true;
                            createNewLeaf = false;

                            if (tag.Parent.Name == "ul")
                            {
                                currentLeaf.Text.Add("●", StyleConverter.FontConvert(tag.style.GridFont));
                            }

                            if (tag.Parent.Name == "ol")
                            {
                                // The number is node.Index plus one, so an Index of 2 gives the
                                // marker "3. ".
                                currentLeaf.Text.Add((node.Index + 1) + ". ",
                                                     StyleConverter.FontConvert(tag.style.GridFont));
                            }

                            break;
                        }

                    #endregion

                    #region "div"

                    case "div":
                        {
                            // Block tags such as div, headings and br open a leaf of their own,
                            // sized to the tag's width when one is set; their first text continues
                            // in that leaf.
                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                            leafCreated = true;

                            createNewLeaf = false;

                            break;
                        }

                    #endregion

                    #region "header"

                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        {
                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                            leafCreated = true;

                            createNewLeaf = false;

                            break;
                        }

                    #endregion

                    #region BR

                    case "br": //equal p tag
                        {
                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                            leafCreated = true;

                            createNewLeaf = false;

                            break;
                        }

                    #endregion

                    #region IMG

                    case "img":
                        {
                            // The picture gets a leaf of its own: ReadImage fills the first new
                            // leaf, and the second keeps the text after the image apart from it.
                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                            ReadImage(tag);

                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                            leafCreated = true;

                            createNewLeaf = false;

                            break;
                        }

                    #endregion

                    case "p":
                        {
                            CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                            // A p leaf is given a height of 19 points, which CreateLeaf adds to
                            // currentHeight when the next leaf opens.
                            currentLeaf.LeafSize.Height = 19;

                            leafCreated = true;

                            createNewLeaf = false;


                            break;
                        }

                    // The text of a style element in body is CSS, not content.
                    case "style":
                    case "script":
                        return leafCreated;

                    // An input tag and everything inside it are skipped and create nothing.
                    case "input":
                        return leafCreated;
                    // A link opens no leaf, so its text joins the current leaf through the child
                    // loop.
                    case "a":
                        break;
                }

                //but possible, that current tag doesn't create leaf.
                //procedure momentum that createLeaf = false. In this way we can
                //create a few leaf from some tag.

                foreach (HtmlNode childNode in tag.Nodes)
                {
                    // A child that created a leaf also marks this tag as having created one, so
                    // this tag's next sibling starts a new leaf.
                    createNewLeaf = Layout(childNode, availableWidth, createNewLeaf);

                    if (createNewLeaf)
                        leafCreated = true;
                }
            }
            else
            {
                // Text opens its own leaf only when the sibling before it, or the start of a
                // block, asked for one; otherwise it continues the current leaf.
                if (createNewLeaf)
                {
                    CreateLeaf(node, availableWidth, true);
                }


                currentLeaf.AddText(node as HtmlText);
            }

            return leafCreated;
        }

        #region TABLE PROCEDURE

        //complete procedures with table 
        //
        //create table descriptors
        //read attributes

        /// <summary> Create the table cells with all from additional tags (tbody, thead, tr, ect.).</summary>
        /// <param name="tableTag">Table tag with all properties.</param>	
        /// <param name="availableWidth"></param>
        /// <returns>Create array table descriptors and return it.</returns>
        private List<HtmlCellDescriptor[]> CreateTableDescriptors(HtmlTag tableTag, int availableWidth)
        {
            // The first pass sizes the grid so that every row gets an array as wide as the widest
            // row, counting colspans and the slots held by rowspans from rows above.
            Size size = CalculateSizeTable(tableTag);

            for (int i = 0; i < size.Height; i++)
            {
                tableDescriptors.Add(new HtmlCellDescriptor[size.Width]);
            }

            //write in descriptor;
            //firstly, will work one row tag;
            int rowIndex = 0;
            // The second pass fills the rows in GetRows order, so rows from thead, tbody and tfoot
            // are numbered as one sequence.
            foreach (HtmlTag rowTag in GetRows(tableTag))
                CreateRowDescriptors(rowTag, rowIndex++, availableWidth, size);

            return tableDescriptors;
        }
        /// <summary> The rows of a table: its own tr tags and those of its thead, tbody and tfoot, in
        /// document order. Other children (caption, colgroup) give no row.</summary>
        private static List<HtmlTag> GetRows(HtmlTag tableTag)
        {
            var rows = new List<HtmlTag>();
            foreach (HtmlNode node in tableTag.Nodes)
            {
                var childTag = node as HtmlTag;
                if (childTag == null)
                    continue;
                if (childTag.Name == "tr")
                    rows.Add(childTag);
                else if (childTag.Name == "thead" || childTag.Name == "tbody" || childTag.Name == "tfoot")
                    rows.AddRange(GetRows(childTag));
            }
            return rows;
        }
        /// <summary> Calculate size for row and column in table.</summary>
        /// <param name="tableTag">Table tag.</param>	
        /// <returns>Return size <witdh, height> of table.</returns>
        private Size CalculateSizeTable(HtmlTag tableTag)
        {
            int width = 0;
            int currWidth;
            int height = 0;
            // spanned[k]: the slots of row k that cells of earlier rows take by their rowspan.
            var spanned = new List<int>();

            foreach (HtmlTag rowTag in GetRows(tableTag))
            {
                // spanned grows as needed, so every row index that is reached has a slot count,
                // starting at 0.
                while (spanned.Count <= height)
                    spanned.Add(0);
                // Example: a first row <td rowspan=2 colspan=2><td> has width 3 and sets
                // spanned[1] to 2, so a second row holding one td also has width 1+2=3.
                currWidth = CalculateRowLength(rowTag) + spanned[height];

                width = currWidth > width ? currWidth : width;

                foreach (HtmlNode cellNode in rowTag.Nodes)
                {
                    var cellTag = cellNode as HtmlTag;
                    if (cellTag == null || (cellTag.Name != "td" && cellTag.Name != "th"))
                        continue;
                    HtmlCellDescriptor cell = ReadAttributes(cellTag, new HtmlCellDescriptor());
                    for (int k = 1; k < cell.RowSpan; k++)
                    {
                        while (spanned.Count <= height + k)
                            spanned.Add(0);
                        // Math.Max counts a ColSpan of 0 or below as one column, so a cell without
                        // colspan still holds one slot in each row below.
                        spanned[height + k] += Math.Max(cell.ColSpan, 1);
                    }
                }

                height++;
            }
            return new Size(width, height);
        }
        /// <summary> Calculate number of columns in one row in <table> tag.</summary>
        /// <param name="rowTag"> Table row tag (<tr> tag).</param>	
        /// <returns> Return number columns.</returns>
        private int CalculateRowLength(HtmlTag rowTag)
        {
            int rowLength = 0;


            foreach (HtmlNode node in rowTag.Nodes)
            {
                if (node is HtmlTag)
                {
                    if (((HtmlTag)node).Name == "td" || ((HtmlTag)node).Name == "th")
                    {
                        foreach (HtmlAttribute attr in ((HtmlTag)node).Attributes)
                        {
                            if (attr.Name == "colspan")
                            {
                                // colspan=3 adds 2 here and 1 more below, which makes 3 columns.
                                // int.Parse throws on a value that is not a number, whereas
                                // ReadAttributes uses TryParse.
                                rowLength += int.Parse(attr.Value) - 1;
                            }
                        }
                        rowLength++;
                    }
                }
            }

            return rowLength;
        }
        /// <summary> Create cell in descriptor row.</summary>
        /// <param name="tableRowTag">Row tag.</param>	
        /// <param name="rowIndex"> Index of current row.</param>
        /// <param name="availableWidth"></param>
        /// <param name="size"></param>
        /// <returns>Create array table cells. In one index have only one cell.</returns>
        private HtmlCellDescriptor[] CreateRowDescriptors(HtmlTag tableRowTag, int rowIndex, int availableWidth, Size size)
        {
            // Fills the preallocated row. Slots already taken by rowspans from rows above are not
            // null, so getCellIndex places each cell in the next free slot.
            HtmlCellDescriptor[] cellDescriptor = tableDescriptors[rowIndex];

            for (int i = 0; i < tableRowTag.Nodes.Count; i++)
            {
                if (tableRowTag.Nodes[i] is HtmlTag)
                {
                    var columnTag = tableRowTag.Nodes[i] as HtmlTag;

                    if (columnTag.Name == "td" || columnTag.Name == "th")
                    {
                        HtmlCellDescriptor descriptor = CreateCellDescriptors(columnTag, availableWidth);
                        // A row span past the last row ends at the last row, as a browser shows it.
                        if (descriptor.RowSpan > size.Height - rowIndex)
                            descriptor.RowSpan = size.Height - rowIndex;

                        int indexCurrentCell = getCellIndex(rowIndex);

                        // Before the spanning cell is stored, its other slots in this row and in
                        // the rows below are filled with continuation descriptors. For example,
                        // rowspan=2 colspan=2 at [0][0] fills [0][1], [1][0] and [1][1].
                        if (descriptor.RowSpan > 1 || descriptor.ColSpan > 1)
                            TransformTable(descriptor, rowIndex, indexCurrentCell);

                        cellDescriptor[indexCurrentCell] = descriptor;
                    }
                }
            }
            // A row with fewer cells than the widest row ends in empty cells, as a browser shows it.
            for (int i = 0; i < cellDescriptor.Length; i++)
            {
                if (cellDescriptor[i] == null)
                {
                    var emptyCell = new HtmlTag("td");
                    // The filler cell gets a style built from the row's style, so the gap looks
                    // like the rest of the row.
                    emptyCell.style = new HtmlStyle(emptyCell, tableRowTag.style);
                    cellDescriptor[i] = CreateCellDescriptors(emptyCell, availableWidth);
                }
            }
            return cellDescriptor;
        }

        private HtmlCellDescriptor CreateCellDescriptors(HtmlTag nodeTag, int availableWidth)
        {
            // The cell starts at width and height 0 with the tag's style; its spans come from the
            // attributes.
            var cellDescriptor = new HtmlCellDescriptor(0, 0, nodeTag.style, availableWidth);

            cellDescriptor = ReadAttributes(nodeTag, cellDescriptor);

            // The cell's content is laid out into the cell's own leaf list by swapping
            // currentTree, which is restored before returning.
            List<Leaf> outerTree = currentTree;

            currentTree = cellDescriptor.leafs;

            Layout(nodeTag, availableWidth, true);

            ClearEmpty();

            if (currentTree.Count == 0)
            {
                // A cell with no content still gets one leaf, marked not empty, so it keeps a size
                // and borders in the grid.
                CreateLeaf(nodeTag, availableWidth, true);

                currentLeaf.isEmpty = false;
            }
            currentTree = outerTree;

            return cellDescriptor;
        }

        private HtmlCellDescriptor ReadAttributes(HtmlTag tag, HtmlCellDescriptor cellDescriptor)
        {
            int value;
            foreach (HtmlAttribute attribute in tag.Attributes)
            {
                switch (attribute.Name.ToLower())
                {
                    case "colspan":
                        {
                            // When the value does not parse, TryParse sets value to 0, so
                            // colspan="x" is stored as ColSpan 0.
                            int.TryParse(attribute.Value, out value);
                            cellDescriptor.ColSpan = value;
                            break;
                        }
                    case "rowspan":
                        {
                            int.TryParse(attribute.Value, out value);
                            cellDescriptor.RowSpan = value;
                            break;
                        }
                }
            }
            return cellDescriptor;
        }

        /// <summary>
        /// Sizes the whole table tree, then places its leaves from the Y where the outermost table
        /// began.
        /// </summary>
        private void TableLayout(int availableWidth)
        {
            SetBounds(tableDescriptors, availableWidth);
            TableLayout(firstTableLeaf, 0, currentHeight);
        }
        /// <summary>
        /// Places every leaf of a table grid. Each row's height is that of its tallest cell that
        /// does not span rows, and X advances by each cell's width. Leaves within a cell stack
        /// downward from the row's top, and nested tables recurse with their cell's X and Y.
        /// </summary>
        private void TableLayout(Leaf leaf, int startXPos, int startYPos)
        {
            // Adds the table's own alignment offset within its available width.
            startXPos += GetXPosition(leaf);

            int X, Y;
            int heigth = 0;
            int[] heightList = new int[leaf.TableDescriptors.Count];

            for (int i = 0; i < leaf.TableDescriptors.Count; i++)
            {
                heigth = 0;
                for (int j = 0; j < leaf.TableDescriptors[i].Length; j++)
                {
                    // Cells that span rows are left out, so their height does not stretch the
                    // first row they start in.
                    if (heigth < leaf.TableDescriptors[i][j].bounds.Height && leaf.TableDescriptors[i][j].RowSpan <= 1)
                        heigth = leaf.TableDescriptors[i][j].bounds.Height;
                }
                heightList[i] = heigth;
            }

            heigth = startYPos;

            for (int i = 0; i < leaf.TableDescriptors.Count; i++)
            {
                HtmlCellDescriptor[] row = leaf.TableDescriptors[i];
                X = startXPos;
                int indexRow = 0;
                for (int j = 0; j < row.Length; j++)
                {
                    HtmlCellDescriptor cell = row[j + indexRow];

                    // A continuation slot takes up width but has no leaves of its own to place.
                    if (cell.ContinueRowSpan)
                    {
                        X += cell.bounds.Width;

                        continue;
                    }

                    Y = heigth;
                    for (int k = 0; k < cell.leafs.Count; k++)
                    {
                        currentLeaf = cell.leafs[k];

                        // Placing a nested table by recursion changes currentLeaf. It is saved and
                        // put back so the step below reads the table leaf's ContainSize.
                        if (currentLeaf.LeafType == ELeafType.Table)
                        {
                            Leaf tableLeaf = currentLeaf;
                            TableLayout(currentLeaf, X, Y);
                            currentLeaf = tableLeaf;
                        }
                        else
                        {
                            currentLeaf.Position.X = X;
                            currentLeaf.Position.Y = Y;
                        }

                        // The last leaf of a cell that spans rows is centred vertically within the
                        // taller span.
                        if (cell.RowSpan > 1)
                            cell.leafs[cell.leafs.Count - 1].Style.VAlignment = EVericalAlignment.Center;

                        if (currentLeaf.LeafType == ELeafType.Table)
                            Y += currentLeaf.ContainSize.Height;
                        else
                            Y += currentLeaf.LeafSize.Height;
                    }

                    X += cell.bounds.Width;
                }
                heigth += heightList[i];
            }
            // Leaves the running height at the table's bottom, so content after the table starts
            // below it.
            currentHeight = heigth;
        }
        /// <summary>
        /// Widens rows by inserting continuation cells for spans, then recurses into nested tables.
        /// A cell with both spans above 0 gets ColSpan-1 slots to its right plus ColSpan slots in
        /// each of the RowSpan-1 rows below; otherwise each span is inserted on its own. j then
        /// skips the columns the cell covers.
        /// </summary>
        private void TransformTable(List<HtmlCellDescriptor[]> table)
        {
            int rowSpan = 0, colSpan = 0;

            for (int i = 0; i < table.Count; i++)
            {
                for (int j = 0; j < table[i].Length; j++)
                {
                    HtmlCellDescriptor cell = table[i][j];

                    rowSpan = cell.RowSpan;
                    colSpan = cell.ColSpan;

                    if (rowSpan > 0 && colSpan > 0)
                    {
                        for (int k = 1; k < colSpan; k++) InsertCell(table, i, j + k, true, true);
                        for (int k = 1; k < rowSpan; k++)
                            for (int l = 0; l < colSpan; l++)
                                InsertCell(table, i + k, j + l, true, true);
                    }
                    else
                    {
                        for (int k = 0; k < rowSpan - 1; k++) InsertCell(table, i + 1 + k, j, false, true);
                        for (int k = 0; k < colSpan - 1; k++) InsertCell(table, i, j + 1 + k, true, false);
                    }

                    if (colSpan > 0)
                        j = j + colSpan - 1;
                    for (int k = 0; k < cell.leafs.Count; k++)
                    {
                        if (cell.leafs[k].LeafType == ELeafType.Table)
                            TransformTable(cell.leafs[k].TableDescriptors);
                    }
                }
            }
        }
        /// <summary>
        /// Marks the other slots a spanning cell covers in the preallocated grid. The returned
        /// column is the one after the span: a cell at column 1 with ColSpan 2 gives 3.
        /// </summary>
        private int TransformTable(HtmlCellDescriptor cell, int rowIndex, int colIndex)
        {
            HtmlCellDescriptor cellSpan;

            for (int i = 1; i < cell.ColSpan; i++)
            {
                cellSpan = new HtmlCellDescriptor();
                cellSpan.ContinueColSpan = true;

                if (cell.RowSpan > 0)
                {
                    cellSpan.ContinueRowSpan = true;
                }

                tableDescriptors[rowIndex][colIndex + i] = cellSpan;

                for (int j = 1; j < cell.RowSpan; j++)
                {
                    cellSpan = new HtmlCellDescriptor();

                    cellSpan.ContinueRowSpan = true;
                    cellSpan.ContinueColSpan = true;

                    tableDescriptors[rowIndex + j][colIndex + i] = cellSpan;
                }
            }
            for (int j = 1; j < cell.RowSpan; j++)
            {
                cellSpan = new HtmlCellDescriptor();

                cellSpan.ContinueRowSpan = true;

                tableDescriptors[rowIndex + j][colIndex] = cellSpan;
            }
            return colIndex + cell.ColSpan;
        }
        /// <summary>
        /// Returns the first free slot in the row, or -1 when every slot is taken.
        /// </summary>
        private int getCellIndex(int rowIndex)
        {
            for (int i = 0; i < tableDescriptors[rowIndex].Length; i++)
            {
                if (tableDescriptors[rowIndex][i] == null)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Rows are arrays, so an insertion builds a row one slot longer. Slots before columnIndex
        /// stay in place, those from columnIndex on move one to the right, and the new cell fills
        /// the gap: inserting at 1 into [A,B] gives [A,new,B].
        /// </summary>
        private void InsertCell(List<HtmlCellDescriptor[]> table, int rowIndex, int columnIndex, bool continueColSpan, bool continueRowSpan)
        {
            HtmlCellDescriptor insertedCell = new HtmlCellDescriptor();
            HtmlCellDescriptor[] widerRow = new HtmlCellDescriptor[table[rowIndex].Length + 1];

            for (int i = 0; i < columnIndex; i++) widerRow[i] = table[rowIndex][i];
            for (int i = columnIndex; i < widerRow.Length - 1; i++) widerRow[i + 1] = table[rowIndex][i];

            insertedCell.ContinueColSpan = continueColSpan;
            insertedCell.ContinueRowSpan = continueRowSpan;

            widerRow[columnIndex] = insertedCell;

            table[rowIndex] = widerRow;
        }
        /// <summary>
        /// Column widths come first; TransformCell then sizes each cell to its columns and sets the
        /// row heights.
        /// </summary>
        private void SetBounds(List<HtmlCellDescriptor[]> table, int availableWidth)
        {
            int[] widthList = CreateWidthList(table, availableWidth);
            TransformCell(table, widthList);
        }
        /// <summary>
        /// Each column gets the largest per-column share of any cell in it. A cell's share is its
        /// set width, or its content width, divided over its ColSpan. If the total fits
        /// availableWidth the widths are used as they are; otherwise they are scaled down.
        /// </summary>
        private int[] CreateWidthList(List<HtmlCellDescriptor[]> tableDescriptors, int availableWidth)
        {
            int countColomn = 0;

            for (int i = 0; i < tableDescriptors.Count; i++)
            {
                if (tableDescriptors[i].Length > countColomn)
                    countColomn = tableDescriptors[i].Length;
            }

            int[] result = new int[countColomn];
            bool[] ExactWidth = new bool[countColomn];

            int width, colSpan;
            HtmlCellDescriptor cell;
            for (int i = 0; i < tableDescriptors.Count; i++)
            {
                for (int j = 0; j < tableDescriptors[i].Length; j++)
                {
                    cell = tableDescriptors[i][j];
                    colSpan = cell.ColSpan;
                    // A content width is split over the columns plus one point, so content 101
                    // wide over 2 columns gives 51 per column.
                    if (cell.bounds.Width == 0)
                        if (colSpan > 0)
                            width = cell.ContainSize.Width / colSpan + 1;
                        else
                            width = cell.ContainSize.Width;
                    else if (colSpan > 0)
                        width = cell.bounds.Width / colSpan;
                    else
                        width = cell.bounds.Width;

                    int x = 0;
                    while (true)
                    {
                        if (width > result[j + x])
                        {
                            result[j + x] = width;
                            // The cell that last raised a column decides whether that column
                            // counts as set by attributes.
                            if (cell.widthIsSetsFromAttributes)
                                ExactWidth[j + x] = true;
                            else
                                ExactWidth[j + x] = false;
                        }
                        if (x >= colSpan - 1)
                            break;
                        x++;
                    }
                    // j skips past the columns this cell spans, so the continuation slots in them
                    // are not measured.
                    j += x;
                }
            }
            if (Exceeded(result, availableWidth) == false) return result;


            int sum = 0;
            int exactSum = 0;
            // exactSum holds the total of the columns whose width was not set by attributes.
            bool AllExact = true;
            for (int i = 0; i < countColomn; i++)
            {
                if (!ExactWidth[i])
                {
                    AllExact = false;
                    exactSum += result[i];
                }
                sum += result[i];
            }

            // When every column was set by attributes, all are scaled in proportion: 300 and 100
            // in 200 points become 150 and 50.
            if (AllExact)
            {
                for (int i = 0; i < countColomn; i++)
                    result[i] = (int)(availableWidth / 100.0 * (result[i] * 100.0 / sum));
            }
            else
            {
                // Otherwise columns set by attributes keep their width and the rest share what is
                // left in proportion. Set 100 plus free 200 and 100 in 250 points leaves 150, so
                // the free columns become 100 and 50. The int cast truncates each result.
                availableWidth -= sum - exactSum;
                for (int i = 0; i < countColomn; i++)
                {
                    if (ExactWidth[i] == false)
                        result[i] = (int)(availableWidth / 100.0 * (result[i] * 100.0 / exactSum));
                }
            }
            return result;
        }

        private bool Exceeded(int[] widthList, int availableWidth)
        {
            int width = 0;
            for (int i = 0; i < widthList.Length; i++)
            {
                width += widthList[i];
            }
            if (width > availableWidth) return true;
            return false;
        }
        /// <summary>
        /// Gives each cell the summed width of its columns, copies the cell's borders onto its
        /// leaves and sizes nested tables to the cell. It then sets the row heights, with a cell
        /// that spans rows spread evenly over those rows.
        /// </summary>
        private void TransformCell(List<HtmlCellDescriptor[]> tableDescriptors, int[] widthList)
        {
            int leavesHeight, currWidth;
            HtmlCellDescriptor cellDescriptor;
            int[] heightList = new int[tableDescriptors.Count];
            for (int row = 0; row < tableDescriptors.Count; row++)
            {
                leavesHeight = 0;
                for (int col = 0; col < tableDescriptors[row].Length; col++)
                {
                    cellDescriptor = tableDescriptors[row][col];

                    if (cellDescriptor.ColSpan > 0)
                    {
                        currWidth = 0;
                        for (int i = 0; i < cellDescriptor.ColSpan; i++)
                            currWidth += widthList[col + i];

                        col = col + cellDescriptor.ColSpan - 1;
                    }
                    else
                        currWidth = widthList[col];

                    // The cell is given its width before its leaves and ContainSize are read
                    // below.
                    cellDescriptor.Transform(currWidth);
                    int lastLeafIndex = cellDescriptor.leafs.Count - 1;
                    for (int i = 0; i <= lastLeafIndex; i++)
                    {
                        cellDescriptor.leafs[i].Style.BorderLeft = cellDescriptor.Style.BorderLeft;
                        cellDescriptor.leafs[i].Style.BorderRight = cellDescriptor.Style.BorderRight;
                        // Only the first leaf takes the top border and only the last takes the
                        // bottom one, so stacked leaves draw as one bordered cell.
                        if (i == 0)
                            cellDescriptor.leafs[i].Style.BorderTop = cellDescriptor.Style.BorderTop;
                        else
                            cellDescriptor.leafs[i].Style.BorderTop.Style = EBorderStyle.None;
                        if (i == lastLeafIndex)
                            cellDescriptor.leafs[i].Style.BorderBottom = cellDescriptor.Style.BorderBottom;
                        else
                            cellDescriptor.leafs[i].Style.BorderBottom.Style = EBorderStyle.None;
                        // A nested table is sized to this cell's width, recursing through
                        // SetBounds.
                        if (cellDescriptor.leafs[i].LeafType == ELeafType.Table)
                            SetBounds(cellDescriptor.leafs[i].TableDescriptors, cellDescriptor.bounds.Width);
                    }
                    if (cellDescriptor.RowSpan > 1)
                    {
                        // Content 60 high over RowSpan 3 asks for at least 20 in each of the three
                        // rows.
                        int rowHeightShare = cellDescriptor.ContainSize.Height / cellDescriptor.RowSpan;
                        for (int i = row; i < cellDescriptor.RowSpan + row; i++)
                        {
                            if (heightList[i] < rowHeightShare)
                                heightList[i] = rowHeightShare;
                        }
                    }
                    else
                    {
                        if (cellDescriptor.ContainSize.Height > leavesHeight)
                        {
                            leavesHeight = cellDescriptor.ContainSize.Height;
                        }
                    }
                }
                // A row where no cell outside a row span has content height gets 10 points.
                if (leavesHeight == 0) leavesHeight = 10;
                if (heightList[row] < leavesHeight)
                    heightList[row] = leavesHeight;
            }
            for (int row = 0; row < tableDescriptors.Count; row++)
            {
                for (int col = 0; col < tableDescriptors[row].Length; col++)
                {
                    // Cells that do not span rows get their row's height; a spanning cell gets the
                    // sum of the heights of the rows it covers.
                    if (tableDescriptors[row][col].RowSpan <= 1)
                    {
                        tableDescriptors[row][col].bounds.Height = heightList[row];
                        tableDescriptors[row][col].SetHeight();
                    }
                    else
                    {
                        int spannedHeight = 0;
                        for (int i = row; i < tableDescriptors[row][col].RowSpan + row; i++)
                            spannedHeight += heightList[i];
                        tableDescriptors[row][col].bounds.Height = spannedHeight;
                        tableDescriptors[row][col].SetHeight();
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Loads the current leaf's picture from src. An inline data:image address is
        /// base64-decoded from after its comma, an ftp, http or https address is downloaded, and
        /// the value is also looked up as a file under ConvertingOptions.basePath.
        /// </summary>
        private void ReadImage(HtmlTag imageTag)
        {
            foreach (HtmlAttribute attribute in imageTag.Attributes)
            {
                switch (attribute.Name.ToLower())
                {
                    case "src":
                        {
                            string imageFile = attribute.Value.ToLower();

                            // Compared in lower case so that any casing matches; the payload is
                            // cut from the original value because base64 is case-sensitive.
                            if (imageFile.Length >= 10 && imageFile.Substring(0, 10) == "data:image")
                            {
                                var base64 = attribute.Value.Substring(attribute.Value.IndexOf(',') + 1);

                                // FromBase64String throws on malformed data and Image.FromStream
                                // throws on bytes that are not an image; neither is caught here.
                                var data = Convert.FromBase64String(base64);

                                currentLeaf.Picture = Image.FromStream(new MemoryStream(data));
                            }
                            else
                            {
                                // The name keeps its case: file names on Linux are case-sensitive.
                                string fileName = ConvertingOptions.basePath + Path.DirectorySeparatorChar + attribute.Value;

                                // The protocol is read from the address as written, not from it joined to the base path.
                                var addressParts = attribute.Value.Split('/');

                                // A value without a slash has no protocol part and skips the
                                // download.
                                if (addressParts.Length > 1)
                                {
                                    string protocol = addressParts[0].ToLower();
                                    if (protocol == "ftp:" || protocol == "http:" || protocol == "https:")
                                    {
                                        // If the download fails, the exception is swallowed and
                                        // Picture keeps its previous value.
                                        try
                                        {
                                            var webClient = new WebClient();

                                            currentLeaf.Picture = Image.FromStream(new MemoryStream(webClient.DownloadData(attribute.Value)));
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                                if (fileName == null)
                                    throw new ArgumentException("HTML string is NULL.");

                                if (fileName.Trim() == String.Empty)
                                    throw new ArgumentException("HTML string is empty.");

                                // The file is read only when its resolved path lies under the base
                                // path and the file exists.
                                if (IsInsideBasePath(fileName) && File.Exists(fileName))
                                    currentLeaf.Picture = Image.FromFile(fileName);
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Resolves both paths and checks that the file's full path starts with the base directory
        /// plus a separator. A ".." that leaves the base, or a sibling folder whose name merely
        /// begins with the base's name, gives false. The comparison ignores case, and any error
        /// while resolving also gives false.
        /// </summary>
        private static bool IsInsideBasePath(string fileName)
        {
            try
            {
                string baseDir = Path.GetFullPath(ConvertingOptions.basePath + Path.DirectorySeparatorChar);
                string fullPath = Path.GetFullPath(fileName);
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region procedure Refactoring.

        /// <summary>
        /// Offset within the leaf's available width: centring gives half the spare space and right
        /// alignment gives all of it, so width 100 centred in 400 is 150.
        /// </summary>
        private int GetXPosition(Leaf leaf)
        {
            if (leaf.Style.HAlignment == EHorizontalAlignment.Center)
            {
                return (leaf.availableWidth - leaf.ContainSize.Width) / 2;
            }
            if (leaf.Style.HAlignment == EHorizontalAlignment.Right)
            {
                return leaf.availableWidth - leaf.ContainSize.Width;
            }
            return 0;
        }

        private int GetAvailableWidth(HtmlNode node, int availableWidth)
        {
            // GetWidth returns -1 when no width is set, and the parent's width is then passed on.
            int width = node.style.GetWidth(availableWidth);
            if (width == -1) return availableWidth;
            return width;
        }

        /// <summary>
        /// Closes the current leaf before opening a new one. With setPosition it adds the closed
        /// leaf's height to currentHeight and sets its X once its content, and so its width, is
        /// known. The new leaf starts at currentHeight in whichever tree, page or cell, is active.
        /// </summary>
        private void CreateLeaf(HtmlNode node, int width, bool setPosition)
        {
            if (currentLeaf != null)
            {
                if (setPosition)
                {
                    currentHeight += currentLeaf.LeafSize.Height;

                    currentLeaf.Position.X = GetXPosition(currentLeaf);
                }
            }

            currentLeaf = new Leaf(node.style, width);

            currentLeaf.Position.Y = currentHeight;

            currentTree.Add(currentLeaf);
        }

        /// <summary>
        /// Flattens a table grid into currentTree row by row, descending into nested tables, so
        /// only their content leaves are added.
        /// </summary>
        private void CopyLeaf(List<HtmlCellDescriptor[]> descriptors)
        {
            for (int i = 0; i < descriptors.Count; i++)
            {
                for (int j = 0; j < descriptors[i].Length; j++)
                {
                    var descriptor = descriptors[i][j];
                    for (int k = 0; k < descriptor.leafs.Count; k++)
                    {
                        if (descriptor.leafs[k].LeafType == ELeafType.Table)
                            CopyLeaf(descriptor.leafs[k].TableDescriptors);
                        else
                            currentTree.Add(descriptor.leafs[k]);
                    }
                }
            }
        }

        /// <summary>
        /// i-- after RemoveAt keeps the index on the element that moved into the freed slot, so
        /// neighbouring Empty leaves are all removed.
        /// </summary>
        private void ClearEmpty()
        {
            for (int i = 0; i < currentTree.Count; i++)
                if (currentTree[i].LeafType == ELeafType.Empty)
                    currentTree.RemoveAt(i--);
        }

        #endregion
    }
}
