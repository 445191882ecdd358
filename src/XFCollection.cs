 /*
  * Keeps cell-format records in the order they were added, so a record's position is its index,
  * and finds a record by value with the XF == operator.
  */
 using System.Collections;

namespace Docs.Excel
{
    internal class XFCollection
    {
        ArrayList XfTable;

        public XFCollection()
        {
            XfTable = new ArrayList();
        }

        public void AddXF(XF NewXF)
        {
            XfTable.Add(NewXF);
        }

        public void AddRange(ICollection c)
        {
            this.XfTable.AddRange(c);
        }

        public XF this[int Index]
        {
            get
            {
                return (XF)XfTable[Index];
            }
            set
            {
                XfTable[Index] = value;
            }
        }

        public int Count
        {
            get
            {
                return XfTable.Count;
            }
        }

        /// <summary>
        /// A linear scan in which the first equal record wins and -1 means none is equal; with
        /// equal formats at positions 2 and 5, the result is 2.
        /// </summary>
        public int GetIndex(XF Xf)
        {
            int res = -1;
            for (int i = 0; i < XfTable.Count; i++)
                if ((XF)XfTable[i] == Xf)
                {
                    res = i;
                    break;
                }
            return res;
        }
    }
}
