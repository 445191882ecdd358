/*
 * Converts an HTML string into a one-sheet workbook by laying the page out and turning that layout
 * into a grid of Excel columns and rows. The static Read builds the document and a reader, and
 * styles come first: rules from style elements and linked stylesheets in the head are collected
 * and applied to the body. Only then is the body laid out into a RenderTree of positioned leaves.
 * The leaves' edges become column and row boundaries, with near-equal edges merged and tall rows
 * cut up, and each leaf is then mapped to a cell range, merged where it spans several cells, and
 * filled with its text and style or its picture.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using Docs.Excel;
using Docs.Excel.Enums;
using Docs.Services;
using CssDocument = Docs.Services.CssDocument;

namespace Docs.Excel
{
    /// <summary>
    /// Summary description for HTMLReader.
    /// </summary>
    internal class HTMLReader
    {
        HtmlDoc html;
        CssDocument cssDoc;
        ExcelWorkbook workbook;

        static string basePath = string.Empty;

        /// <summary>
        /// When false, ReadStyle skips the head, so no CSS rules reach the body; the constructor
        /// always sets it to true.
        /// </summary>
        bool preserveFormatting;

        /// <summary>
        /// Width handed to RenderTree when the body is laid out.
        /// </summary>
        int pageWidth;
        /// <summary>
        /// Edge tolerances in layout units; Compare halves them with integer division, so 5 lets
        /// two edges up to 2 apart count as one boundary.
        /// </summary>
        int sensitivityWidth;
        int sensitivityHeight;
        /// <summary>
        /// Upper bound on a row height; CreateTableGrid splits any taller gap into rows of this
        /// height plus one remainder row.
        /// </summary>
        int maxRowHeight;

        public HTMLReader(HtmlDoc html)
        {
            this.html = html;

            workbook = new ExcelWorkbook();

            // Every later step writes to this sheet as _Worksheets[0]; its name is built from the
            // current sheet count plus one.
            workbook._Worksheets.Add("Sheet" + (workbook._Worksheets.Count + 1).ToString());

            preserveFormatting = true;

            sensitivityWidth = 5;
            sensitivityHeight = 5;
            pageWidth = 1000;
            maxRowHeight = 100;
        }

        /// <summary>
        /// Read html text
        /// </summary>
        /// <param name="html">string html</param>
        /// <returns>ExcelWorkbook</returns>
        public static ExcelWorkbook Read(string html)
        {
            HtmlDoc htmlDoc = new HtmlDoc(html, false);
            HTMLReader htmlReader = new HTMLReader(htmlDoc);

            // The instance Read runs ReadStyle before ReadData, so the body already has its style
            // set when the RenderTree is built from it.
            return htmlReader.Read();

        }

        /// <summary>
        /// ExcelWorkbook
        /// </summary>
        /// <returns>Read data</returns>
        private ExcelWorkbook Read()
        {
            // Read HTML style
            ReadStyle();

            // Read html
            ReadData();

            return workbook;
        }

        /// <summary>
        /// Read html css style 
        /// </summary>
        private void ReadStyle()
        {
            // filling cssDoc
            cssDoc = new CssDocument();

            // Embedded and linked stylesheets come only from the head; with preserveFormatting
            // off, cssDoc stays empty.
            if (preserveFormatting)
            {
                ReadHead();
            }

            // Takes the first body element, which the input must contain; ReadData lays out this
            // same element after its style has been set here against the collected rules.
            HtmlTag body = (HtmlTag)html.Nodes.FindByName("body")[0];
            body.SetStyle(new HtmlStyle(body), cssDoc);
        }

        /// <summary>
        /// Read HTML head
        /// </summary>
        private void ReadHead()
        {
            HtmlTag head = new HtmlTag("head");
            HtmlNodeCollection nodes = html.Nodes.FindByName("head");
            // Without a head element the method returns at once, leaving cssDoc with no rules.
            if (nodes.Count > 0)
            {
                head = (HtmlTag)nodes[0];
            }
            else
            {
                return;
            }

            HtmlNodeCollection headNodes = head.Nodes;
            foreach (HtmlNode node in headNodes)
            {
                // Every child of head is treated as a tag; only style and link are acted on, and
                // all other tags fall through the switch.
                HtmlTag tag = (HtmlTag)node;
                switch (tag.Name)
                {
                    case "style":
                        ReadCSS(tag.Text);
                        break;
                    case "link":
                        //reperimento del css se esterno!
                        HtmlAttribute linkType = tag.Attributes["rel"];
                        // Only links whose rel is exactly "stylesheet" are loaded, because the
                        // comparison is case-sensitive; a link without href is ignored.
                        if ((linkType != null) && linkType.Value == "stylesheet")
                        {
                            HtmlAttribute linkAddress = tag.Attributes["href"];
                            if (linkAddress != null)
                            {
                                // Any exception while resolving or reading the stylesheet is
                                // caught and ignored, so that stylesheet contributes no rules and
                                // the conversion goes on.
                                try
                                {
                                    // The trailing separator makes the base a directory, so a
                                    // relative href resolves inside it: source directory C:\site
                                    // and href css/a.css give C:\site\css\a.css, whereas without
                                    // it the site folder would be replaced.
                                    Uri baseUri = new Uri(html.SourceFile.DirectoryName + Path.DirectorySeparatorChar);
                                    Uri cssUri = new Uri(baseUri, linkAddress.Value);
                                    StreamReader stream = new StreamReader(cssUri.LocalPath);
                                    ReadCSS(stream.ReadToEnd());
                                }
                                catch
                                {
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Read CSS Style
        /// </summary>
        /// <param name="cssText">string cssText</param>
        private void ReadCSS(string cssText)
        {
            CssParser cssParser = new CssParser();
            // Each style element and linked stylesheet adds its rules to the ones read before.
            cssDoc.Rules.AddRange(cssParser.ParseText(cssText).Rules);
        }

        /// <summary>
        /// Read data
        /// </summary>
        private void ReadData()
        {
            HtmlTag body = (HtmlTag)html.Nodes.FindByName("body")[0];


            // Layout uses the fixed pageWidth; the leaves it produces carry the positions and
            // sizes the grid is built from.
            RenderTree renderTree = new RenderTree(pageWidth, body);

            CreateTableGrid(renderTree);

        }

        /// <summary>
        /// Create table grid
        /// </summary>
        /// <param name="renderTree">RenderTree renderTree</param>
        private void CreateTableGrid(RenderTree renderTree)
        {
            List<Leaf> leafs = renderTree.Tree;
            // widthList collects column boundaries and heightList row boundaries, as x and y
            // positions.
            List<int> widthList = new List<int>();
            List<int> heightList = new List<int>();

            // Column boundaries start from 0, so the first column begins at the page's left edge;
            // rows get no such seed, so row 0 starts at the topmost leaf edge.
            widthList.Add(0);

            // Both edges of each leaf become candidate boundaries. Example with tolerance 2:
            // leaves spanning x 0 to 300 and 302 to 500 add nothing for 0, then 300, then nothing
            // for 302 because it is near 300, then 500, giving [0, 300, 500].
            foreach (Leaf leaf in leafs)
            {
                AddValue(widthList, leaf.Position.X, sensitivityWidth);
                AddValue(widthList, leaf.Position.X + leaf.LeafSize.Width, sensitivityWidth);

                AddValue(heightList, leaf.Position.Y, sensitivityHeight);
                AddValue(heightList, leaf.Position.Y + leaf.LeafSize.Height, sensitivityHeight);
            }

            // AddValue appends in leaf order, so sorting is needed before consecutive entries can
            // be read as widths and heights.
            widthList.Sort();
            heightList.Sort();


            // Witdh
            for (int i = 1; i < widthList.Count; i++)
            {
                // Column i-1 lies between boundaries i-1 and i; for [0, 300, 500] that gives
                // widths 300 and 200.
                workbook._Worksheets[0].ColumnWidths.SetColumnWidth(i - 1, widthList[i] - widthList[i - 1]);
            }

            //height
            for (int k = 1; k < heightList.Count; k++)
            {

                // A gap taller than maxRowHeight is replaced by full rows plus one remainder row.
                // Example: boundaries [0, 250] give size 250 and addRow 2; 250 is removed, 100 and
                // 200 are inserted with rows 0 and 1 at height 100, and 250 is put back after them
                // with row 2 at 50, leaving [0, 100, 200, 250].
                int size = heightList[k] - heightList[k - 1];
                if (size > maxRowHeight)
                {
                    int startOfRow = heightList[k - 1];
                    int addRow = (size / maxRowHeight);
                    heightList.RemoveAt(k);
                    // Count is read on every pass, so the outer loop then walks the inserted
                    // boundaries too; their gaps are at most maxRowHeight, so those rows get the
                    // same height again, and later row indexes shift by the rows added.
                    for (int i = 0; i < addRow; i++)
                    {
                        heightList.Insert(k + i, startOfRow + (i + 1) * maxRowHeight);
                        workbook._Worksheets[0]._Rows[k - 1 + i].Height = maxRowHeight;

                    }
                    // A gap of a whole number of rows already ends at the last boundary inserted.
                    if (size % maxRowHeight > 0)
                    {
                        heightList.Insert(k + addRow, startOfRow + (addRow) * maxRowHeight + (size % maxRowHeight));
                        workbook._Worksheets[0]._Rows[k - 1 + addRow].Height = (size % maxRowHeight);
                    }
                }
                else
                {
                    workbook._Worksheets[0]._Rows[k - 1].Height = size;
                }
            }


            // MergedCells gets the lists after splitting, so a leaf across a split gap spans all
            // the rows the split created.
            MergedCells(renderTree, widthList, heightList);


        }



        /// <summary>
        /// add values of left side and width 
        /// </summary>
        /// <param name="targetArray">List targetArray</param>
        /// <param name="position">int position</param>
        /// <param name="sensitivity">int sensitivity</param>
        private void AddValue(List<int> targetArray, int position, int sensitivity)
        {

            // A position within tolerance of any stored boundary is dropped, so the first edge
            // seen in a cluster is kept and later ones are not averaged in.
            foreach (int pos in targetArray)
            {
                if (Compare(position, pos, sensitivity)) return;
            }
            targetArray.Add(position);
        }

        /// <summary>
        /// compare row's or column's new row and old row
        /// </summary>
        /// <param name="value1">int value1</param>
        /// <param name="value2">int value2</param>
        /// <param name="sensitivity">int sensitivity</param>
        /// <returns>diccriminator bool</returns>
        private bool Compare(int value1, int value2, int sensitivity)
        {
            // Integer halving: sensitivity 5 gives tolerance 2, so 302 matches 300 but 303 does
            // not; both ends of the range count as a match.
            int tolerance = sensitivity / 2;
            if ((value1 >= (value2 - tolerance)) && (value1 <= (value2 + tolerance)))
                return true;
            return false;
        }

        /// <summary>
        /// merging cells
        /// </summary>
        /// <param name="renderTree">RenderTree renderTree</param>
        /// <param name="widthList">List widthList</param>
        /// <param name="heightList">List heightList</param>
        private void MergedCells(RenderTree renderTree, List<int> widthList, List<int> heightList)
        {
            // Declared outside the loop: if no boundary matches a leaf's left or top edge, the
            // index from the previous leaf, or 0 for the first, is used.
            int rowIndex = 0;
            int columnIndex = 0;
            foreach (Leaf leaf in renderTree.Tree)
            {
                int height = 0;
                int width = 0;

                int rightEdge = leaf.Position.X + leaf.LeafSize.Width;

                // width counts the boundaries passed before the one matching the right edge, and
                // columnIndex is the boundary matching the left edge. Example: boundaries [0, 300,
                // 500, 800] and a leaf from 300 to 800 stop at i = 3 with width 3 and columnIndex
                // 1.
                for (int i = 0; i < widthList.Count; i++)
                {
                    if (Compare(leaf.Position.X, widthList[i], sensitivityWidth))
                    {
                        columnIndex = i;
                    }
                    if (Compare(rightEdge, widthList[i], sensitivityWidth)) break;

                    width++;
                }

                int bottomEdge = leaf.Position.Y + leaf.LeafSize.Height;

                for (int i = 0; i < heightList.Count; i++)
                {
                    if (Compare(leaf.Position.Y, heightList[i], sensitivityHeight))
                    {
                        rowIndex = i;
                    }
                    if (Compare(bottomEdge, heightList[i], sensitivityHeight))
                        break;

                    height++;
                }

                // These turn counts into extra cells spanned: in the example width becomes 3 - 1 -
                // 1 = 1, so the leaf covers columns 1 and 2, while a leaf filling one cell gets 0
                // on both axes.
                height = height - rowIndex - 1;
                width = width - columnIndex - 1;

                // Only leaves spanning more than one cell get a merged range, written as start and
                // end addresses joined by a colon.
                if (height > 0 || width > 0)
                {
                    leaf.Address = new ExcelCellAddress(rowIndex, columnIndex, 0) + ":" + new ExcelCellAddress(rowIndex + height, columnIndex + width, 0);
                    workbook._Worksheets[0]._Cells[leaf.Address].IsMerged = true;
                }

                // The address is reset to the top-left cell, where the content goes; for merged
                // leaves this replaces the range just stored.
                leaf.Address = new ExcelCellAddress(rowIndex, columnIndex, 0).ToString();

                if (leaf.LeafType == ELeafType.Image)
                {
                    // The picture joins the sheet's picture list and is placed at the leaf's
                    // top-left cell; no cell content is written for it.
                    ExcelPicture picture = new ExcelPicture(workbook._Worksheets[0]._ExcelPictureList);
                    workbook._Worksheets[0]._ExcelPictureList.Add(picture);
                    picture.Image = leaf.Picture;
                    picture.SetPosition(rowIndex, columnIndex);
                }
                else
                {
                    ExcelCell cell = workbook._Worksheets[0]._Cells[leaf.Address];

                    // The leaf's style is converted onto the cell before its text is written into
                    // the cell's rich string, and wrapping is switched on so long text breaks
                    // within the column widths set earlier.
                    StyleConverter.StyleConvert(leaf.Style, cell.style);

                    leaf.Text.WriteText(cell.RichString);
                    cell.Style.wrapText = 1;
                }
            }
        }

    }

}
