/*
 * Keeps a worksheet's horizontal page breaks in a list. Add inserts a break for a row only if none
 * exists, covering columns 0 to 255. HasRow and Remove sort the list before a linear scan, so
 * positions seen through the indexer can shift after any of these calls. AddRange appends breaks
 * as given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Docs.Excel {

    /// <summary>
    /// Коллекция горизонтальных разрывов страницы.
    /// </summary>
    public class HorizontalPageBreakCollection {
        internal List<HorizontalPageBreak> pageBreaks;

        //Constructors
        /// <summary>
        /// Конструктор по умолчанию.
        /// Создаёт пустую коллекция разрывов.
        /// </summary>
        internal HorizontalPageBreakCollection () {
            pageBreaks = new List<HorizontalPageBreak> ();
        }

        /// <summary>
        /// Each break is copied with its copy constructor, so later edits do not reach the source
        /// list.
        /// </summary>
        internal HorizontalPageBreakCollection (List<HorizontalPageBreak> pageBreaks) {
            this.pageBreaks = new List<HorizontalPageBreak> ();
            for (int i = 0; i < pageBreaks.Count; i++) {
                this.pageBreaks.Add (new HorizontalPageBreak (pageBreaks[i]));
            }
        }

        /// <summary>
        /// HasRow is checked first, so a row already present is left as is; note that this call
        /// sorts the list.
        /// </summary>
        public void Add (int rowIndex) {
            if (HasRow (rowIndex) == false) {
                HorizontalPageBreak pBreak = new HorizontalPageBreak ();
                pBreak.Row = rowIndex;
                pBreak.FirstColumn = 0;
                pBreak.LastColumn = 255;

                pageBreaks.Add (pBreak);
            }
        }

        /// <summary>
        /// No duplicate check: rows already present can appear twice.
        /// </summary>
        internal void AddRange (IEnumerable<HorizontalPageBreak> breaks) {
            pageBreaks.AddRange (breaks);
        }

        public bool HasRow (int rowIndex) {
            // Sorting uses HorizontalPageBreak's own comparison and reorders the list in place.
            pageBreaks.Sort ();
            for (int i = 0; i < pageBreaks.Count; i++) {
                if (pageBreaks[i].Row == rowIndex)
                    return true;
            }
            return false;
        }

        public void Clear () {
            pageBreaks.Clear ();
        }

        public void Sort () {
            pageBreaks.Sort ();
        }

        public void Remove (int rowIndex) {
            pageBreaks.Sort ();
            for (int i = 0; i < pageBreaks.Count; i++) {
                if (pageBreaks[i].Row == rowIndex) {
                    // Only the first matching break is removed, so a row added twice through
                    // AddRange keeps one entry.
                    pageBreaks.RemoveAt (i);
                    break;
                }
            }
        }

        /// <summary>
        /// An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
        /// </summary>
        public HorizontalPageBreak this[int index] {
            get {
                return pageBreaks[index];
            }
        }

        public int Count {
            get {
                return pageBreaks.Count;
            }
        }
    }
}
