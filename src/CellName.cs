/*
 * Holds one defined name, with a cell or area address, and converts it to and from a NAME record.
 * The record constructor reads the flags, lengths and name text. It replaces single-character
 * built-in codes with readable names. It accepts only a one-token formula: a 3D cell reference or
 * a 3D area reference. The sheet is resolved through the workbook's extern-sheet table. WriteTo
 * emits the record, and StreamLength must count exactly the bytes it writes.
 * DefineCellNameCollection.PreparingToWrite replaces externSheetInd with an extern-sheet index
 * before WriteTo runs.
 */
using System;
using System.Text;
using System.IO;


/*
A defined name. it may consist of a name, this name's record index, a formula with the area for which the name is defined.
Also it may have a description text, a help text, a status bar text, or a custom menu text.
Name is unique for certain scope(Workbook or Worksheet).
A local worksheet name overrides the names defined for the whole workbook.
If the name is a built-in name, it's one character in length.
 */

namespace Docs.Excel
{
    struct CellName
    {
        public readonly string name; // name of this cell
        public byte hidden; // is this name hidden or not
        public readonly ExcelCellAddress topLeft; // address of the upper-left cell, can specify "sheet:cell_pair";
        public readonly ExcelCellAddress bottomRight; // address of the lower-right cell, can specify "sheet:cell_pair";
        public short worksheetInd; // Zero-based index of the worksheet, or -1 for a global name stored here.
        public short externSheetInd; // The index to this record's workbook's externsheet record to look up a worksheet object

        public CellName(GenericBiff genericBiff, _3DRefCollection _3DRefs)
        {
            try
            {
                BinaryReader reader = new BinaryReader(genericBiff.GetDataStream());
                // Only bit 0 of the flags, the hidden bit, is kept; the other flag bits are
                // dropped.
                short flags = reader.ReadInt16();

                if ((flags & 0x0001) == 0x0001)
                {
                    hidden = 0x0001;
                }
                else
                {
                    hidden = 0x0000;
                }

                reader.ReadByte(); // keyboard shortcut isn't supported
                byte nameLength = reader.ReadByte();

                short formulaLength = reader.ReadInt16();
                // These 9 bytes match what WriteTo writes after cce: two 4-byte fields and the
                // menu-text byte.
                reader.ReadBytes(9);

                name = StringFactory.ReadSimpleAsciiString(reader, nameLength);

                // A built-in name is stored as a single code character. Three codes are mapped to
                // text; WriteTo and StreamLength test for the exact string "Print_Area".
                if (name.Length > 0 && (byte)name[0] == 0x6)
                    name = "Print_Area";

                if (name.Length > 0 && (byte)name[0] == 0x0D)
                    name = "_xlnm._FilterDatabase";

                if (name.Length > 0 && (byte)name[0] == 0x07)
                    name = "_xlnm.Print_Titles";

                if (formulaLength > 0)
                {
                    byte code = reader.ReadByte();
                    // Token 58 (0x3A) with 7 formula bytes is one token byte, a 2-byte
                    // extern-sheet index, a 2-byte row and a 2-byte column. WriteTo writes the
                    // same layout under 0x3A.
                    if (code == 58 && formulaLength == 7)
                    {
                        externSheetInd = reader.ReadInt16();

                        worksheetInd = _3DRefs.GetExternSheet(externSheetInd).IndFirstSheet;
                        topLeft = new ExcelCellAddress(reader.ReadInt16(), reader.ReadInt16(), worksheetInd);
                        bottomRight = topLeft;
                    }
                    else if (code == 59 && formulaLength == 11)
                    {
                        externSheetInd = reader.ReadInt16();
                        worksheetInd = _3DRefs.GetExternSheet(externSheetInd).IndFirstSheet;

                        short firstRow = reader.ReadInt16();
                        short lastRow = reader.ReadInt16();
                        short firstCol = reader.ReadInt16();
                        short lastCol = reader.ReadInt16();

                        topLeft = new ExcelCellAddress(firstRow, firstCol, _3DRefs.GetExternSheet(externSheetInd).IndFirstSheet);
                        bottomRight = new ExcelCellAddress(lastRow, lastCol, _3DRefs.GetExternSheet(externSheetInd).IndLastSheet);
                    }
                    else
                    {
                        // Any other formula leaves the name without a sheet (-1) and with zeroed
                        // corners.
                        externSheetInd = -1;
                        worksheetInd = -1;
                        topLeft = new ExcelCellAddress(0,0,0);
                        bottomRight = new ExcelCellAddress(0,0,0);
                    }

                }
                else
                {
                    externSheetInd = -1;
                    worksheetInd = -1;
                    topLeft = new ExcelCellAddress(0, 0, 0);
                    bottomRight = new ExcelCellAddress(0, 0, 0);
                }

                // A negative sheet index from the extern-sheet lookup also marks the name as
                // unbound.
                if (topLeft.WsheetIndex < 0 || bottomRight.WsheetIndex < 0)
                {
                    externSheetInd = -1;
                    worksheetInd = -1;
                }
            }
            catch (Exception e)
            {
                // Any read or lookup failure, such as a short record, surfaces as a single format
                // exception with the cause attached.
                throw new ExcelDataFormatException("Invalid data of Name record.", e);
            }
        }

        /// <summary>
        /// Builds a name in code. externSheetInd starts out as the worksheet index and only becomes
        /// an extern-sheet index once PreparingToWrite runs.
        /// </summary>
        internal CellName(string name, ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
        {
            this.name = name;
            this.topLeft = topLeft;
            this.bottomRight = bottomRight;
            this.hidden = 0;
            this.externSheetInd = (short)topLeft.WsheetIndex;
            this.worksheetInd = this.externSheetInd;
        }

        /// <summary>
        /// Copies a name but swaps in a new externSheetInd; this struct's fields are readonly or
        /// set here, so changes are made by building a copy.
        /// </summary>
        internal CellName(CellName prototip, int worksheetIndex)
        {
            topLeft = prototip.topLeft;
            bottomRight = prototip.bottomRight;
            hidden = prototip.hidden;
            name = prototip.name;
            externSheetInd = (short)worksheetIndex;
            worksheetInd = prototip.worksheetInd;
        }

        /// <summary>
        /// The name is a single cell when both corners compare equal, sheet index included.
        /// </summary>
        public bool IsRange()
        {
            if (topLeft == bottomRight) return false;
            else return true;
        }

        /// <summary>
        /// Each part is written as an absolute reference. Row index 0 becomes "$1". A negative
        /// column or row on either corner drops that part from both ends. The ":" and second corner
        /// appear only for a range.
        /// </summary>
        internal string GetAreaString(string worksheetName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(worksheetName + "!");
            
            if (topLeft.ColumnIndex >= 0 && bottomRight.ColumnIndex >= 0)
            {
                sb.Append("$");
                sb.Append(ExcelColumn.ColumnIndexToName(topLeft.ColumnIndex + 1));
            }

            if (topLeft.RowIndex >= 0 && bottomRight.RowIndex >= 0)
            {
                sb.Append("$");
                sb.Append((topLeft.RowIndex + 1).ToString());
            }
            
            if (this.IsRange())
            {
                sb.Append(":");
                if (topLeft.ColumnIndex >= 0 && bottomRight.ColumnIndex >= 0)
                {
                    sb.Append("$");
                    sb.Append(ExcelColumn.ColumnIndexToName(bottomRight.ColumnIndex + 1));
                }
                if (topLeft.RowIndex >= 0 && bottomRight.RowIndex >= 0)
                {
                    sb.Append("$");
                    sb.Append((bottomRight.RowIndex + 1).ToString());
                }
            }
            return sb.ToString();
        }

        internal CellName SetExternSheetInd(int sheetIndex)
        {
            return new CellName(this, sheetIndex);
        }

        /// <summary>
        /// The record id and length go through NotCryptedWrite, so under CryptoWriter they stay
        /// plain while the body is encrypted. The length field is StreamLength - 4. In the
        /// Print_Area branch the fixed fields are 16 bytes: flag 0x0020, a one-character name and
        /// the sheet written as WsheetIndex + 1.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            bool IsRange = false;
            if (this.topLeft != this.bottomRight)
            {
                IsRange = true;
            }

            writer.NotCryptedWrite((short)RecordTypes.NAME);
            writer.NotCryptedWrite((short)(this.StreamLength - 4));
            if (name == "Print_Area")
            {
                writer.Write((short)0x0020);
                writer.Write((byte)0x00);
                writer.Write((byte)0x01);
                writer.Write((short)0x000B);
                writer.Write((short)0x0000);
                writer.Write((short)(this.topLeft.WsheetIndex +1));
                writer.Write((int)0x00000000);
                writer.Write((byte)0x00);
                writer.Write((byte)0x06);
            }
            else
            {
                if (this.hidden == 0x0001)
                {
                    writer.Write((short)0x0001);
                }
                else
                {
                    writer.Write((short)0x0000);
                }
                // This branch writes 15 bytes before the name. The name is then written one byte
                // per character, which is what StreamLength counts.
                writer.Write((byte)0x00); // chKey
                writer.Write((byte)this.name.Length); // cch
                if (IsRange)
                {
                    writer.Write((short)0x000B); // cce
                }
                else
                {
                    writer.Write((short)0x0007);
                }
                writer.Write((int)0x00000000); // ixals
                writer.Write((int)0x00000000);
                writer.Write((byte)0x00); // menuText
                writer.Write(this.name.ToCharArray()); // rgchName
            }
            // The formula is 11 bytes for an area and 7 for a single cell, matching the cce
            // written above.
            if (IsRange)
            {
                writer.Write((byte)0x3B); // RefA
                writer.Write(this.externSheetInd); // ixti
                writer.Write((short)this.topLeft.RowIndex); // rwFirst
                writer.Write((short)this.bottomRight.RowIndex); // rwLast
                writer.Write((short)topLeft.ColumnIndex); // colFirst
                writer.Write((short)bottomRight.ColumnIndex); // colLast
            }
            else
            {
                writer.Write((byte)0x3A); // Ref
                writer.Write(this.externSheetInd); // ixti
                writer.Write((short)this.topLeft.RowIndex); // rw
                writer.Write((short)this.topLeft.ColumnIndex); // col
            }
        }

        /// <summary>
        /// 19 covers the 4-byte header and the 15 fixed bytes. For a name "Total" on a single cell:
        /// 19 + 5 + 7 = 31 bytes, so WriteTo writes a length field of 27.
        /// </summary>
        public long StreamLength
        {
            get
            {
                int length = 19;
                if (name == "Print_Area")
                {
                    length += 1;
                }
                else
                {
                    length += this.name.Length;
                }


                if (this.topLeft == this.bottomRight)
                {
                    length += 7; // Ref
                }
                else
                {
                    length += 11; // RefA
                }

                return length;
            }
        }
   }
}
