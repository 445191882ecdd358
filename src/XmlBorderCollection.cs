/*
 * Keeps a workbook's border list for the xlsx format. It builds the list in one of two ways: by
 * reading a borders XML node, or by collapsing the borders of every XF record into distinct
 * entries. When reading, it checks the count attribute and fails on unknown or surplus child
 * elements. The XF-based build also writes each XF's IndBorder, pointing it at its entry in the
 * finished list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// <c>borders</c> - Borders
    /// </summary>
    internal class XmlBorderCollection
    {
        /// <summary>
        /// Backing array exposed through the indexer and Count; it is empty after the parameterless
        /// constructor.
        /// </summary>
        XmlBorder[] BorderList;

        #region Constructors
        public XmlBorderCollection()
        {
            this.BorderList = new XmlBorder[0];
        }
        public XmlBorderCollection(XmlNode bordersNode)
        {
            // Only the first attribute is inspected, so count must come first even if it appears
            // later.
            if (bordersNode.Attributes[0].Name != "count")
                throw new ExcelDataFormatException("Not found \"count\" attribute of borders.");
            Int32 BorderCount = Convert.ToInt32(bordersNode.Attributes[0].Value);
            if (BorderCount < 0)
                throw new ExcelDataFormatException("Incorrect \"count\" attribute of borders.");
            List<XmlBorder> ReadBorderList = new List<XmlBorder>();
            while (!bordersNode.EndData)
            {
                XmlNode nodeBorder = bordersNode.Next();
                if (nodeBorder.Name != "border")
                    throw new ExcelDataFormatException("Unknown child elements of borders. Name of unknown child elements - " + nodeBorder.Name);
                // Checked before adding: with count 2, a third border element throws, while fewer
                // than count elements are accepted.
                if (ReadBorderList.Count >= BorderCount)
                    throw new ExcelDataFormatException("Number of border elements exceeds \"count\" attribute of borders.");
                ReadBorderList.Add(new XmlBorder(nodeBorder));
            }
            BorderList = ReadBorderList.ToArray();
        }

        /// <summary>
        /// Построение таблицы границ для формирования внутреннего файла xlsx.
        /// </summary>
        /// <param name="XfTable">Таблица форматирования рабочей тетради</param>
        public XmlBorderCollection(XFCollection XfTable)
        {
            XmlBorder border;
            List<XmlBorder> TempBorderList = new List<XmlBorder>();
            // Index 0 is a default border that every standard XF points to.
            TempBorderList.Add(new XmlBorder());

            for (short i = 0; i < XfTable.Count; i++)
            {
                border = new XmlBorder(XfTable[i]);
                if (!border.IsStandart)
                {
                    // A border equal to an earlier one reuses that earlier index, so XFs with
                    // identical borders share a single entry.
                    if (TempBorderList.Contains(border))
                    {
                        for (int j = 0; j < TempBorderList.Count; j++)
                            if (TempBorderList[j] == border)
                            {
                                XfTable[i].IndBorder = j;
                                break;
                            }
                    }
                    else
                    {
                        // A new border takes the next index; the first non-standard border gets 1
                        // because the default holds 0.
                        TempBorderList.Add(border);
                        XfTable[i].IndBorder = TempBorderList.Count - 1;
                    }
                }
                else
                    XfTable[i].IndBorder = 0;

            }

            this.BorderList = new XmlBorder[TempBorderList.Count];
            for (int i = 0; i < TempBorderList.Count; i++)
                this.BorderList[i] = TempBorderList[i];
        }
        #endregion
        public XmlBorder this[int Index]
        {
            get { return this.BorderList[Index]; }
        }
        public int Count
        {
            get { return this.BorderList.Length; }
        }
    }
}
