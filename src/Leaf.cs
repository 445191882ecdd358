/*
 * Describes one element of a layout grid that may hold styled text runs, a picture, a nested table
 * of cell descriptors, or nothing, and works out how much room it needs. Text is measured word by
 * word with Canvas.Graphics and wraps at availableWidth. Adding text or setting AvailableWidth
 * triggers a fresh measurement. LeafType picks the element's kind by priority, and ContainSize and
 * SetHeight act according to that kind.
 */
using System;
using System.Collections.Generic;
using Docs.Services;
using System.Drawing;
namespace Docs.Excel
{
    /// <summary>
    /// Each kind is a separate bit, though LeafType returns one kind at a time.
    /// </summary>
    [Flags]
    enum ELeafType
    {
        Empty       = 0,
        Stylistic   = 1,
        Table       = 2,
        Image       = 4,
        Text        = 8
    }
    /// <summary>
    /// Элемет сетки
    /// </summary>
    class Leaf
    {
        /// <summary>
        /// Стиль элемента
        /// </summary>
        public HtmlStyle Style;
        /// <summary>
        /// Текст элемента
        /// </summary>
        public GridText Text;
        /// <summary>
        /// Изображение внутри элемента
        /// </summary>
        public Image Picture;
        /// <summary>
        /// Доступная ширина
        /// </summary>
        public int availableWidth;
        /// <summary>
        /// Ширина строки
        /// </summary>
        public int StringWidth;
        /// <summary>
        /// Размеры элемента
        /// </summary>
        public Size LeafSize;
        /// <summary>
        /// Позиция элемента
        /// </summary>
        public Point Position;
        /// <summary>
        /// Пустой ли элемент
        /// </summary>
        public bool isEmpty;
        /// <summary>
        /// Таблица внутри элемента
        /// </summary>
        public List<HtmlCellDescriptor[]> TableDescriptors;
        /// <summary>
        /// Адрес Excel
        /// </summary>
        public string Address;
        /// <summary>
        /// Создает новый экземпляр элемента сетки
        /// </summary>
        public Leaf()
        {
        }
        /// <summary>
        /// Создает новый экземпляр элемент сетки
        /// </summary>
        /// <param name="style">стиль элемента</param>
        /// <param name="width">доступная ширина</param>
        public Leaf(HtmlStyle style, int width)
        {
            // This constructor sets up empty text and table lists so that LeafType and RecountSize
            // can be used right away. isEmpty starts true, so a leaf with no text, picture or
            // table reports Empty until isEmpty is cleared.
            Style = style;
            availableWidth = width;
            Text = new GridText();
            LeafSize = Size.Empty;
            Position = new Point();
            isEmpty = true;
            Address = string.Empty;
            TableDescriptors = new List<HtmlCellDescriptor[]>();
        }
        /// <summary>
        /// Добавляет текст в элемент
        /// </summary>
        /// <param name="textNode">тестовый узел</param>
        public void AddText(HtmlText textNode)
        {
            // Text in a font of size 0 or less is dropped. Otherwise the run is stored with its
            // font converted to an Excel cell font, and the size is measured again.
            if (textNode.style.GridFont.Size > 0)
            {
                Text.Add(textNode.Text,
                    StyleConverter.FontConvert( textNode.style.GridFont));
                RecountSize();
            }
        }
        /// <summary>
        /// Добавляет текст в элемент
        /// </summary>
        public void AddText(string text)
        {
            // Plain strings use the leaf's own style font.
            if (Style.GridFont.Size > 0)
            {
                Text.Add(text, StyleConverter.FontConvert(Style.GridFont));
                RecountSize();
            }
        }
        /// <summary>
        /// Высчитывает размер элемента с учетом содержимого
        /// </summary>
        public void RecountSize()
        {
            // Measures from scratch each time: every run is split on spaces, and each word plus a
            // trailing space is measured in the run's font, converted back for drawing.
            LeafSize = new Size();
            StringWidth = 0;
            SizeF bounds;
            Font font;

            int rowCount = 1;
            for (int i = 0; i < Text.Count; i++)
            {
                string[] words = Text.TextList[i].Split(' ');
                font = StyleConverter.FontConvert(Text.FontList[i]);

                for (int j = 0; j < words.Length; j++)
                {
                    bounds = Canvas.Graphics.MeasureString(words[j] + " ", font);
                    // A word that would push the line past availableWidth, or a newline word,
                    // starts a new line, and the box then takes the full available width. With
                    // availableWidth 100 and words of 60 and 50, the second word wraps: the height
                    // doubles and StringWidth restarts at 50.
                    if (StringWidth + (int)bounds.Width > availableWidth ||
                        words[j] == "\n") 
                    {
                        StringWidth = (int)bounds.Width;
                        LeafSize.Height += (int)bounds.Height;
                        LeafSize.Width = availableWidth;
                        rowCount++;
                    }
                    else
                    {
                        // Within the current line the height only grows to the tallest word, and
                        // measured sizes are truncated to whole pixels.
                        if (LeafSize.Height < bounds.Height)
                            LeafSize.Height = (int)bounds.Height;
                        StringWidth += (int)bounds.Width;
                    }
                }
            }

            // Without any wrap, the width is just the text's width; 4 is then added to both width
            // and height as padding.
            if (LeafSize.Width == 0)
                LeafSize.Width = StringWidth;
            LeafSize.Width += 4;
            LeafSize.Height += 4;
        }
        /// <summary>
        /// Устанавливает значение высоты элемента
        /// </summary>
        /// <param name="height">значение высоты</param>
        public void SetHeight(int height)
        {
            // For a table, the height is split evenly over its rows with integer division and
            // pushed into every descriptor, so 90 over 3 rows gives 30 each; LeafSize.Height then
            // also holds that per-row value.
            if (LeafType == ELeafType.Table)
            {
                height /= TableDescriptors.Count;
                for (int i = 0; i < TableDescriptors.Count; i++)
                {
                    for (int j = 0; j < TableDescriptors[i].Length; j++)
                    {
                        TableDescriptors[i][j].bounds.Height = height;
                        TableDescriptors[i][j].SetHeight();
                    }
                }
            }
            LeafSize.Height = height;
        }
        /// <summary>
        /// Устанавливает или возвращает доступную ширину элемента
        /// </summary>
        public int AvailableWidth
        {
            get { return availableWidth; }
            // Setting the width measures the text again, so the wrapping follows the new width.
            set
            {
                availableWidth = value;
                RecountSize();
            }
        }
        /// <summary>
        /// Возвращает тип элемента
        /// </summary>
        public ELeafType LeafType
        {
            // Kinds are checked in priority order: a table wins over a picture, a picture over
            // text, and text over styling alone.
            get
            {
                // определяем тип элемента
                if (TableDescriptors.Count > 0)
                    return ELeafType.Table;
                if (Picture != null)
                    return ELeafType.Image;
                if (Text.Count > 0)
                    return ELeafType.Text;
                if (!isEmpty)
                    return ELeafType.Stylistic;
                return ELeafType.Empty;
            }
        }
        /// <summary>
        /// Возвращает размер элемента
        /// </summary>
        public Size ContainSize
        {
            get
            {
                if (LeafType == ELeafType.Table)
                {

                    // расчитываем размеры таблицы в элементе
                    Size table = new Size();
                    // Each column's width is the largest, over all rows, of the descriptor's set
                    // width, or of its content width where none is set. The array follows the
                    // first row's length, so later rows must not be longer. Two rows with a set
                    // width of 40 and an unset width with content 55 in column 0 give 55.
                    int[] widthes = new int[TableDescriptors[0].Length];

                    for (int i = 0; i < TableDescriptors.Count; i++)
                    {
                        for (int j = 0; j < TableDescriptors[i].Length; j++)
                        {
                            if (TableDescriptors[i][j].bounds.Width == 0)
                            {
                                if (widthes[j] < TableDescriptors[i][j].ContainSize.Width)
                                    widthes[j] = TableDescriptors[i][j].ContainSize.Width;
                            }
                            else
                            {
                                if (widthes[j] < TableDescriptors[i][j].bounds.Width)
                                    widthes[j] = TableDescriptors[i][j].bounds.Width;
                            }
                        }
                        // Each row's height is taken from its first cell only.
                        table.Height += TableDescriptors[i][0].ContainSize.Height;
                    }
                    for (int i = 0; i < widthes.Length; i++)
                    {
                        table.Width += widthes[i];
                    }
                    return table;
                }
                else if (LeafType == ELeafType.Image)
                {
                    // An image element takes its picture's own size.
                    return Picture.Size;
                }
                else return LeafSize;
            }
        }
    }
}
