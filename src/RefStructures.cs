namespace Docs.Excel
{
    /// <summary>
    /// One XTI entry of the EXTERNSHEET record: a SUPBOOK index and a range of its sheets.
    /// </summary>
    internal struct RefStructures
    {
        /// <summary>
        /// Index of the SUPBOOK record.
        /// </summary>
        public short IndSupBookRec;

        /// <summary>
        /// Index of the first sheet of the range (-1, -2 for a deleted or invalid reference).
        /// </summary>
        public short IndFirstSheet;

        /// <summary>
        /// Index of the last sheet of the range.
        /// </summary>
        public short IndLastSheet;

        public RefStructures(short indSupBookRec, short indFirstSheet, short indLastSheet)
        {
            IndSupBookRec = indSupBookRec;
            IndFirstSheet = indFirstSheet;
            IndLastSheet = indLastSheet;
        }
    }
}
