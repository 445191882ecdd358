using System;

namespace Docs.Excel {

    /// <summary>
    /// Порождается при неожиданной ошибке экспорта/импорта в excel.
    /// </summary>
    class ExcelException : ApplicationException {
        /// <summary>
        /// Создает ExcelException с сообщением об ошибке.
        /// </summary>
        public ExcelException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при запросе несоответствующей ячейки.
    /// </summary>
    class ExcelCellRangeException : ExcelException {
        /// <summary>
        /// Создает ExcelCellRangeException с сообщением об ошибке.
        /// </summary>
        public ExcelCellRangeException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelCellRangeException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelCellRangeException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при неожиданной ошибке формата в наборе данных processing it.
    /// </summary>
    class ExcelDataFormatException : ExcelException {
        /// <summary>
        /// Создает ExcelDataFormatException с сообщением об ошибке.
        /// </summary>
        public ExcelDataFormatException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelDataFormatException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelDataFormatException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порожается при попытке запроса в Docs.Excel trialles for a non-supported feature.
    /// </summary>
    class ExcelTrialException : ExcelException {
        /// <summary>
        /// Создает ExcelTrialException с сообщением об ошибке.
        /// </summary>
        public ExcelTrialException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelTrialException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelTrialException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при неожиданной ошибке при работе с формулами.
    /// </summary>
    class FormulaException : ExcelException {
        /// <summary>
        /// Создает FormulaException с сообщением об ошибке.
        /// </summary>
        public FormulaException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public FormulaException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при неожиданной ошибке получения нужного id функции.
    /// </summary>
    class AddressOfCellException : FormulaException {
        /// <summary>
        /// Создает AddressOfCellException с сообщением об ошибке.
        /// </summary>
        public AddressOfCellException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает AddressOfCellException  с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public AddressOfCellException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при попытке получить неправильный id функции.
    /// </summary>
    class IdOfFunctionException : FormulaException {
        /// <summary>
        /// Создает IdOfFunctionException с сообщением об ошибке.
        /// </summary>
        public IdOfFunctionException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает IdOfFunctionException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public IdOfFunctionException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при определении несовместимого типа операнда.
    /// </summary>
    class NotFoundOperandException : FormulaException {
        /// <summary>
        /// Создает NotFoundOperandException с сообщением об ошибке.
        /// </summary>
        public NotFoundOperandException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает NotFoundOperandException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public NotFoundOperandException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при попытке обработки операнда функции, содержащей неожиданые данные.
    /// </summary>
    class OperandOfFunctionException : FormulaException {
        /// <summary>
        /// Создает OperandOfFunctionException с сообщением об ошибке.
        /// </summary>
        public OperandOfFunctionException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает OperandOfFunctionException с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public OperandOfFunctionException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при попытке получения данных по неправильному индексу index.
    /// </summary>
    class ExcelIndexException : ExcelException {
        /// <summary>
        /// Создает ExcelIndexException с сообщением об ошибке.
        /// </summary>
        public ExcelIndexException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelIndexException  с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelIndexException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при попытке получить доступ к ExcelColumn по неправильному индексу index.
    /// </summary>
    class ExcelColumnIndexException : ExcelIndexException {
        /// <summary>
        /// Создает ExcelColumnIndexException с сообщением об ошибке.
        /// </summary>
        public ExcelColumnIndexException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelColumnIndexException  с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelColumnIndexException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождается при попытке получения доступа к ячейке по неправильному индексу index.
    /// </summary>
    class ExcelCellIndexException : ExcelIndexException {
        /// <summary>
        /// Создает ExcelCellIndexException с сообщением об ошибке.
        /// </summary>
        public ExcelCellIndexException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelCellIndexException  с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelCellIndexException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    /// <summary>
    /// Порождаается при попытки обращения к ExcelRow по неправильному индексу index.
    /// </summary>
    class ExcelRowIndexException : ExcelIndexException {
        /// <summary>
        /// Создает ExcelRowIndexException с сообщением об ошибке.
        /// </summary>
        public ExcelRowIndexException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelRowIndexException  с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelRowIndexException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }

    ///<summary>
    /// Порождается при попытке получения доступа к ExcelWorksheet по неправильному индексу index.
    ///</summary>
    class ExcelWorksheetIndexException : ExcelIndexException {
        /// <summary>
        /// Создает ExcelWorksheetIndexException с сообщением об ошибке.
        /// </summary>
        public ExcelWorksheetIndexException (string Message) :
            base (Message) { }

        /// <summary>
        /// Создает ExcelWorksheetIndexException  с сообщением об ошибке и inner exception, которое является первопричиной,
        /// выбросившим исключение.
        /// </summary>
        public ExcelWorksheetIndexException (string Message, Exception innerException) :
            base (Message, innerException) { }
    }
}
