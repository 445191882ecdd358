/*
 * One piece of a rich string: its text and the font it is shown in, plus a font index used only by
 * RichTextString's font comparison. Equality and hash codes cover text and font alone.
 */
using System;

namespace Docs.Excel
{
    public class RichTextStruct
    {
        internal string _RichString;
        internal ExcelCellFont _UsingFont;
        /// <summary>
        /// Not set by the constructor and not part of equality; it stays 0 unless assigned.
        /// </summary>
        internal int IndFont;

        /// <summary>
        /// Stores the font reference as given; RichTextString passes copies where the piece should
        /// own its font.
        /// </summary>
        public RichTextStruct(string userString, ExcelCellFont font)
        {
            _RichString = userString;
            _UsingFont = font;
        }

        public string RichString
        {
            get { return _RichString; }
            set { _RichString = value; }
        }

        public ExcelCellFont UsingFont
        {
            get { return _UsingFont; }
            set { _UsingFont = value; }
        }

        #region Operators

        /// <summary>
        /// Text is compared with ordinal string equality, and fonts with ExcelCellFont's ==
        /// operator. A null piece equals only null.
        /// </summary>
        public static bool operator ==(RichTextStruct lhs, RichTextStruct rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if ((object)lhs == null || (object)rhs == null) return false;
            if (lhs._RichString == rhs._RichString && lhs._UsingFont == rhs._UsingFont)
                return true;
            return false;
        }

        public static bool operator !=(RichTextStruct lhs, RichTextStruct rhs)
        {
            if (lhs == rhs)
                return false;

            return true;
        }

        #endregion

        /// <summary>
        /// An argument that is not a RichTextStruct fails the cast and gives false; null casts
        /// without error and then compares unequal under ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            RichTextStruct temp;
            try
            {
                temp = (RichTextStruct)obj;
            }
            catch (Exception)
            {
                return false;
            }
            return (this == temp);
        }

        public override int GetHashCode()
        {
            // Built from what == compares, so equal pieces hash alike.
            return (_RichString == null ? 0 : _RichString.GetHashCode()) ^ (_UsingFont == null ? 0 : _UsingFont.GetHashCode());
        }
    }
}
