using System.Collections.Generic;
using Docs.Services;
namespace Docs.Excel
{
    /// <summary>
    /// Разбитый на составные части текст
    /// </summary>
    class GridText
    {
        /// <summary>
        /// Список разбитого текста
        /// </summary>
        public List<string> TextList;
        /// <summary>
        /// Список шрифтов
        /// </summary>
        public List<ExcelCellFont> FontList;
        /// <summary>
        /// Создает новый экземпляр разбитого текста
        /// </summary>
        public GridText()
        {
            TextList = new List<string>();
            FontList = new List<ExcelCellFont>();
        }
        /// <summary>
        /// Добавляет текст и шрифт в список
        /// </summary>
        /// <param name="text">текст</param>
        /// <param name="font">шрифт</param>
        public void Add(string text, ExcelCellFont font)
        {
            // TextList and FontList are parallel: the fragment at index i is written with the font
            // at i, so both lists must change together.
            TextList.Add(text);
            FontList.Add(font);
        }
        /// <summary>
        /// Записывает текст с присвоенным шрифтом в richString
        /// </summary>
        /// <param name="richString">строка richString</param>
        public void WriteText(RichTextString richString)
        {
            // Fragments are appended in order, each with its own font.
            for (int i = 0; i < TextList.Count; i++)
            {
                richString.Add(TextList[i], FontList[i]);
            }
        }
        /// <summary>
        /// Преобразует в строку
        /// </summary>
        public override string ToString()
        {
            // Fragments are joined without separators, and their fonts are dropped.
            string text = string.Empty;
            for (int i = 0; i < TextList.Count; i++)
            {
                text += TextList[i];
            }
            return text;
        }
        /// <summary>
        /// Количество записанных фрагментов
        /// </summary>
        public int Count
        {
            get { return TextList.Count; }
        }
    }
}
