/*
 * Holds one corner of a picture anchor: column, row and their offsets. Offsets are stored in raw
 * units and exposed through the properties divided by 9525. An instance is built empty, parsed
 * from an XML node's xdr:col, xdr:colOff, xdr:row and xdr:rowOff children, or copied from another
 * one. The internal indexer returns the four raw stored values by position.
 */
using System;
using Docs.Services;

namespace Docs.Excel {
    public class ExcelPictureAnchorAddress {
        //
        // Column, ColumnOffset, Row, RowOffset
        //
        int column;
        int columnOffset;
        int row;
        int rowOffset;

        //
        // Constructors
        //
        internal ExcelPictureAnchorAddress () {
            column = 0;
            columnOffset = 0;
            row = 0;
            rowOffset = 0;
        }

        /// <summary>
        /// Reads child nodes until EndData. Unknown tags are skipped, and missing tags leave their
        /// field at 0. Values are stored exactly as parsed, without scaling, and non-integer text
        /// throws ExcelDataFormatException.
        /// </summary>
        internal ExcelPictureAnchorAddress (XmlNode anchorAddressNode) {
            row = 0;
            rowOffset = 0;
            column = 0;
            columnOffset = 0;
            while (!anchorAddressNode.EndData) {
                XmlNode currNode = anchorAddressNode.Next();
                switch (currNode.Name) {
                case "xdr:col":
                    if (!Int32.TryParse (currNode.text, out column))
                        throw new ExcelDataFormatException ("Incorrect value of xdr:col - tag. Value of xdr:col = " + currNode.text + ".");
                    break;
                case "xdr:colOff":
                    if (!Int32.TryParse (currNode.text, out columnOffset))
                        throw new ExcelDataFormatException ("Incorrect value of xdr:colOff - tag. Value of xdr:colOff = " + currNode.text + ".");
                    break;
                case "xdr:row":
                    if (!Int32.TryParse (currNode.text, out row))
                        throw new ExcelDataFormatException ("Incorrect value of xdr:col - tag. Value of xdr:col = " + currNode.text + ".");
                    break;
                case "xdr:rowOff":
                    if (!Int32.TryParse (currNode.text, out rowOffset))
                        throw new ExcelDataFormatException ("Incorrect value of xdr:col - tag. Value of xdr:col = " + currNode.text + ".");
                    break;
                }
            }
        }

        internal ExcelPictureAnchorAddress (ExcelPictureAnchorAddress prototip) {
            column = prototip.column;
            columnOffset = prototip.columnOffset;
            row = prototip.row;
            rowOffset = prototip.rowOffset;
        }

        //
        // Indexer
        //
        internal int this [int index] {
            get {
                // Position 0 is column, 1 column offset, 2 row and 3 row offset. The offsets come
                // back raw, not divided by 9525, and any other index throws.
                switch (index) {
                case 0:
                    return column;
                case 1:
                    return columnOffset;
                case 2:
                    return row;
                case 3:
                    return rowOffset;
                default:
                    throw new System.ArgumentOutOfRangeException ("Index is less than zero or index is equal to or greater 3.");
                }
            }
        }

        //
        // Properties
        //
        public int Column {
            get {
                return column;
            }
            internal set {
                column = value;
            }
        }

        public int ColumnOffset {
            get {
                // Integer division truncates: a stored 100000 reads as 10, because 100000/9525 is
                // about 10.5.
                return columnOffset / 9525;
            }
            internal set {
                // Setting 10 stores 95250, so set and get round-trip exactly for whole values.
                columnOffset = value * 9525;
            }
        }

        public int Row {
            get {
                return row;
            }
            internal set {
                row = value;
            }
        }

        public int RowOffset {
            get {
                // Same scaling as ColumnOffset: a raw 19050 reads as 2.
                return rowOffset / 9525;
            }
            internal set {
                rowOffset = value * 9525;
            }
        }
    }
}
