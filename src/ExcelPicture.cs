using System.Drawing;
using Docs.Services;

namespace Docs.Excel {
    public class ExcelPicture {
        #region Константы класса
        /// <summary>
        /// Values of _pictureType; a new picture starts as TYPE_OTHER.
        /// </summary>
        internal const int TYPE_IMAGE = 0;
        internal const int TYPE_CHART = 1;
        internal const int TYPE_OTHER = 3;
        #endregion

        #region Поля класса
        private ExcelPictureAnchor _Anchor;
        private string _Descriptor;
        internal int _Id;
        internal int _ImageIndex;
        private string _Name;
        private ExcelPictureCollection _ParentCollection;
        internal int _pictureType;

        internal ExcelChart _Chart;
        #endregion

        #region Конструкторы
        internal ExcelPicture (ExcelPictureCollection ParentCollection) {
            _ParentCollection = ParentCollection;

            _Anchor = new ExcelPictureAnchor ();
            _pictureType = TYPE_OTHER;
        }

        /// <summary>
        /// The anchor is copied, but the chart byte array is shared with prototip. A TYPE_CHART
        /// prototip without a chart throws NullReferenceException here.
        /// </summary>
        internal ExcelPicture (ExcelPictureCollection parentCollection, ExcelPicture prototip) {
            _ParentCollection = parentCollection;
            _Anchor = new ExcelPictureAnchor (prototip._Anchor);
            _Descriptor = prototip._Descriptor;
            _Id = prototip._Id;
            _ImageIndex = prototip._ImageIndex;
            _Name = prototip._Name;
            _pictureType = prototip._pictureType;
            if ( _pictureType == ExcelPicture.TYPE_CHART ) {
                _Chart = new ExcelChart (this, prototip._Chart.ChartXmlDoc);
            }
        }
        #endregion

        //Methods
        /// <summary>
        /// Устанавливает позицию, которую графика занимает на рабочем листе,
        /// задаёт только ячейку начала позиции, при этом автоматически
        /// определяет разер графического объекта относительно размера его изображения.
        /// </summary>
        /// <param name="FromRow">Номер строки ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="FromColumn">Номер колонки ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        public void SetPosition (int FromRow, int FromColumn) {
            // Offsets are reset to 0, so the picture starts at the cell's top-left corner.
            _Anchor.From.Row = FromRow;
            _Anchor.From.RowOffset = 0;
            _Anchor.From.Column = FromColumn;
            _Anchor.From.ColumnOffset = 0;

            int imageHeight, imageWidth, heightSum, widthSum;
            // Reads Image, so an image must already be set.
            imageHeight = Image.Size.Height;
            imageWidth = Image.Size.Width;
            heightSum = 0;
            widthSum = 0;

            // Adds row heights from FromRow until they reach the image height; there is no other
            // exit. Example: rows of 20, an image 50 high and FromRow 3 reach a sum of 60 at row
            // 5, so To.Row = 5 and RowOffset = 20 - (60 - 50) = 10.
            for ( int i = FromRow ; ; i++ ) {
                heightSum += _ParentCollection.ParentWorksheet._Rows[i].Height;
                if ( heightSum >= imageHeight ) {
                    _Anchor.To.Row = i;
                    _Anchor.To.RowOffset = _ParentCollection.ParentWorksheet._Rows[i].Height - (heightSum - imageHeight);
                    break;
                }
            }

            // Same walk over column widths against the image width.
            for ( int i = FromColumn ; ; i++ ) {
                widthSum += _ParentCollection.ParentWorksheet.ColumnWidths.GetColumnWidth (i);
                if ( widthSum >= imageWidth ) {
                    _Anchor.To.Column = i;
                    _Anchor.To.ColumnOffset = _ParentCollection.ParentWorksheet.ColumnWidths.GetColumnWidth (i) - (widthSum - imageWidth);
                    break;
                }
            }
        }

        /// <summary>
        /// Устанавливает позицию, которую графика занимает на рабочем листе, задаёт
        /// концы позиции, привязывая для них левый верхний угол ячейки.
        /// </summary>
        /// <param name="FromRow">Номер строки ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="FromColumn">Номер колонки ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="ToRow">Номер строки ячейки, заканчивающей размещение объекта в рабочем листе.</param>
        /// <param name="ToColumn">Номер колонки ячейки, заканчивающей размещение объекта в рабочем листе.</param>
        public void SetPosition (int FromRow, int FromColumn, int ToRow, int ToColumn) {
            // Offsets keep their earlier values.
            _Anchor.From.Row = FromRow;
            _Anchor.From.Column = FromColumn;
            _Anchor.To.Row = ToRow;
            _Anchor.To.Column = ToColumn;
        }

        /// <summary>
        /// Устанавливает позицию, которую графика занимает на рабочем листе, задаёт
        /// концы позиции с указанием индентов ячейки в позиции.
        /// </summary>
        /// <param name="FromRow">Номер строки ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="FromRowOff">Индент в пикселах по строкам ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="FromColumn">Номер колонки ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="FromColumnOff">Индент в пикселах по колонкам ячейки, с которой начинается размещение объекта в рабочем листе.</param>
        /// <param name="ToRow">Номер строки ячейки, заканчивающей размещение объекта в рабочем листе.</param>
        /// <param name="ToRowOff">Индент в пикселах по строкам ячейки, заканчивающей размещение объекта в рабочем листе.</param>
        /// <param name="ToColumn">Номер колонки ячейки, заканчивающей размещение объекта в рабочем листе.</param>
        /// <param name="ToColumnOff">Индент в пикселах по колонкам ячейки, заканчивающей размещение объекта в рабочем листе.</param>
        public void SetPosition (int FromRow, int FromRowOff, int FromColumn, int FromColumnOff, int ToRow, int ToRowOff, int ToColumn, int ToColumnOff) {
            _Anchor.From.Row = FromRow;
            // Offsets are given in pixels, and the anchor stores them times 9525.
            _Anchor.From.RowOffset = FromRowOff;
            _Anchor.From.Column = FromColumn;
            _Anchor.From.ColumnOffset = FromColumnOff;
            _Anchor.To.Row = ToRow;
            _Anchor.To.RowOffset = ToRowOff;
            _Anchor.To.Column = ToColumn;
            _Anchor.To.ColumnOffset = ToColumnOff;
        }

        //Properties
        /// <summary>
        /// Возвращает координаты графического объекта на рабочем листе.
        /// </summary>
        public ExcelPictureAnchor Anchor {
            get {
                return _Anchor;
            }
            // Any value is accepted, including null.
            set {
                _Anchor = value;
            }
        }

        /// <summary>
        /// Возвращает или задает альтернативный текст графического объекта.
        /// </summary>
        public string Descriptor {
            get {
                return _Descriptor;
            }
            set {
                _Descriptor = value;
            }
        }

        /// <summary>
        /// Возвращает идентификатор графического объекта.
        /// </summary>
        public int Id {
            get {
                return _Id;
            }
            internal set {
                _Id = value;
            }
        }

        /// <summary>
        /// Возвращает или задает изображение.
        /// </summary>
        public Image Image {
            get {
                // The image is looked up by index in the collection on every read.
                return _ParentCollection.GetImage (_ImageIndex);
            }
            set {
                string s;
                // Draws straight onto the passed image, so the caller's object is changed.
                // Graphics.FromImage throws for images with an indexed pixel format.
                Graphics G = Graphics.FromImage (value);
                float strWidth, strHeith;
                // Images at least 125 wide get the longer text.
                if ( value.Size.Width >= 125 )
                    s = "TRIAL VERSION";
                else
                    s = "TRIAL";
                // Integer division: width 200 gives x = 50 - 25 = 25, and height 80 gives y = 40 -
                // 10 = 30.
                strWidth = value.Size.Width / 4 - value.Size.Width / 8;
                strHeith = value.Size.Height / 2 - value.Size.Height / 8;
                G.DrawString (s, new Font ("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush (Color.Green), strWidth, strHeith);
                // The image goes into the workbook list, and only its index is kept here.
                _ImageIndex = _ParentCollection.ParentWorksheet.ParentWbook.imageList.AddImage (value);
                // Id, Name and Descriptor are set only while still unset. With 3 pictures in the
                // collection, Id becomes 5 and Name "Picture 4".
                if ( _Id == 0 )
                    _Id = _ParentCollection.Count + 2;
                if ( _Name == null )
                    _Name = "Picture " + (_Id - 1).ToString ();
                if ( _Descriptor == null )
                    _Descriptor = "image" + _ParentCollection.CountOriginalImage.ToString ();
            }
        }

        /// <summary>
        /// Возвращает или задает имя графического объекта.
        /// </summary>
        public string Name {
            get {
                return _Name;
            }
            set {
                _Name = value;
            }
        }

        /// <summary>
        /// Возвращает или задает тип рисунка.
        /// </summary>
        /// <returns>Тип рисунка.</returns>
        public int PictureType {
            get {
                return _pictureType;
            }
            set {
                _pictureType = value;
            }
        }

        /// <summary>
        /// Диаграмма, относяшаяся к картинке.
        /// </summary>
        internal ExcelChart Chart {
            get {
                return _Chart;
            }
            set {
                _Chart = value;
            }
        }
    }
}
