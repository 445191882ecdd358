/*
 * Holds a workbook's settings: active sheet, CSV delimiter and encoding, XLSX compression flag,
 * and password. The password is not kept here but read and written on the parent workbook.
 * Defaults are sheet 0, ';', compression on and Encoding.Default.
 */
using System;
using System.Text;
namespace Docs.Excel {
    /// <summary>
    /// Опции для ExcelWorkbook.
    /// </summary>
    public class WorkbookOptions {
        private ExcelWorkbook _ParentWorkbook;
        private int _ActiveWorksheet;
        private char _CsvDelimiter;
        private bool _CompressionXLSX;
        private Encoding encoding;

        /// <summary>
        /// Конструктор по умолчанию.
        /// Создает экземпляр класса для указанной книги.
        /// </summary>
        internal WorkbookOptions (ExcelWorkbook ParentWorkbook) {
            _ParentWorkbook = ParentWorkbook;
            _ActiveWorksheet = 0;
            _CsvDelimiter = ';';
            _CompressionXLSX = true;
            // Encoding.Default is the platform's default encoding, so CSV output can differ
            // between machines unless it is set.
            encoding = Encoding.Default;
        }

        /// <summary>
        /// Maps the flag to a package option: true gives SuperFast, false gives NotCompressed.
        /// </summary>
        internal CompressionOption GetCompressionXLSX () {
            if (_CompressionXLSX)
                return CompressionOption.SuperFast;
            return CompressionOption.NotCompressed;
        }

        /// <summary>
        /// Возвращает или задает разделитель для записи/чтения csv-файла.
        /// </summary>
        public char CsvDelimiter {
            get {
                return _CsvDelimiter;
            }
            set {
                _CsvDelimiter = value;
            }
        }
        public bool IsCompressed {
            get {
                return _CompressionXLSX;
            }
            set {
                _CompressionXLSX = value;
            }
        }

        public Encoding CsvCharacterEncoding {
            get {
                return encoding;
            }
            set {
                encoding = value;
            }
        }
        public int ActiveWorksheet {
            set {
                // Out-of-range values are ignored without error: with 3 sheets, setting 3 or -1
                // keeps the previous value.
                if (value >= 0 && value < _ParentWorkbook._Worksheets.Count)
                    _ActiveWorksheet = value;
            }
            get {
                return _ActiveWorksheet;
            }
        }
        public string Password {
            set {
                // Null is stored as an empty string, so a null set reads back as String.Empty.
                _ParentWorkbook.password = (value == null) ? String.Empty : value;
            }
            get {
                return _ParentWorkbook.password;
            }
        }
    }
}
