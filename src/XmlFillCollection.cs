using System;
using System.Collections.Generic;
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// Ordered table of fills; an XF refers to a fill by its index here.
    /// </summary>
    class XmlFillCollection
    {
        #region Конструкторы

        public XmlFillCollection()
        {
            XmlFillList = new XmlFill[0];
        }

        /// <summary>
        /// Конструктор. Создает и заполняет массив XmlFill
        /// </summary>
        /// <param name="fillsNode">Тег fills</param>
        public XmlFillCollection(XmlNode fillsNode)
        {
            // count must be the first attribute. A fills element with no attributes makes the
            // index throw before this check is reached.
            if (fillsNode.Attributes[0].Name != "count")
                throw new ExcelDataFormatException(@"Not found ""count"" attribute of fills.");
            int Count   = Convert.ToInt32(fillsNode.Attributes[0].Value);
            if (Count < 0)
                throw new ExcelDataFormatException(@"Incorrect value of ""count"" attribute of fills. Value = " + Count + ".");
            List<XmlFill> fillItems = new List<XmlFill>();
            while (!fillsNode.EndData)
            {
                XmlNode fill = fillsNode.Next();
                if (fill.Name != "fill")
                    throw new ExcelDataFormatException(@"Unknown child elements of numFmts. Name of unknown child elements - " + fill.Name);
                fillItems.Add(new XmlFill(fill));
            }
            XmlFillList = fillItems.ToArray();
        }

        /// <summary>
        /// Builds the fill table from the XF table and, as a side effect, sets IndPatternFill on
        /// every XF. Those indices are valid only against the table built by this call.
        /// </summary>
        public XmlFillCollection(XFCollection XfTable)
        {
            XmlFill fill;
            List<XmlFill> NewTable = new List<XmlFill>();
            /// Задание обязательных заливок с номерами 0 и 1
            NewTable.Add(new XmlFill(0, ColorPalette.KnownColor_Window, ColorPalette.KnownColor_ActiveBorder));
            NewTable.Add(new XmlFill(17, ColorPalette.KnownColor_Window, ColorPalette.KnownColor_ActiveBorder));

            // Example: XFs with fills A, A, B, none of them standard, give the table none,
            // gray125, A, B and the indices 2, 2, 3. Standard fills get 0.
            for (int Counter = 0; Counter < XfTable.Count; Counter++)
            {
                fill = new XmlFill(XfTable[Counter]);
                if (!fill.IsStandart)
                {
                    /// Если наша заливка нестандартная, то проверим, не хранится
                    /// ли уже такая в таблице заливок для XF. Если хранится,
                    /// то запишем в соответствующее поле, которое хранит индекс
                    /// PatternFill для текущего XF, индекс такой PatternFill.
                    /// Иначе добавляем к XF новую заливку.
                    if (NewTable.Contains(fill))
                    {
                        /// Записываем в поле XF индекс найденной заливки.
                        for (int countNewTable = 0; countNewTable < NewTable.Count; countNewTable++)
                        {
                            if (NewTable[countNewTable] == fill)
                            {
                                XfTable[Counter].IndPatternFill = countNewTable;
                                break;
                            }
                        }
                    }
                    else
                    {
                        NewTable.Add(fill);
                        XfTable[Counter].IndPatternFill = NewTable.Count - 1;
                    }
                }
                else
                {
                    XfTable[Counter].IndPatternFill = 0;
                }
            }

            /// Записываем коллекцию наших XmlFill в класс XmlFillCollection для дальнейшего использования
            XmlFillList = new XmlFill[NewTable.Count];
            for (int Counter = 0; Counter < NewTable.Count; Counter++)
            {
                XmlFillList[Counter] = NewTable[Counter];
            }
        }

        #endregion

        #region Fields

        internal XmlFill[] XmlFillList;

        #endregion

        #region Property

        public XmlFill this[int Index]
        {
            get
            {
                return XmlFillList[Index];
            }
        }

        public Int32 Count
        {
            get
            {
                return XmlFillList.Length;
            }
        }

        #endregion
    }
}
