/*
 * Holds a worksheet's split and freeze-pane state: the counts of frozen columns and rows, the
 * top-left cell of the scrolling area, the active pane and a frozen flag. A new sheet starts
 * unfrozen with no split. A binary record is decoded by the GenericBiff constructor, and an XML
 * pane element is decoded by WorksheetOptions.SetPane, which writes the internal fields directly.
 * WriteTo encodes the state back into a binary record, and GetActivePane gives the XML attribute
 * text. The pane byte mapping used when reading is the inverse of the one used when writing, so
 * for non-negative split counts a decoded active pane survives a write and a re-read.
 */
using System;

namespace Docs.Excel
{
    public class ExcelPanes
    {
        private ExcelWorksheet parentWorksheet;

        #region Fields
        /// <summary>
        /// Number of frozen columns, exposed as FrozenColumn and written both as the horizontal
        /// split and as the left column of the record.
        /// </summary>
        internal int _xSplit;
        /// <summary>
        /// Number of frozen rows, exposed as FrozenRow and written both as the vertical split and
        /// as the top row of the record.
        /// </summary>
        internal int _ySplit;
        /// <summary>
        /// Address text of the first visible cell in the scrolling pane, such as the default "A1".
        /// WriteTo does not read it and derives the top row and left column from the split counts.
        /// </summary>
        internal string _TopLeftCell;
        internal TypeOfActivePane _ActivePane;
        internal bool isFrozen;
        #endregion            

        /// <summary>
        /// Default state for a new sheet: not frozen, no split, scrolling starts at A1 and the
        /// top-left pane is active.
        /// </summary>
        internal ExcelPanes(ExcelWorksheet parentWorksheet)
        {
            this.parentWorksheet = parentWorksheet;
            isFrozen = false;
            _xSplit = 0;
            _ySplit = 0;
            _TopLeftCell = "A1";
            _ActivePane = TypeOfActivePane.TopLeft;
        }

        /// <summary>
        /// Decodes a binary pane record, and the record's presence is taken to mean a frozen sheet.
        /// The body is read in order: horizontal split, vertical split, top row and left column as
        /// 16-bit values, then the active-pane byte. Any read failure, such as a body shorter than
        /// nine bytes, is rethrown as ExcelDataFormatException.
        /// </summary>
        internal ExcelPanes(ExcelWorksheet parentWorksheet, GenericBiff Biff)
        {
            this.parentWorksheet = parentWorksheet;
            isFrozen = true;
            _ActivePane = TypeOfActivePane.TopLeft;
            try
            {
                System.IO.MemoryStream MemStream = new System.IO.MemoryStream(Biff.Data);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(MemStream);
                _xSplit = reader.ReadInt16();
                _ySplit = reader.ReadInt16();
                short rw;
                short col;
                rw = reader.ReadInt16();
                col = reader.ReadInt16();
                // The stored row and column are zero-based. Each is raised by one before the
                // column goes through ColumnIndexToName and the row number is appended.
                _TopLeftCell = ExcelColumn.ColumnIndexToName(++col);
                _TopLeftCell += ++rw;
                byte pnnAct;
                pnnAct = reader.ReadByte();
                // The meaning of the pane byte depends on which splits exist. With only rows
                // frozen, 3 selects the top-left pane and any other value the bottom-left. With
                // only columns frozen, 3 gives top-left and any other value top-right. With no
                // split the default top-left is kept.
                if ((_xSplit == 0) && (_ySplit > 0))
                {
                    if (pnnAct == 3) 
                        _ActivePane = TypeOfActivePane.TopLeft;
                    else
                        _ActivePane = TypeOfActivePane.BottomLeft;
                }
                else if ((_xSplit > 0) && (_ySplit == 0))
                {
                    if (pnnAct == 3) 
                        _ActivePane = TypeOfActivePane.TopLeft;
                    else
                        _ActivePane = TypeOfActivePane.TopRight;
                }
                else if ((_xSplit > 0) && (_ySplit > 0))
                {
                    // Both splits present: 0 is bottom-right, 1 top-right, 2 bottom-left, and any
                    // other value top-left.
                    if (pnnAct == 0)
                        _ActivePane = TypeOfActivePane.BottomRight;
                    else if (pnnAct == 1)
                        _ActivePane = TypeOfActivePane.TopRight;
                    else if (pnnAct == 2)
                        _ActivePane = TypeOfActivePane.BottomLeft;
                    else  _ActivePane = TypeOfActivePane.TopLeft;
                }
            }
            catch (Exception e) { throw new ExcelDataFormatException("Invalid data of window panes.", e); }
        }

        /// <summary>
        /// Copies every pane setting from another instance while attaching the copy to a different
        /// worksheet. All copied fields are value types or strings.
        /// </summary>
        internal ExcelPanes(ExcelWorksheet worksheet, ExcelPanes prototip)
        {
            parentWorksheet = worksheet;
            isFrozen = prototip.isFrozen;
            _xSplit = prototip._xSplit;
            _ySplit = prototip._ySplit;
            _TopLeftCell = prototip._TopLeftCell;
            _ActivePane = prototip._ActivePane;
        }

        /// <summary>
        /// Gets or sets a number of frozen rows.
        /// </summary>
        public int FrozenRow
        {
            get { return _ySplit; }
            set
            {
                // Zero is accepted and still marks the pane as frozen. After the count changes,
                // the top-left cell is recomputed from both current split counts through
                // ExcelCellAddress.
                if (value < 0) { throw new System.ArgumentException("Value of frozen row must be greater or equal zero."); }
                _ySplit = value;
                _TopLeftCell = new ExcelCellAddress(_ySplit, _xSplit, 0).ToString();
                isFrozen = true;                
            }
        }

        /// <summary>
        /// Gets or sets a number frozen columns.
        /// </summary>
        public int FrozenColumn
        {
            get { return _xSplit; }
            set 
            {
                // Same rules as FrozenRow: negatives are rejected, the top-left cell is rebuilt
                // from both counts, and the sheet is marked frozen.
                if (value < 0) { throw new System.ArgumentException("Value of frozen column must be greater or equal zero."); }
                _xSplit = value;
                _TopLeftCell = new ExcelCellAddress(_ySplit, _xSplit, 0).ToString();
                isFrozen = true;                
            }
        }

        /// <summary>
        /// Gets or sets coordinates top left cell of frozen pane.
        /// </summary>
        public string TopLeftCell
        {
            get { return _TopLeftCell; }
            internal set { _TopLeftCell = value; }
        }

        /// <summary>
        /// Gets or sets active pane of frozen.
        /// </summary>
        public TypeOfActivePane ActivePane
        {
            get { return _ActivePane; }
            set { _ActivePane = value; }
        }

        /// <summary>
        /// Gets or sets value specifying that worksheet is freeze pane.
        /// </summary>
        public bool IsFrozenPane
        {
            get { return isFrozen; }
            set { isFrozen = value; }
        }


        /// <summary>
        /// Gets в string содержащую информацию об активной панели в формате XML.
        /// </summary>
        internal string GetActivePane()
        {
            // Produces the XML value that WorksheetOptions.GetActivePanes parses back. TopLeft and
            // any unnamed enum value map to "topLeft".
            switch (_ActivePane)
            {
                case TypeOfActivePane.BottomLeft:
                    return "bottomLeft";
                case TypeOfActivePane.BottomRight:
                    return "bottomRight";
                case TypeOfActivePane.TopRight:
                    return "topRight";
                default:
                    return "topLeft";
            }
        }

        /// <summary>
        /// Writes record id 0x41 with a ten-byte body: the two split counts, then the top row and
        /// left column (which reuse the row and column split counts), then the active-pane byte and
        /// a trailing zero byte.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)0x41);
            writer.NotCryptedWrite((short)10);
            writer.Write((short)_xSplit);
            writer.Write((short)_ySplit);
            writer.Write((short)_ySplit);
            writer.Write((short)_xSplit);
            // Pane byte selection mirrors the reading constructor. No split writes 3. Rows only
            // write 2 for bottom-left, otherwise 3. Columns only write 1 for top-right, otherwise
            // 3. Both write 0, 1 or 2 for bottom-right, top-right or bottom-left, and 3 for
            // anything else.
            if ((_xSplit == 0) && (_ySplit == 0))
            {
                writer.Write((byte)3);
            }
            else if ((_xSplit == 0) && (_ySplit > 0))
            {
                if (_ActivePane == TypeOfActivePane.BottomLeft) {
                    writer.Write((byte)2);
                } else writer.Write((byte)3);
            }
            if ((_xSplit > 0) && (_ySplit == 0))
            {
                if (_ActivePane == TypeOfActivePane.TopRight) {
                    writer.Write((byte)1);
                } else writer.Write((byte)3);
            }
            if ((_xSplit > 0) && (_ySplit > 0))
            {
                if (_ActivePane == TypeOfActivePane.BottomRight)
                {
                    writer.Write((byte)0);
                }
                else if (_ActivePane == TypeOfActivePane.TopRight) 
                {
                    writer.Write((byte)1);
                } else if (_ActivePane == TypeOfActivePane.BottomLeft) {
                    writer.Write((byte)2);
                } else writer.Write((byte)3);
            }
            writer.Write((byte)0);
        }
    }
}
