using System;
using System.Collections;

namespace Docs.Excel
{
    /// <summary>
    /// Stored structure of DBCell records.
    /// </summary>
    internal class DBCellCollection
    {
        /// <summary>
        /// Records are kept in insertion order, and the indexer addresses them by that order.
        /// </summary>
        private ArrayList DBCells;

        /// <summary>
        /// Initializes a new instance of the <see cref="DBCellCollection"/> class.
        /// </summary>
        public DBCellCollection()
	    {
            DBCells = new ArrayList();
	    }

        /// <summary>
        /// Adds new DBCell record.
        /// </summary>
        /// <param name="NewDBCell">New DBCell to add.</param>
        public void AddDBCell(DBCell NewDBCell)
        {
            DBCells.Add(NewDBCell);
        }

        /// <summary>
        /// DBCell record by index.
        /// </summary>
        /// <param name="Index">Index of cell to get</param>
        /// <returns>Returns DBCell object with necessary index</returns>
        public DBCell this[Int32 Index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the
                // ArrayList, because there is no bounds check here.
                return ((DBCell)(DBCells[Index]));
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public Int32 Count
        {
            get
            {
                return DBCells.Count;
            }
        }

        /// <summary>
        /// Clears the DBCell array.
        /// </summary>
        public void Clear()
        {
            DBCells.Clear();
        }
    }//end DBCellCollection
}
