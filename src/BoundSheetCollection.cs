using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// The BOUNDSHEET records of a workbook, in sheet order.
    /// </summary>
    internal class BoundSheetCollection
    {
        private List<BoundSheet> boundSheets;

        public BoundSheetCollection()
        {
            boundSheets = new List<BoundSheet>();
        }

        public BoundSheet this[int index]
        {
            get
            {
                return boundSheets[index];
            }
        }

        public void AddBoundSheet(BoundSheet boundSheet)
        {
            boundSheets.Add(boundSheet);
        }

        /// <summary>
        /// Writes every record; each sheet's offset is filled in later through WriteBOfPos.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            for (int i = 0; i < boundSheets.Count; i++)
            {
                boundSheets[i].WriteTo(writer);
            }
        }
    }
}
