/*
 * Per-sheet view and print settings: zoom, panes, print area, orientation, grid line and heading
 * visibility, active cell, right-to-left display and a hidden flag. Values arrive from an XML
 * sheetView element through SetViewOptions(XmlNode), which hands a pane child to SetPane, or from
 * a binary Window2 record through SetViewOptions(Window2). The on/off settings are held as 0 or 1
 * integers and surfaced as booleans. Panes and print area belong to this object, and the copy
 * constructor builds fresh ones bound to the target worksheet.
 */
using System;

using Docs.Services;

namespace Docs.Excel
{
    public class WorksheetOptions
    {
        #region Fields
        internal int zoom;
        internal ExcelPanes panes;
        internal PrintArea printArea;
        internal WorksheetOrientation orientation;
        /// <summary>
        /// 1 shows grid lines and 0 hides them; the getter treats any non-zero value as shown.
        /// </summary>
        internal int showGridLines;
        internal int showHeadings;
        internal string activeCell;
        /// <summary>
        /// 1 means right-to-left display; the getter treats only 1 as true.
        /// </summary>
        internal int rightToLeft;
        internal bool isHidden;
        #endregion

        /// <summary>
        /// Defaults: portrait, zoom 100, grid lines and headings shown, left-to-right, active cell
        /// A1, visible, and unfrozen panes.
        /// </summary>
        internal WorksheetOptions(ExcelWorksheet parentWorksheet)
        {
            panes = new ExcelPanes(parentWorksheet);
            printArea = new PrintArea(parentWorksheet);
            orientation = WorksheetOrientation.Portrait;
            zoom = 100;
            showGridLines = 1;
            showHeadings = 1;
            rightToLeft = 0;
            activeCell = "A1";
            isHidden = false;
        }
        internal WorksheetOptions(ExcelWorksheet worksheet, WorksheetOptions prototip)
        {
            panes = new ExcelPanes(worksheet, prototip.panes);
            printArea = new PrintArea(worksheet, prototip.printArea);
            orientation = prototip.orientation;
            zoom = prototip.zoom;
            showGridLines = prototip.showGridLines;
            showHeadings = prototip.showHeadings;
            rightToLeft = prototip.rightToLeft;
            activeCell = prototip.activeCell;
            isHidden = prototip.isHidden;
        }

        #region Set methods
        /// <summary>
        /// Sets view options of worksheet from view tag in XL file.
        /// </summary>
        internal void SetViewOptions(XmlNode tag_sheetView)
        {
            // Grid lines and headings are set to 1 only for the exact text "1" and to 0 for
            // anything else. rightToLeft is only ever raised to 1 here, so a "0" leaves the
            // earlier value in place. Zoom is not read from this element.
            XmlAttribute[] Attrs = tag_sheetView.Attributes;
            for (int i = 0; i < Attrs.Length; i++)
            {
                try
                {
                    if (Attrs[i].Name == "showGridLines") {
                        if (Attrs[i].Value == "1") {
                            showGridLines = 1;
                        } else showGridLines = 0;
                    } else if (Attrs[i].Name == "showRowColHeaders") {
                        if (Attrs[i].Value == "1") {
                            showHeadings = 1;
                        } else showHeadings = 0;
                    } else if (Attrs[i].Name == "rightToLeft") {
                        if (Attrs[i].Value == "1") rightToLeft = 1;
                    }
                }
                catch (Exception) { throw new ExcelDataFormatException("Incorrect value of Show Grid Lines"); }
            }
            // Child elements are then read in sequence until the element's data ends. Only
            // selection (for its activeCell) and pane are used; other children are skipped.
            while (!tag_sheetView.EndData)
            {
                XmlNode childNode = tag_sheetView.Next();
                if (childNode.Name == "selection")
                {
                    Attrs = childNode.Attributes;
                    for (int j = 0; j < Attrs.Length; j++)
                    {
                        if (Attrs[j].Name == "activeCell")
                        {
                            activeCell = Attrs[j].Value;
                        }
                    }
                }
                if (childNode.Name == "pane")
                {
                    SetPane(childNode);
                }
            }
        }

        /// <summary>
        /// Sets view options of worksheet from window 2 record in XLS file
        /// (In Excel 97-2003 books view tag window2 write after pane tag).
        /// </summary>
        internal void SetViewOptions(Window2 window2)
        {
            showGridLines= (window2.option & 2) >> 1;
            showHeadings = (window2.option & 4) >> 2;
            // The frozen bit can only turn the flag on; a clear bit leaves whatever the pane
            // record already set.
            if (((window2.option & 8) >> 3) == 1)
            {
                panes.isFrozen = true;
            }
            rightToLeft = (window2.option & 64) >> 6;
            zoom = window2.zoom;
        }

        /// <summary>
        /// Writes pane attributes straight into the ExcelPanes fields, bypassing the FrozenRow and
        /// FrozenColumn setters. As a result, the top-left cell comes only from the topLeftCell
        /// attribute, and a split without state="frozen" does not mark the sheet frozen. Unknown
        /// attributes are ignored.
        /// </summary>
        internal void SetPane(XmlNode tag_pane)
        {
            foreach (XmlAttribute attribute in tag_pane.Attributes)
            {
                switch (attribute.Name)
                {
                    case "xSplit":
                        // A non-numeric split is rejected with ExcelDataFormatException; negative
                        // numbers parse and are kept.
                        if (!int.TryParse(attribute.Value, out panes._xSplit))
                        {
                            throw new ExcelDataFormatException("Incorrect value of xSPlit tag. xSPlit.Value = " + attribute.Value + ".");
                        }
                        break;
                    case "ySplit":
                        if (!int.TryParse(attribute.Value, out panes._ySplit))
                        {
                            throw new ExcelDataFormatException("Incorrect value of xSPlit tag. xSPlit.Value = " + attribute.Value + ".");
                        }
                        break;
                    case "state":
                        if (attribute.Value == "frozen")
                        {
                            panes.isFrozen = true;
                        }
                        break;
                    case "topLeftCell":
                        panes._TopLeftCell = attribute.Value;
                        break;
                    case "activePane":
                        panes._ActivePane = GetActivePanes(attribute);                        
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Inverse of ExcelPanes.GetActivePane; an unknown value throws a plain Exception rather
        /// than ExcelDataFormatException.
        /// </summary>
        private TypeOfActivePane GetActivePanes(XmlAttribute activePane)
        {
            switch (activePane.Value)
            {
                case "bottomLeft":
                    return TypeOfActivePane.BottomLeft;
                case "bottomRight":
                    return TypeOfActivePane.BottomRight;
                case "topLeft":
                    return TypeOfActivePane.TopLeft;
                case "topRight":
                    return TypeOfActivePane.TopRight;
                default:
                    throw new Exception("Incorrect value of active pane. Active pane = " + activePane.Value + ".");
            }
        }

        #endregion

        #region Propereties

        public ExcelPanes Panes
        {
            get { return panes; }
        }

        public PrintArea PrintArea
        {
            get { return printArea; }
        }

        public int Zoom
        {
            get { return zoom; }
            set
            {
                // Only negatives are rejected; 0 and values above 100 are stored as given.
                if (value < 0) { throw new ExcelException("Value of zoom will be larger zero."); }
                zoom = value;
            }
        }

        public WorksheetOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>
        /// Gets or sets value of show grid lines.
        /// </summary>
        public bool ShowGridLines
        {
            get { if (showGridLines == 0) { return false; } return true;}
            set { if (value) { showGridLines = 1; return; } showGridLines = 0; }
        }

        /// <summary>
        /// Gets or sets value of show headings.
        /// </summary>
        public bool ShowHeadings
        {
            get { if (showHeadings == 0) { return false; } return true; }
            set { if (value) { showHeadings = 1; return; } showHeadings = 0; }
        }

        public string ActiveCell
        {
            get { return activeCell; }
            set { activeCell = value; }
        }

        /// <summary>
        /// Gets or sets value displaying worksheet from right to left.
        /// </summary>
        public bool RightToLeft
        {
            get { if (rightToLeft == 1) { return true; } return false;}
            set { if (value) { rightToLeft = 1; return; } rightToLeft = 0; }
        }

        /// <summary>
        /// Read-only. The field is set by the constructors and by the readers for a hidden sheet.
        /// </summary>
        public bool IsHidden
        {
            get { return isHidden; }
        }
        #endregion


    }
}
