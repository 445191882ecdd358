/*
 * A cell's text kept as an ordered list of pieces, each a string with its own font. The
 * constructors build the list from shared-string runs, from character and font index tables, from
 * a single plain string, or from another list; the copy, shared-string and plain constructors give
 * each piece a new ExcelCellFont. Add, Insert, RemoveAt and Clear write the concatenated text back
 * into the parent cell's value and set its cell type, so the cell stays in step with the list.
 * Split does not, since it leaves the text unchanged. Equality and comparison work piece by piece
 * rather than on the concatenated text.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents a string which can contain a various fonts
    /// </summary>
    public class RichTextString : IComparable<RichTextString>
    {
        /// <summary>
        /// The pieces in display order; ToString concatenates their text.
        /// </summary>
        internal List<RichTextStruct> RichString;
        internal BasicExcelCell ParentCell;

        /// <summary>
        /// Starts empty, so the first Add will pull in any value the cell already holds.
        /// </summary>
        internal RichTextString(BasicExcelCell ParentCell)
        {
            RichString = new List<RichTextStruct>();
            this.ParentCell = ParentCell;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        internal RichTextString(List<RichTextStruct> RichString, BasicExcelCell ParentCell)
        {
            this.ParentCell = ParentCell;
            // Each piece gets a new struct and a font copy, so edits to the copy do not reach the
            // source list's pieces. IndFont is not carried over and stays 0.
            this.RichString = new List<RichTextStruct>();
            for (int i = 0; i < RichString.Count; i++)
            {
                this.RichString.Add(new RichTextStruct(RichString[i]._RichString, new ExcelCellFont(RichString[i]._UsingFont)));
            }
        }

        /// <summary>
        /// Convert SST rich string.
        /// </summary>
        internal RichTextString(SSTString[] richString, BasicExcelCell parentCell, ExcelCellFontCollection fonts)
        {
            ParentCell = parentCell;
            RichString = new List<RichTextStruct>();
            for (int i = 0; i < richString.Length; i++)
            {
                // Each shared-string run becomes one piece: its characters are turned into a
                // string and its font is copied from the workbook collection by FontInd.
                RichString.Add(new RichTextStruct(new string(richString[i].StringChars), new ExcelCellFont(fonts[richString[i].FontInd])));
            }
        }

        internal RichTextString(string UserString, BasicExcelCell ParentCell)
        {
            RichString = new List<RichTextStruct>();
            // A plain string becomes a single piece with a default font.
            RichString.Add(new RichTextStruct(UserString, new ExcelCellFont()));
            this.ParentCell = ParentCell;
        }

        /// <summary>
        /// Slices the text at the given character indexes, each slice running up to the next index
        /// or the end, and takes its font from FontCollection. If the first index is not 0, an
        /// entry (0, font 0) is inserted into the caller's RichFormat itself so the leading
        /// characters get font 0. Example: "Hello World" with indexes [6] and fonts [2] becomes [0,
        /// 6] and [0, 2], giving "Hello " with font 0 and "World" with font 2.
        /// </summary>
        internal RichTextString(string UserString, RichTextFormat RichFormat, ExcelCellFontCollection FontCollection, BasicExcelCell ParentCell)
        {
            this.ParentCell = ParentCell;
            RichString = new List<RichTextStruct>();
            //если колличество символов для формата > 0 (т.е. это Rich String)
            int CharIndex = 0;
            int NextCharIndex = UserString.Length;
            string Text = UserString;
            ExcelCellFont Font = new ExcelCellFont();
            if (RichFormat.Count > 0)
            {
                //проверка на то, чтобы первый символ имел формат и если не имеет, то добавляем к формату дефолтные значения
                if (RichFormat.CharIndexes[0] != 0)
                {
                    RichFormat.CharIndexes.Insert(0, 0);
                    RichFormat.FontIndexes.Insert(0, 0);
                    RichFormat.Count += 1;
                }
                //в цикле добавляем
                for (int i = 0; i < RichFormat.CharIndexes.Count; i++)
                {
                    CharIndex = RichFormat.CharIndexes[i];
                    // The last slice is recognised by comparing with RichFormat.Count, so Count
                    // must equal the length of CharIndexes.
                    if (i + 1 == RichFormat.Count)
                    {
                        NextCharIndex = UserString.Length;
                    }
                    else
                    {
                        NextCharIndex = RichFormat.CharIndexes[i + 1];
                    }
                    Text = UserString.Substring(CharIndex, NextCharIndex - CharIndex);
                    Font = FontCollection[RichFormat.FontIndexes[i]];
                    RichString.Add(new RichTextStruct(Text, Font));
                }
            }
            else
            {
                RichString.Add(new RichTextStruct(Text, Font));
            }
        }

        public RichTextStruct this[int index]
        {
            get { return RichString[index]; }
            set { RichString[index] = value; }
        }
        /// <summary>
        /// Add a new part of rich strogn - new string with certain font.
        /// </summary>
        public bool Add(string UserString, ExcelCellFont UsingFont)
        {
            // An empty string is refused and nothing changes. Otherwise the font is copied, so
            // later changes to the caller's font do not affect the piece.
            if (UserString == string.Empty)
            {
                return false;
            }
            Add(new RichTextStruct(UserString, new ExcelCellFont(UsingFont)));
            return true;
        }

        /// <summary>
        /// Add a new part of rich strogn - new string with certain font.
        /// </summary>
        internal void Add(RichTextStruct RichText)
        {
            // When the cell holds a value but the list is still empty, that value is first kept as
            // a leading piece in a copy of the cell style's font, so adding to a plain cell
            // appends rather than replaces. Either way, the cell's value becomes the full
            // concatenated text and its type becomes LabelSST.
            if (ParentCell._Value != null && RichString.Count == 0)
            {
                RichString.Add(new RichTextStruct(ParentCell._Value.ToString(), new ExcelCellFont(ParentCell.Style.font)));
                RichString.Add(RichText);
                ParentCell._Value = ToString();       
                ParentCell.CellType = TypeOfCells.LabelSST;
            }
            else
            {
                RichString.Add(RichText);
                ParentCell._Value = ToString();
                ParentCell.CellType = TypeOfCells.LabelSST;
            }
        }


        /// <summary>
        /// Inserts a various font string in the rich text under position "Position"
        /// </summary>
        public bool Insert(int Position, string UserString, ExcelCellFont UsingFont)
        {
            // Position may equal Count, which appends. Unlike Add, an existing cell value is not
            // first captured as a piece.
            if (Position > RichString.Count || Position < 0)
            {
                return false;
            } 
            RichString.Insert(Position, new RichTextStruct(UserString, new ExcelCellFont(UsingFont)));            
            ParentCell._Value = ToString();
            ParentCell.CellType = TypeOfCells.LabelSST;
            return true;
        }

        /// <summary>
        /// Splits RichText
        /// </summary>
        public bool Split(int Index, int Position)
        {
            // Splits one piece in two at a character position, both halves keeping copies of its
            // font. Position must be below the piece length, so Position 0 gives an empty first
            // half. The parent cell is not touched because the concatenated text is unchanged.
            if (Index >= RichString.Count)
            {
                return false;
            }

            RichTextStruct RichStr = RichString[Index];
            if (Position >= RichStr._RichString.Length)
            {
                return false;
            }
            RichString[Index] = new RichTextStruct(RichStr._RichString.Substring(0, Position), new ExcelCellFont(RichStr._UsingFont));
            RichString.Insert(Index + 1, new RichTextStruct(RichStr._RichString.Substring(Position), new ExcelCellFont(RichStr._UsingFont)));
            return true;
        }

        /// <summary>
        /// Remove RichString with "Index" number
        /// </summary>
        public bool RemoveAt(int Index)
        {
            // Removing the last remaining piece leaves the cell value as "" and marks the cell
            // Blank.
            if (RichString.Count > Index)
            {
                RichString.RemoveAt(Index);
                ParentCell._Value = ToString();
                if (RichString.Count == 0)
                {
                    ParentCell.CellType = TypeOfCells.Blank;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Clear()
        {
            // As when RemoveAt takes the last piece, the cell is left empty and Blank.
            RichString.Clear();
            ParentCell._Value = ToString();
            ParentCell.CellType = TypeOfCells.Blank;
        }



        #region IComparable<RichTextString> Members

        /// <summary>
        /// Reachable only through IComparable&lt;RichTextString&gt;. Text decides first; only when
        /// every piece's text and the piece count match do the IndFont values decide.
        /// </summary>
        int IComparable<RichTextString>.CompareTo(RichTextString other)
        {
            int result = CompareRichString(other);
            if (result != 0) return result;
            return CompareFontIndexes(other);
        }

        /// <summary>
        /// Compares texts piece by piece with string.Compare, then puts the shorter list first.
        /// Piece boundaries matter: ["a", "bc"] against ["ab", "c"] compares "a" with "ab" and
        /// sorts first, although both read "abc".
        /// </summary>
        private int CompareRichString(RichTextString other)
        {
            int Count;
            if (this.Count <= other.Count)
            {
                Count = this.Count;
            }
            else
            {
                Count = other.Count;
            }
            int comparison;
            for (int i = 0; i < Count; i++)
            {
                comparison = string.Compare(this.RichString[i]._RichString, other.RichString[i]._RichString);
                if (comparison != 0) return comparison;
            }
            if (this.Count < other.Count)
            {
                return -1;
            }
            if (this.Count > other.Count)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same shape as CompareRichString but on IndFont, which the RichTextStruct constructor
        /// does not set.
        /// </summary>
        private int CompareFontIndexes(RichTextString other)
        {
            int Count;
            if (this.Count <= other.Count)
            {
                Count = this.Count;
            }
            else
            {
                Count = other.Count;
            }

            for (int i = 0; i < Count; i++)
            {
                if (this.RichString[i].IndFont > other.RichString[i].IndFont)
                {
                    return 1;
                }
                if (this.RichString[i].IndFont < other.RichString[i].IndFont)
                {
                    return -1;
                }
            }
            if (this.Count < other.Count)
            {
                return -1;
            }
            if (this.Count > other.Count)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Joins the pieces by repeated concatenation; an empty list gives "".
        /// </summary>
        public override string ToString()
        {
            string buffer = "";
            foreach (RichTextStruct RichStr in RichString)
            {
                buffer += RichStr._RichString;
            }
            return buffer;
        }

        /// <summary>
        /// True when any two neighbouring pieces have fonts that differ under ExcelCellFont's !=
        /// operator; zero or one piece gives false.
        /// </summary>
        internal bool IsRichString
        {
            get
            {
                for (int i = 0; i < RichString.Count - 1; i++)
                {
                    if (RichString[i]._UsingFont != RichString[i + 1]._UsingFont)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public int Count
        {
            get
            {
                return RichString.Count;
            }
        }

        #region Operators

        /// <summary>
        /// Equal only when the lists have the same length and every pair of pieces is equal, in
        /// order. A null string equals only null.
        /// </summary>
        public static bool operator ==(RichTextString lhs, RichTextString rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if ((object)lhs == null || (object)rhs == null) return false;
            if (lhs.RichString.Count == rhs.RichString.Count)
            {
                for (int i = 0; i < lhs.RichString.Count; i++)
                {
                    if (lhs.RichString[i] != rhs.RichString[i])
                    {
                        return false;
                    }
                }
            }
            else//если колличество элементов не совпадает то значит строки не равны
            {
                return false;
            }
            return true;
        }

        public static bool operator !=(RichTextString lhs, RichTextString rhs)
        {
            if (lhs == rhs)
                return false;

            return true;
        }

        #endregion

        /// <summary>
        /// Any argument that is not a RichTextString, including null, is unequal; otherwise the
        /// result defers to ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            RichTextString tempRichString;
            if (obj is RichTextString)
            {
                tempRichString = (RichTextString)obj;
            }
            else
            {
                return false;
            }
            return (this == tempRichString);
        }

        public override int GetHashCode()
        {
            // Built from the pieces in order, as == compares them, so equal strings hash alike.
            int hash = RichString.Count;
            foreach (RichTextStruct RichStr in RichString)
                hash = hash * 31 + (RichStr == null ? 0 : RichStr.GetHashCode());
            return hash;
        }
    }
}
