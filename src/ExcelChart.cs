using Docs.Services;

namespace Docs.Excel {
    /// <summary>
    /// Holds a chart part's bytes as read; the API constructor leaves them null.
    /// </summary>
    class ExcelChart {
        #region Пoля класса
        private ExcelPicture parentPicture;
        byte[] chartXmlDoc;
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор для создания ExcelChart из API.
        /// </summary>
        public ExcelChart (ExcelPicture parentPicture) {
            this.parentPicture = parentPicture;
        }

        /// <summary>
        /// Конструктор для создания ExcelChart для xlsx.
        /// </summary>
        public ExcelChart (ExcelPicture parentPicture, PackagePart chartingPart) {
            this.parentPicture = parentPicture;
            this.chartXmlDoc = chartingPart.PartData;
        }

        /// <summary>
        /// Конструктор для создания ExcelChart для xls.
        /// </summary>
        public ExcelChart (ExcelPicture parentPicture, byte[] chartXmlDoc)
        {
            this.parentPicture = parentPicture;
            this.chartXmlDoc = chartXmlDoc;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// The array is returned and stored by reference, so a change to it shows in every holder.
        /// </summary>
        internal byte[] ChartXmlDoc {
            get {
                return chartXmlDoc;
            }
            set {
                chartXmlDoc = value;
            }
        }
        #endregion
    }
}
