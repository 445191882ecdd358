using System;
using System.Collections.Generic;
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// Имеет описание элемнта cellStyleXfs списка стилей 
    /// </summary>
    class XmlCellStyleXFCollection
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public XmlCellStyleXFCollection()
        {
            // The list is empty, so any index throws IndexOutOfRangeException.
            CellStyleXFList = new XF[0];
        }

        /// <summary>
        /// Конструктор. Создает и заполняет всю коллекцию XF элементами 
        /// 
        /// Формат ячеек в файле - Excel2007
        /// </summary>
        /// <param name="cellStyleXFs">Сам тег cellStyleXFs</param>
        /// <param name="fonts">Коллекция имеющихся шрифтов</param>
        /// <param name="formats">Коллекция имеющихся форматов</param>
        /// <param name="xmlBorders">Коллекция границ</param>
        /// <param name="xmlFills">Коллекция заливок</param>
        public XmlCellStyleXFCollection(XmlNode cellStyleXFs, ExcelCellFontCollection fonts, FormatCollection formats,
                                        XmlBorderCollection xmlBorders, XmlFillCollection xmlFills)
        {
            // The first attribute is taken as count whatever its name. A non-numeric value makes
            // Convert.ToInt32 throw FormatException, and a negative one is rejected.
            if (cellStyleXFs.Attributes.Length < 1)
                throw new ExcelDataFormatException(@"Not found ""count"" attribute of cellStyleXFs.");
            int Count = Convert.ToInt32(cellStyleXFs.Attributes[0].Value);
            if (Count < 0)
                throw new ExcelDataFormatException(@"Incorrect value of ""count"" attribute of cellStyleXFs. Value = " + Count + ".");
            List<XF> cellStyleXFItems = new List<XF>();
            // Children are kept in document order, so an item's index equals its position in
            // cellStyleXfs, which is how cell formats refer to it by xfId.
            while (!cellStyleXFs.EndData)
            {
                XmlNode cellStyleXF = cellStyleXFs.Next();
                if (cellStyleXF.Name != @"xf")
                    throw new ExcelDataFormatException(@"Unknown child elements of cellStyleXfs. Name of unknown child elements - " + cellStyleXF.Name);
                ///------------------
                /// Создание нового элемента коллекции
                ///------------------
                cellStyleXFItems.Add(XFReader.Read(cellStyleXF, fonts, formats, xmlBorders, xmlFills));
            }
            CellStyleXFList = cellStyleXFItems.ToArray();
        }

        #endregion

        #region Fields

        private XF[] CellStyleXFList;

        #endregion

        #region Property

        /// <summary>
        /// An index outside the list throws IndexOutOfRangeException.
        /// </summary>
        public XF this[int Index]
        {
            get
            {
                return CellStyleXFList[Index];
            }
        }

        #endregion
    }
}
