using System;
using System.Collections;
using System.Collections.Generic;

namespace Docs.Excel {

    /// <summary>
    /// Collection of the vertical page breaks of a worksheet.
    /// </summary>
    public class VerticalPageBreakCollection {
        internal List<VerticalPageBreak> pageBreaks;

        internal VerticalPageBreakCollection () {
            pageBreaks = new List<VerticalPageBreak> ();
        }

        /// <summary>
        /// Each break is copied, so the new collection shares no break objects with the source
        /// list.
        /// </summary>
        internal VerticalPageBreakCollection (List<VerticalPageBreak> pageBreaks) {
            this.pageBreaks = new List<VerticalPageBreak> ();
            for (int i = 0; i < pageBreaks.Count; i++) {
                this.pageBreaks.Add (new VerticalPageBreak (pageBreaks[i]));
            }
        }

        public void Add (int columnIndex) {
            // A column that already has a break is ignored, so Add keeps columns unique.
            if (HasColumn (columnIndex) == false) {
                VerticalPageBreak pBreak = new VerticalPageBreak ();
                pBreak.Column = columnIndex;
                pBreak.FirstRow = 0;
                // Breaks made here span rows 0 to 65535, all rows of a sheet.
                pBreak.LastRow = 65535;

                pageBreaks.Add (pBreak);
            }
        }

        /// <summary>
        /// No duplicate check here, and the given objects are stored as they are.
        /// </summary>
        internal void AddRange (IEnumerable<VerticalPageBreak> breaks) {
            pageBreaks.AddRange (breaks);
        }

        public bool HasColumn (int columnIndex) {
            pageBreaks.Sort ();
            for (int i = 0; i < pageBreaks.Count; i++) {
                if (pageBreaks[i].Column == columnIndex)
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

        public void Remove (int columnIndex) {
            pageBreaks.Sort ();
            // Only the first break on that column is removed.
            for (int i = 0; i < pageBreaks.Count; i++) {
                if (pageBreaks[i].Column == columnIndex) {
                    pageBreaks.RemoveAt (i);
                    break;
                }
            }
        }

        public VerticalPageBreak this[int index] {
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
