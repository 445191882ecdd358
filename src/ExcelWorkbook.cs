using System;
using System.IO;
using System.Text;
using System.Data;
using System.Net;

namespace Docs.Excel
{
    /// <summary>
    /// Представляет «рабочую тетрадь» Excel, сохраненную в формате Excel 97-2003 (.xls).
    /// </summary>
    public class ExcelWorkbook
    {
        #region Event

        /// <summary>
        /// Backing delegate for the Progress event. The add and remove accessors below change it
        /// under a lock, so two threads subscribing at once do not lose each other's handler.
        /// OnProgress reads it to raise the event.
        /// </summary>
        ProgressEventHandler ProgressTracker;

        /// <summary>
        /// Возникает, когда необходимо оповестить о ходе прогресса операции.
        /// </summary>
        public event ProgressEventHandler Progress
        {
            // MethodImplOptions.Synchronized locks on this workbook instance. Outside code that
            // locks the same workbook object therefore also waits for these accessors.
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add 
            { 
                ProgressTracker += value; 
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            { 
                ProgressTracker -= value; 
            }
        }

        #endregion

        #region Global description workbook variables

        /// <summary>
        /// Параметры рабочей тетради.
        /// <see cref="ExcelWorkbook.Options"/>
        /// </summary>
        internal WorkbookOptions _Options;
        /// <summary>
        /// Таблица шрифтов рабочей тетради.
        /// <see cref="ExcelWorkbook.Fonts"/>
        /// </summary>
        internal ExcelCellFontCollection Fonts;
        /// <summary>
        /// Таблица формата рабочей тетради.
        /// <see cref="ExcelWorkbook.Formats"/>
        /// </summary>
        internal FormatCollection Formats;
        /// <summary>
        /// Таблица форматирования рабочей тетради.
        /// <see cref="ExcelWorkbook.XfTable"/>
        /// </summary>
        internal XFCollection XfTable;
        /// <summary>
        /// Отображение и поведение окна Excel.
        /// </summary>
        internal Window1 Win1;
        /// <summary>
        /// База данных дат рабочей тетради.
        /// </summary>
        internal DateMode DMode;
        /// <summary>
        /// Заранее определенные элементы рабочей задачи.
        /// <see cref="ExcelWorkbook.Styles"/>
        /// </summary>
        internal DefinedStyleCollection Styles;
        /// <summary>
        /// Информация о каждом листе рабочей тетради.
        /// </summary>
        internal BoundSheetCollection BoundSheets;
        /// <summary>
        /// Таблица строк рабочей тетради.
        /// </summary>
        internal SST Sst;

        /// <summary>
        /// Коллекция рабочих листов рабочей тетради.
        /// <see cref="ExcelWorkbook.Worksheets"/>
        /// </summary>
        internal ExcelWorksheetCollection _Worksheets;
        /// <summary>
        /// Коллекция внешних референсов для функций рабочей тетради.
        /// </summary>
        internal _3DRefCollection _3DRefs;
        /// <summary>
        /// Коллекция заранее определенных имен объектов рабочей тетради (ячеек, блоков ячеек и формул) 
        /// </summary>
        internal DefineCellNameCollection defineCellNameList;
        /// <summary>
        /// Список изображений рабочей тетради.
        /// <see cref="ExcelWorkbook.imageList"/>
        /// </summary>
        internal ImageCollection imageList;

        /// <summary>
        /// Пароль рабочей тетради (таблицы).
        /// <see cref="ExcelWorkbook.password"/>
        /// </summary>
        internal string password;

        /// <summary>
        /// Общий вес файла рабочей тетради. 
        /// </summary>
        internal float progressing;

        /// <summary>
        /// Настройки конвертации, которые влияют на правила преобразования таблицы в HTML, CSV документы.
        /// </summary>
        internal ConvertingOptions convertingOption;

        #endregion

        #region Constructor

        /// <summary>
        /// Создает экземпляр класса «рабочей тетради» Excel.
        /// </summary>
        public ExcelWorkbook()
        {
            // The options and the image list receive this workbook as owner before InitTables
            // runs. While their constructors run, Fonts, XfTable, Formats and the worksheets are
            // still null.
            _Options = new WorkbookOptions(this);

            imageList = new ImageCollection(this);

            // InitTables must run before CreateBasicRecords. The latter fills Fonts, XfTable and
            // Styles and hands Fonts and Formats to XFReader, so those collections and the
            // standard format table must already exist.
            InitTables();
            CreateBasicRecords();

            convertingOption = new ConvertingOptions();

            // Progress accumulator. It starts at zero for a new workbook, and OnProgress adds each
            // reported percent to it.
            progressing = 0;

            // An empty password stands for an unprotected workbook, the same meaning the read
            // overloads give to string.Empty.
            password = string.Empty;
        }

        /// <summary>
        /// Creates every per-workbook table anew, dropping whatever the fields held before. It also
        /// sets up the process-wide function list and color palette if that has not happened yet.
        /// </summary>
        internal void InitTables()
        {
            Fonts = new ExcelCellFontCollection();	//Создание таблицы шрифтов
            XfTable = new XFCollection();			//Создание таблицы форматиррования
            Formats = new FormatCollection();		//Создание таблицы форматов
            // The standard formats go in right after the table is created, so they are already
            // present when CreateBasicRecords passes this table to XFReader.
            Formats.InitStandartFormatTable();		//Инициализация таблицы стандартных форматов

            Styles = new DefinedStyleCollection();		//Создание таблицы предопределенных элементов

            BoundSheets = new BoundSheetCollection();		//Таблица связанных с рабочими листами записей "Bound Sheet"

            _Worksheets = new ExcelWorksheetCollection(this);		//Создание таблицы рабочих листов
            _3DRefs = new _3DRefCollection();		//Создание таблицы внешних референсов функций
            defineCellNameList = new DefineCellNameCollection(this);	//Создание таблицы предопределенных имен
            
            
            // Functions and ColorPalette are static and shared by every workbook in the process.
            // The IsInitialized checks mean only the first workbook that reaches them does the
            // setup.
            if (!Functions.IsInitialized)
                Functions.InitFunctions();		//Инициализация встроенных функций

            if (!ColorPalette.IsInitialized)
                ColorPalette.InitPalette();				//Инициализация палитры
        }

        /// <summary>
        /// Seeds a new workbook with default records read from fixed streams: 5 fonts, 16 XF
        /// entries plus 5 repeated ones, and 6 styles. Each GenericBiff reads the next record of
        /// the stream in sequence, so every loop count must match the number of records its stream
        /// holds.
        /// </summary>
        private void CreateBasicRecords()
        {
            Win1 = new Window1();
            DMode = new DateMode();
            StandartFonts sf = new StandartFonts();
            GenericBiff gb;

            System.IO.Stream ms = sf.GetData();			//Базовые доступные для всех шрифтов
            // Fonts are added in stream order. They come before the XF records because XFReader
            // receives the font table.
            for (int i = 0; i < 5; i++)			//В рабочей тетради заранее определяется 5 шрифтов
            {
                gb = new GenericBiff(ms);
                Fonts.AddFont(FontReader.Read(gb), false);
            }
            ms.Close();

            // This must follow the font loop, because XFReader reads each XF record against both
            // the Fonts and Formats tables.
            StandartXFCollection stxf = new StandartXFCollection();
            ms = stxf.GetData();
            for (int i = 0; i < 16; i++)
            {
                gb = new GenericBiff(ms);
                XfTable.AddXF(XFReader.Read(gb, Fonts, Formats));
            }

            ms.Close();
            // After the 16 standard records, XF entries 0 to 4 are passed to AddXF a second time,
            // in that order.
            for (int i = 0; i < 5; i++)
                XfTable.AddXF(XfTable[i]);


            // Styles are read last, six records from their own fixed stream.
            StandartDefinedStyle standDefault = new StandartDefinedStyle();
            ms = standDefault.GetData();
            for (int i = 0; i < 6; i++)
            {
                gb = new GenericBiff(ms);
                Styles.AddStyle(new DefinedStyle(gb));
            }

            ms.Close();
        }

        #endregion

        #region Read workbook

        #region Read XLS

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному пути в формате <see cref="string"/>.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        /// <example>Пример чтения документа.
        /// <code>
        /// // Получение рабочей тетради, загруженной на сервер в формате Excel 97-2003:
        /// ExcelWorkbook book = ExcelWorkbook.ReadXLS(Server.MapPath("file_excel.xls"));
        /// //Закрытие ресурсов:
        /// book.ClearResources();
        /// </code>
        /// </example>
        public static ExcelWorkbook ReadXLS(string fileName)
        {
            // Every overload without a password passes string.Empty, meaning no password, as for
            // an unprotected file.
            return ReadXLS(fileName, string.Empty);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному пути в формате <see cref="string"/>. Данный метод расширяет возможности метода «ReadXLS(string fileName)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(string fileName, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(fileName, string.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному пути в формате <see cref="string"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Для чтения зашифрованных файлов необходимо использовать данный метод.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        /// <example>Чтение защищенного паролем документа.
        /// <code lang="cs">
        /// ExcelWorkbook book = ExcelWorkbook.ReadXLS(Server.MapPath("file_excel.xls"), "123");
        /// //Закрытие ресурсов:
        /// book.ClearResources();
        /// </code>
        /// <code lang="vb">
        /// Dim book As ExcelWorkbook = ExcelWorkbook.ReadXLS(Server.MapPath("file_excel.xls"), "123")
        /// 'Закрытие ресурсов:
        /// book.ClearResources()
        /// </code>
        /// </example>
        public static ExcelWorkbook ReadXLS(string fileName, string password)
        {
            // A URL is tested before a local path, so a string that passes both tests is
            // downloaded rather than opened from disk.
            if (ReaderHelper.CheckFileNameIsURL(fileName))
            {
                //Если путь представлен в формате "http://..."
                return ReadXLS(new Uri(fileName), password);
            }
            if (ReaderHelper.CheckPathOfFileName(fileName))
            {
                //Если путь представлен в формате "C:\.."
                return ReadXLS(ReaderHelper.CreateFileStream(fileName), password);
            }
            // Neither a URL nor an accepted path. No exception is thrown and the result is null,
            // so callers must check it.
            return null;
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному пути в формате <see cref="string"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Для чтения зашифрованных файлов необходимо использовать данный метод. Данный метод расширяет возможности метода «ReadXLS(string fileName, string password)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(string fileName, string password, ProgressEventHandler readingProgressHandler)
        {
            // Same dispatch as the overload without a handler. The handler is carried down to
            // XLSReader unchanged.
            if (ReaderHelper.CheckFileNameIsURL(fileName))
            {
                //Если путь представлен в формате "http://..."
                return ReadXLS(new Uri(fileName), password, readingProgressHandler);
            }
            if (ReaderHelper.CheckPathOfFileName(fileName))
            {
                //Если путь представлен в формате "C:\.."
                return ReadXLS(ReaderHelper.CreateFileStream(fileName), password, readingProgressHandler);
            }
            // As above, an unrecognised file name yields null, not an exception.
            return null;
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному URL-адресу в формате <see cref="Uri"/>.
        /// </summary>
        /// <param name="xlsUrlAddress">URL-адрес xls-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        /// <example>Пример чтения документа, загруженного по определенному URL-адресу.
        /// <code>
        /// ExcelWorkbook book = ExcelWorkbook.ReadXLS(new Uri("http://servername/server/file_excel.xls"));
        /// // Закрытие ресурсов:
        /// book.ClearResources();
        /// </code>
        /// </example>
        public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress)
        {
            return ReadXLS(xlsUrlAddress, string.Empty);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Данный метод расширяет возможности метода «ReadXLS(Uri xlsUrlAddress)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="xlsUrlAddress">URL-адрес XLS-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(xlsUrlAddress, string.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Если xls-файл рабочей тетради защищен паролем необходимо использовать данный метод чтения.
        /// </summary>
        /// <param name="xlsUrlAddress">URL-адрес xls-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress, string password)
        {
            // The URL is first turned into a stream by ReaderHelper and then read like any other
            // XLS stream.
            return ReadXLS(ReaderHelper.CreateURLStream(xlsUrlAddress), password);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Если xls-файл рабочей тетради защищен паролем необходимо использовать данный метод чтения. Данный метод расширяет возможности метода «ReadXLS(Uri xlsUrlAddress, string password)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="xlsUrlAddress">URL-адрес XLS-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress, string password, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(ReaderHelper.CreateURLStream(xlsUrlAddress), password, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной в формате потока <see cref="Stream"/>.
        /// </summary>
        /// <param name="excelStream">XLS-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        /// <example>Пример чтения документа, представленного как xls-файл загруженный в MemoryStream.
        /// <code>
        /// ExcelWorkbook excelBook = ExcelWorkbook.ReadXLS(FileBoxExcelFile.PostedFile.InputStream); // Загрузка файла из интернета.
        /// // Закрытие ресурсов:
        /// excelBook.ClearResources();
        /// </code>
        /// </example>
        public static ExcelWorkbook ReadXLS(Stream excelStream)
        {
            return ReadXLS(excelStream, string.Empty);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной в формате потока <see cref="Stream"/>. Данный метод расширяет возможности метода «ReadXLS(Stream excelStream)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="excelStream">XLS-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLS(excelStream, string.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной в формате потока <see cref="Stream"/>. Если файл защищен — указывается пароль, если файл открыт — параметр остается пустым.
        /// </summary>
        /// <param name="excelStream">XLS-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream, string password)
        {
            // Every XLS read without a handler ends here. The overload below is the end point for
            // reads with a handler.
            return XLSReader.Read(excelStream, password);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 97-2003 (.xls), представленной в формате потока <see cref="Stream"/>. Если файл защищен — указывается пароль, если файл открыт — параметр остается пустым. Данный метод расширяет возможности метода «ReadXLS(Stream excelStream, string password)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="excelStream">XLS-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLS(Stream excelStream, string password, ProgressEventHandler readingProgressHandler)
        {
            return XLSReader.Read(excelStream, password, readingProgressHandler);
        }

        #endregion

        #region Read XLSX

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному пути в формате <see cref="string"/>.
        /// </summary>
        /// <param name="fileName">Путь до XLSX файла в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName)
        {
            return ReadXLSX(fileName, string.Empty);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному пути в формате <see cref="string"/>. Данный метод расширяет возможности метода «ReadXLSX(string fileName)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLSX(fileName, string.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному пути в формате <see cref="string"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Для чтения зашифрованных файлов необходимо использовать данный метод.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName, string password)
        {
            // Same order as for XLS: URL first, then local path, otherwise null.
            if (ReaderHelper.CheckFileNameIsURL(fileName))
            {
                //Если путь представлен в формате "http://..."
                return ReadXLSX(new Uri(fileName), password);
            }
            if (ReaderHelper.CheckPathOfFileName(fileName))
            {
                //Если путь представлен в формате "C:\.."
                return ReadXLSX(ReaderHelper.CreateFileStream(fileName), password);
            }
            return null;
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному пути в формате <see cref="string"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Для чтения зашифрованных файлов необходимо использовать данный метод. Данный метод расширяет возможности метода «ReadXLSX(string fileName, string password)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="fileName">Путь до XLS файла в формате <see cref="string"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(string fileName, string password, ProgressEventHandler readingProgressHandler)
        {
            if (ReaderHelper.CheckFileNameIsURL(fileName))
            {
                //Если путь представлен в формате "http://..."
                return ReadXLSX(new Uri(fileName), password, readingProgressHandler);
            }
            if (ReaderHelper.CheckPathOfFileName(fileName))
            {
                //Если путь представлен в формате "C:\.."
                return ReadXLSX(ReaderHelper.CreateFileStream(fileName), password, readingProgressHandler);
            }
            return null;
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному URL-адресу в формате <see cref="Uri"/>.
        /// </summary>
        /// <param name="xlsxUrlAddress">URL-адрес xlsx-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress)
        {
            return ReadXLSX(xlsxUrlAddress, string.Empty);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Данный метод расширяет возможности метода «ReadXLSX(Uri xlsxUrlAddress)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="xlsxUrlAddress">URL-адрес xlsx-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLSX(xlsxUrlAddress, string.Empty, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Если xlsx-файл рабочей тетради защищен паролем необходимо использовать данный метод чтения.
        /// </summary>
        /// <param name="xlsxUrlAddress">URL-адрес xlsx-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, string password)
        {
            return ReadXLSX(ReaderHelper.CreateURLStream(xlsxUrlAddress), password);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Если xlsx-файл рабочей тетради защищен паролем необходимо использовать данный метод чтения. Данный метод расширяет возможности метода «ReadXLSX(Uri xlsxUrlAddress, string password)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="xlsxUrlAddress">URL-адрес xlsx-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, string password, ProgressEventHandler readingProgressHandler)
        {
            return ReadXLSX(ReaderHelper.CreateURLStream(xlsxUrlAddress), password, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной в формате потока <see cref="Stream"/>.
        /// </summary>
        /// <param name="excelStream">XLSX-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Stream excelStream)
        {
            // This goes to the reader's overload without a password, instead of passing
            // string.Empty as the XLS path does.
            return XLSXReader.Read(excelStream);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной в формате потока <see cref="Stream"/>. Данный метод расширяет возможности метода «ReadXLSX(Stream excelStream)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="excelStream">XLSX-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Stream excelStream, ProgressEventHandler readingProgressHandler)
        {
            return XLSXReader.Read(excelStream, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной в формате потока <see cref="Stream"/>. Если документ защищен паролем — необходимо его указать в параметре «password». 
        /// </summary>
        /// <param name="excelStream">XLSX-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Stream excelStream, string password)
        {
            return XLSXReader.Read(excelStream, password);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате Excel 2007-2010 (.xlsx), представленной в формате потока <see cref="Stream"/>. Если документ защищен паролем — необходимо его указать в параметре «password». Данный метод расширяет возможности метода «ReadXLSX(Stream excelStream, string password)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="excelStream">XLSX-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="password">Пароль открытия рабочей тетради Excel в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadXLSX(Stream excelStream, string password, ProgressEventHandler readingProgressHandler)
        {
            return XLSXReader.Read(excelStream, password, readingProgressHandler);
        }

        #endregion

        #region Read CSV

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному пути в формате <see cref="string"/>. Данный метод предполагает, что <see cref="char"/> в csv-файле указанный в качестве разделителя, это «;», а кодировка csv-файла — <see cref="Encoding.Default"/>.
        /// </summary>
        /// <param name="fileName">Путь до CSV файла в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(string fileName)
        {
            // CSV defaults are ';' as the separator and Encoding.Default. On .NET Framework that
            // is the system ANSI code page, so the same file can decode differently on machines
            // with different regional settings.
            return ReadCSV(fileName, ';', Encoding.Default);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному пути в формате <see cref="string"/>. Данный метод предполагает, что <see cref="char"/> в csv-файле указанный в качестве разделителя, это «;», а кодировка csv-файла — <see cref="Encoding.Default"/>. Данный метод расширяет возможности метода «ReadCSV(string fileName)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="fileName">Путь до CSV файла в формате <see cref="string"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(string fileName, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(fileName, ';', Encoding.Default, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному пути в формате <see cref="string"/>. При чтении CSV файла читаются параметры разделителя csv-файла и его кодировки.
        /// </summary>
        /// <param name="fileName">Путь до CSV файла в формате <see cref="string"/>.</param>
        /// <param name="csvDelimeter">Разделитель csv-файла представлен типом <see cref="char"/>.</param>
        /// <param name="characterEncoding">Кодировка csv-файла в формате <see cref="Encoding"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(string fileName, char csvDelimeter, Encoding characterEncoding)
        {
            // No braces here: each comment belongs to the return under it. The order is URL first,
            // then local path, otherwise null.
            if (ReaderHelper.CheckFileNameIsURL(fileName))
                //Если путь представлен в формате "http://..."
                return ReadCSV(new Uri(fileName), csvDelimeter, characterEncoding);
            if (ReaderHelper.CheckPathOfFileName(fileName))
                //Если путь представлен в формате "C:\.."
                return ReadCSV(ReaderHelper.CreateFileStream(fileName), csvDelimeter, characterEncoding);
            return null;
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному пути в формате <see cref="string"/>. При чтении CSV файла читаются параметры разделителя csv-файла и его кодировки. Данный метод расширяет возможности метода «ReadCSV(string fileName, char csvDelimeter, Encoding characterEncoding)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="fileName">Путь до CSV файла в формате <see cref="string"/>.</param>
        /// <param name="csvDelimeter">Разделитель csv-файла представлен типом <see cref="char"/>.</param>
        /// <param name="characterEncoding">Кодировка csv-файла в формате <see cref="Encoding"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(string fileName, char csvDelimeter, Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            if (ReaderHelper.CheckFileNameIsURL(fileName))
                //Если путь представлен в формате "http://..."
                return ReadCSV(new Uri(fileName), csvDelimeter, characterEncoding, readingProgressHandler);
            if (ReaderHelper.CheckPathOfFileName(fileName))
                //Если путь представлен в формате "C:\.."
                return ReadCSV(ReaderHelper.CreateFileStream(fileName), csvDelimeter, characterEncoding, readingProgressHandler);
            return null;
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Данный метод предполагает, что <see cref="char"/> в csv-файле указанный в качестве разделителя, это «;», а кодировка csv-файла — <see cref="Encoding.Default"/>.
        /// </summary>
        /// <param name="csvUrlAddress">URL-адрес csv-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress)
        {
            return ReadCSV(csvUrlAddress, ';', Encoding.Default);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному URL-адресу в формате <see cref="Uri"/>. Данный метод предполагает, что <see cref="char"/> в csv-файле указанный в качестве разделителя, это «;», а кодировка csv-файла — <see cref="Encoding.Default"/>. Данный метод расширяет возможности метода «ReadCSV(Uri csvUrlAddress)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="csvUrlAddress">URL-адрес csv-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(csvUrlAddress, ';', Encoding.Default, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному URL-адресу в формате <see cref="Uri"/>. При чтении CSV файла читаются параметры разделителя csv-файла и его кодировки.
        /// </summary>
        /// <param name="csvUrlAddress">URL-адрес csv-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="csvDelimeter">Разделитель csv-файла представлен типом <see cref="char"/>.</param>
        /// <param name="characterEncoding">Кодировка csv-файла в формате <see cref="Encoding"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, char csvDelimeter, Encoding characterEncoding)
        {
            // The URL is downloaded into a stream by ReaderHelper and parsed like a local CSV
            // stream with the same separator and encoding.
            return ReadCSV(ReaderHelper.CreateURLStream(csvUrlAddress), csvDelimeter, characterEncoding);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной по указанному URL-адресу в формате <see cref="Uri"/>. 
        /// </summary>
        /// <param name="csvUrlAddress">URL-адрес csv-файла рабочей тетради в формате <see cref="Uri"/>.</param>
        /// <param name="csvDelimeter">Разделитель csv-файла представлен типом <see cref="char"/>.</param>
        /// <param name="characterEncoding">Кодировка csv-файла в формате <see cref="Encoding"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, char csvDelimeter, Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(ReaderHelper.CreateURLStream(csvUrlAddress), csvDelimeter, characterEncoding, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной в формате потока <see cref="Stream"/>. Данный метод предполагает, что <see cref="char"/> в csv-файле указанный в качестве разделителя, это «;», а кодировка csv-файла — <see cref="Encoding.Default"/>.
        /// </summary>
        /// <param name="csvStream">CSV-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Stream csvStream)
        {
            return ReadCSV(csvStream, ';', Encoding.Default);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной в формате потока <see cref="Stream"/>. Данный метод предполагает, что <see cref="char"/> в csv-файле указанный в качестве разделителя, это «;», а кодировка csv-файла — <see cref="Encoding.Default"/>. Данный метод расширяет возможности метода «ReadCSV(Stream csvStream)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="csvStream">CSV-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Stream csvStream, ProgressEventHandler readingProgressHandler)
        {
            return ReadCSV(csvStream, ';', Encoding.Default, readingProgressHandler);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной в формате потока <see cref="Stream"/>. При чтении CSV файла читаются параметры разделителя csv-файла и его кодировки.
        /// </summary>
        /// <param name="csvStream">CSV-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="csvDelimeter">Разделитель csv-файла представлен типом <see cref="char"/>.</param>
        /// <param name="characterEncoding">Кодировка csv-файла в формате <see cref="Encoding"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Stream csvStream, char csvDelimeter, Encoding characterEncoding)
        {
            // All CSV reads without a handler end in CSVReader.
            return CSVReader.ReadCSV(csvStream, csvDelimeter, characterEncoding);
        }

        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel, сохраненной в формате csv (comma separated values), представленной в формате потока <see cref="Stream"/>. При чтении CSV файла читаются параметры разделителя csv-файла и его кодировки. Данный метод расширяет возможности метода «ReadCSV(Stream csvStream, char csvDelimeter, Encoding characterEncoding)», предоставляя возможность обработчика события «Progress» отслеживать прогресс операции.
        /// </summary>
        /// <param name="csvStream">CSV-файл рабочей тетради представленный в формате <see cref="Stream"/>.</param>
        /// <param name="csvDelimeter">Разделитель csv-файла представлен типом <see cref="char"/>.</param>
        /// <param name="characterEncoding">Кодировка csv-файла в формате <see cref="Encoding"/>.</param>
        /// <param name="readingProgressHandler">Обработчик события (<see cref="ProgressEventHandler"/>), связанный с обработкой процесса чтения документа.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadCSV(Stream csvStream, char csvDelimeter, Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            return CSVReader.ReadCSV(csvStream, csvDelimeter, characterEncoding, readingProgressHandler);
        }

        #endregion

        #region Read HTML
        #region ReadHTML(string html)
        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel представленной как веб-страница, путь до которой указан в формате <see cref="string"/>.
        /// </summary>
        /// <param name="html">Путь до HTML файла в формате <see cref="string"/>.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadHTML(string html)
        {
            // The argument is tried in three ways, in order: as a URL, as a path to an existing
            // file, and otherwise as HTML markup itself.
            if (ReaderHelper.CheckFileNameIsURL(html))
                return ReadHTML(new Uri(html));

            if (ReaderHelper.TryPathIsFileName(html))
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                FileStream fs = new FileStream(html, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // An empty file is rejected here instead of being parsed as empty markup.
                if (fs.Length <= 0) throw new System.ArgumentException("The file is empty.");
                // basePath is a static member of ConvertingOptions, so this value stays for every
                // later HTML read in the process until it is set again. It is set before the
                // stream is read.
                ConvertingOptions.basePath = Path.GetDirectoryName(Path.GetFullPath(html));
                return ExcelWorkbook.ReadHTML(fs);
            }
            // Reached when the string is neither a URL nor an existing file path, so the text is
            // taken as the HTML document itself.
            return HTMLReader.Read(html);
        }
        #endregion

        #region ReadHTML(Uri htmlUrlAddress)
        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel представленной как веб-страница, путь до которой указан по средствам URL-адреса (<see cref="Uri"/>).
        /// </summary>
        /// <param name="htmlUrlAddress">URL-адрес страницы.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadHTML(Uri htmlUrlAddress)
        {

            // The whole page is downloaded into memory before parsing.
            WebClient wc = new WebClient();
            MemoryStream ms = new MemoryStream(wc.DownloadData(htmlUrlAddress));

            // An empty response throws instead of producing an empty workbook.
            if (ms.Length == 0) throw new System.ArgumentException("Incorrect URL or remote address!");

            return ReadHTML(ms);
        }
        #endregion

        #region ReadHTML(Stream htmlStream)
        /// <summary>
        /// Статический метод, предназначеный для чтения рабочей тетради Excel представленной как веб-страница, страница представлена потоком <see cref="Stream"/>.
        /// </summary>
        /// <param name="htmlStream">Поток, содержащий веб-страницу.</param>
        /// <returns>Рабочая тетрадь в формате <see cref="ExcelWorkbook"/>.</returns>
        public static ExcelWorkbook ReadHTML(Stream htmlStream)
        {
            // GetHtmlEncoding reads ahead and then rewinds, so htmlStream must support Seek. This
            // StreamReader also honours a byte order mark at the start of the stream, which takes
            // precedence over the detected charset.
            string html = new StreamReader(htmlStream, GetHtmlEncoding(htmlStream)).ReadToEnd();
            return HTMLReader.Read(html);
        }
        /// <summary>
        /// Scans the stream line by line for a charset declaration until one is found or the stream
        /// ends, and falls back to UTF-8. The StreamReader is not disposed, since disposing it
        /// would close htmlStream, which ReadHTML still reads afterwards.
        /// </summary>
        static Encoding GetHtmlEncoding(Stream htmlStream)
        {
            StreamReader sr = new StreamReader(htmlStream);
            while (!sr.EndOfStream)
            {
                // Lines are lower-cased, so "Charset=" and "CHARSET=" also match.
                // Encoding.GetEncoding accepts lower-case names and throws ArgumentException for a
                // name it does not know.
                string HtmlEncoding = GetHtmlEncoding(sr.ReadLine().ToLower().ToCharArray());
                if (HtmlEncoding != string.Empty)
                {
                    // Rewind before returning. The StreamReader above has buffered ahead, so the
                    // stream position is past the line just read.
                    htmlStream.Seek(0, SeekOrigin.Begin);
                    return Encoding.GetEncoding(HtmlEncoding);
                }
            }
            // No declaration was found. The stream is rewound for the same reason, and UTF-8 is
            // assumed.
            htmlStream.Seek(0, SeekOrigin.Begin);

            return Encoding.UTF8;
        }
        /// <summary>
        /// Returns the text between "charset=" and the next double quote on the same line. Example:
        /// for content="text/html; charset=windows-1251" it returns "windows-1251".
        /// </summary>
        static string GetHtmlEncoding(char[] line)
        {
            // j stops 8 characters before the end, so j + 7 never runs past the array, and lines
            // of 8 characters or fewer never match.
            for (int end = line.Length - 8, j = 0; j < end; j++)
            {
                if (line[j] == 'c' &&
                    line[j + 1] == 'h' &&
                    line[j + 2] == 'a' &&
                    line[j + 3] == 'r' &&
                    line[j + 4] == 's' &&
                    line[j + 5] == 'e' &&
                    line[j + 6] == 't' &&
                    line[j + 7] == '=')
                {
                    // If no quote follows on this line, the search goes on from the next j.
                    for (int m = j + 8; m < line.Length; m++)
                        if (line[m] == '"')
                        {
                            char[] charset = new char[m - (j + 8)];
                            for (int b = 0; b < charset.Length; b++)
                                charset[b] = line[b + j + 8];
                            return new string(charset);
                        }
                }
                else if (line[j] == 'b' &&
                         line[j + 1] == 'o' &&
                         line[j + 2] == 'd' &&
                         line[j + 3] == 'y')
                {
                    // Meeting "body" before any charset ends the search in this line only. The
                    // caller's loop still moves on to the next line.
                    return string.Empty;
                }
            }
            return string.Empty;
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Производится перерасчет значений формул после того, как ранее были прочитаны «проблемные» формулы (которые ссылаются на отсутствующие внешние рабочие тетради), а также в результате обработки формул с помощью перегруженного метода «CalculateWorkbookOnly» класса «FormulaInterpretation».
        /// </summary>
        internal void RecountFormulas()
        {
            // Walks every formula cell of every worksheet. A cell that cannot be recalculated
            // drops its formula and keeps its stored _Value as a plain value, so the loop never
            // stops on a bad formula.
            for (int i = 0; i < _Worksheets.Count; i++)
            {
                // j and k are positions in the arrays returned by GetRows and GetCells, and those
                // positions are what ReplaceAreaNToArea receives.
                ExcelRow[] rows = _Worksheets[i].Rows.GetRows();
                for (int j = 0; j < rows.Length; j++)
                {
                    BasicExcelCell[] cells = rows[j].GetCells();
                    for (int k = 0; k < cells.Length; k++)
                        if (cells[k].IsFormula)
                        {
                            // This rewrite must come before the missing-sheet test, which reads
                            // the rewritten RPN.
                            FormulaParser.ReplaceAreaNToArea(ref cells[k]._RPN, j, k);
                            if (FormulaParser.IsRefOnMissingSpreadsheet(cells[k]._RPN, _Worksheets[i]))
                            {
                                // This is the fallback for formulas that point at a missing sheet:
                                // the RPN is dropped and the stored _Value becomes the cell value.
                                // The two branches below use the same fallback.
                                cells[k]._RPN = null;
                                cells[k].Value = cells[k]._Value;
                            }
                            else
                                try
                                {
                                    cells[k].FindConnection();
                                    string formulaString = FormulaParser.RPNToString(cells[k]._RPN, this);
                                    // A formula text starting with '#' is treated as an error and
                                    // falls back to the stored value. An empty formula string
                                    // makes [0] throw, and the catch below gives the same
                                    // fallback.
                                    if (formulaString[0] == '#')
                                    {
                                        cells[k]._RPN = null;
                                        cells[k].Value = cells[k]._Value;
                                    }
                                    else
                                    {
                                        // The formula text is stored before ReCountFormula runs.
                                        cells[k]._FormulaString = "=" + formulaString;
                                        cells[k].ReCountFormula();
                                    }
                                }
                                catch
                                {
                                    // Any exception from one cell is swallowed, so the rest of the
                                    // workbook is still recalculated.
                                    cells[k]._RPN = null;
                                    cells[k].Value = cells[k]._Value;
                                }
                        }
                }
            }
        }

        #region Write workbook

        /// <summary>
        /// Данный метод предназначен для создания xls-файла и его загрузки на сервер.
        /// </summary>
        /// <param name="FileName">Путь до результирующего (создаваемого) файла с таблицей.</param>
        /// <example>Пример сохранения рабочей тетради в xls-файл.
        /// <code lang="cs">
        ///book.WriteXLS(Server.MapPath("new_excel_file.xls"));// Сохранение рабочей тетради (xls) на сервере.
        ///// Закрытие ресурсов:
        ///book.ClearResources();
        /// </code>
        /// <code lang="vb">
        ///book.WriteXLS(Server.MapPath("new_excel_file.xls"));// Сохранение рабочей тетради (xls) на сервере.
        ///'Закрытие ресурсов:
        ///book.ClearResources()
        /// </code>
        /// </example>
        public void WriteXLS(string FileName)
        {
            // FileMode.Create truncates an existing file. MemoryStream.WriteTo copies the whole
            // buffer whatever its Position is, so no rewind is needed.
            FileStream file = System.IO.File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
            WriteXLS().WriteTo(file);
            file.Close();
        }

        /// <summary>
        /// Данный метод предназначен для создания рабочей тетради Excel в памяти веб-сервера.
        /// <remarks> 
        /// Использование данного метода позволяет создавать в памяти XLS-файл («заготовку» рабочей тетради) для последующей модификации в случаях, когда необходимо создавать xls-файл на основе существующего или же заранее созданного файла, содержащего, например, подложку со многими дополнительными элементами объектной модели Excel, которые сложно или невозможно создать при помощи XLS3 +, но относительно легко при помощи Microsoft Excel на компьютере разработчика приложения.
        /// </remarks>
        /// </summary>
        /// <returns>Поток, содержащий xls-файл рабочей тетради.</returns>
        /// <example>Пример создания рабочей тетради в памяти и загрузки полученного файла на клиентский компьютер.
        /// <code lang="cs">
        ///Response.ContentType = "..";// Установка типа загружаемого (возвращаемого) в запросе файла.
        ///// Генерация Excel потока и передача его в выходной поток запроса:
        ///book.WriteXLS().WriteTo(Response.OutputStream);
        /// </code>
        /// <code lang="vb">
        ///Response.ContentType = ".."'Установка типа загружаемого (возвращаемого) в запросе файла.
        ///'Генерация Excel потока и передача его в выходной поток запроса:
        ///book.WriteXLS().WriteTo(Response.OutputStream)
        /// </code>
        /// </example>
        public MemoryStream WriteXLS()
        {
            // The returned stream's Position is left as Writer.WriteXLS sets it. WriteTo, as used
            // in the example, does not depend on it.
            return Writer.WriteXLS(this);
        }

        /// <summary>
        /// Данный метод предназначен для создания xlsx-файла и его загрузки на сервер.
        /// </summary>
        /// <param name="FileName">Путь до результирующего (создаваемого) файла с таблицей.</param>
        /// <example>Пример сохранения рабочей тетради в xlsx-файл.
        /// <code lang="cs">
        /// // Сохранение рабочей тетради (xlsx) на сервере.
        ///book.WriteXLSX(Server.MapPath("new_excel_file.xlsx"));
        ///// Закрытие ресурсов:
        ///book.ClearResources();
        /// </code>
        /// <code lang="vb">
        /// 'Сохранение рабочей тетради (xlsx) на сервере.
        ///book.WriteXLSX(Server.MapPath("new_excel_file.xlsx"))
        ///'Закрытие ресурсов:
        ///book.ClearResources()
        /// </code>
        /// </example>
        public void WriteXLSX(string FileName)
        {
            // Same as WriteXLS(string): an existing file is truncated, and the in-memory XLSX is
            // copied whole.
            FileStream file = System.IO.File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
            XLSXWriter.Write(this).WriteTo(file);
            file.Close();
        }

        /// <summary>
        /// Данный метод предназначен для создания рабочей тетради Excel в памяти веб-сервера.
        /// <remarks> 
        /// Использование данного метода позволяет создавать в памяти XLSX-файл («заготовку» рабочей тетради) для последующей модификации в случаях, когда необходимо создавать xlsx-файл на основе существующего или же заранее созданного файла, содержащего, например, подложку со многими дополнительными элементами объектной модели Excel, которые сложно или невозможно создать при помощи XLS3 +, но относительно легко при помощи Microsoft Excel на компьютере разработчика приложения.
        /// </remarks>
        /// </summary>
        /// <returns>Поток, содержащий xlsx-файл рабочей тетради.</returns>
        /// <example>Пример создания рабочей тетради в памяти и загрузки полученного файла на клиентский компьютер.
        /// <code lang="cs">
        ///Response.ContentType = "..";// Установка типа загружаемого (возвращаемого) в запросе файла.
        ///// Генерация Excel потока и передача его в выходной поток запроса:
        /// book.WriteXLSX().WriteTo(Response.OutputStream);
        /// </code>
        /// <code lang="vb">
        ///Response.ContentType = ".."'Установка типа загружаемого (возвращаемого) в запросе файла.
        ///'Генерация Excel потока и передача его в выходной поток запроса:
        /// book.WriteXLSX().WriteTo(Response.OutputStream)
        /// </code>
        /// </example>
        public MemoryStream WriteXLSX()
        {
            return XLSXWriter.Write(this);
        }

        /// <summary>
        /// Метод генерации csv-файла и его сохранения по указанному пути.
        /// <remarks>
        /// В генерируемом csv-файле разделитель полей - ';' , кодировка - Encoding.Default.
        /// </remarks>
        /// </summary>
        /// <param name="FileName">Путь до csv-файла.</param>
        /// <example>Пример сохранения рабочей тетради в csv-файл.
        /// <code lang="cs">
        ///book.WriteCSV(Server.MapPath("new_excel_file.csv"));-- Сохранение рабочей тетради (csv) на сервере.
        /// </code>
        /// <code lang="vb">
        ///book.WriteCSV(Server.MapPath("new_excel_file.csv"))'-- Сохранение рабочей тетради (csv) на сервере.
        /// </code>
        /// </example>
        public void WriteCSV(string FileName)
        {
            FileStream file = System.IO.File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
            CSVWriter.Write(file, this);
            file.Flush();
            file.Close();
        }

        /// <summary>
        /// Метод, осуществляющий генерацию csv-файла и запись его в поток.
        /// </summary>
        /// <returns>Поток, содержащий csv-файл.</returns>
        public MemoryStream WriteCSV()
        {
            MemoryStream ms = new MemoryStream();
            CSVWriter.Write(ms, this);
            // Rewind so the caller reads the CSV from the start. WriteCSV(string) needs no rewind
            // because it writes straight to the file.
            ms.Position = 0;
            return ms;
        }

        #region WriteHTML(string fileName)

        /// <summary>
        /// Генерация html-документа и его последующая запись в файл.
        /// </summary>
        /// <param name="fileName">Имя файла, в который будет записан html-документ.</param>
        /// <example>Пример сохранения рабочей тетради в HTML документ.
        /// <code lang="cs">
        ///book.WriteHTML(Server.MapPath("SampleWorkbook.html"));
        /// </code>
        /// <code lang="vb">
        ///book.WriteHTML(Server.MapPath("SampleWorkbook.html"))
        /// </code>
        /// </example>
        public void WriteHTML(string fileName)
        {
            // The default encoding is Encoding.Default, the system ANSI code page.
            WriteHTML(fileName, Encoding.Default);
        }

        /// <summary>
        /// Генерация html-документа, содержащего данные только одного, указанного в качестве второго аргумента, рабочего листа, и его последующая запись в файл.
        /// </summary>
        /// <param name="fileName">Полное имя создаваемого html-документа.</param>
        /// <param name="worksheetIndex">Индекс рабочего листа рабочей тетради.</param>
        public void WriteHTML(string fileName, int worksheetIndex)
        {
            // worksheetIndex is a position in Worksheets. The sheet writes the file itself, and
            // convertingOption.fileName is not set on this path.
            _Worksheets[worksheetIndex].WriteHTML(fileName);
        }

        /// <summary>
        /// Генерация html-документа и его последующая запись в файл. В качестве второго аргумента передается объект класса Encoding, указывающий кодировку, в которой будет создан html-документ. Если к странице будут обращаться из разных мест, необходимо указать кодировку, подходящую для использования в разных странах.
        /// </summary>
        /// <param name="fileName">Имя файла, в который будет записан html-документ.</param>
        /// <param name="encoding">Кодировка создаваемого html-документа.</param>
        /// <example>Пример сохранения рабочей тетради в HTML документ.
        /// <code lang="cs">
        ///book.WriteHTML(Server.MapPath("SampleWorkbook.html"), Encoding.UTF8);//Сохранение рабочей тетради в UTF8
        /// </code>
        /// <code lang="vb">
        ///book.WriteHTML(Server.MapPath("SampleWorkbook.html"), Encoding.UTF8)//Сохранение рабочей тетради в UTF8
        /// </code>
        /// </example>
        public void WriteHTML(string fileName, Encoding encoding)
        {
            // The target file name is kept in the converting options only while WriteHTML() runs
            // and is cleared afterwards. A later write to a string or stream therefore does not
            // see an old file name.
            convertingOption.fileName = fileName;
            FileStream fs = File.Create(fileName);
            StreamWriter sw = new StreamWriter(fs, encoding);
            sw.Write(WriteHTML());
            // This Flush is required. fs.Close does not flush the StreamWriter's buffer, so
            // without it the end of the document would be lost.
            sw.Flush();
            fs.Close();
            convertingOption.fileName = string.Empty;
        }

        /// <summary>
        /// Генерация html-документа, содержащего данные только одного, указанного в качестве последнего аргумента, рабочего листа и с кодировкой, переданной вторым аргументом, и его последующая запись в файл.
        /// </summary>
        /// <param name="fileName">Полное имя создаваемого html-документа.</param>
        /// <param name="encoding">Кодировка создаваемого html-документа.</param>
        /// <param name="worksheetIndex">Индекс рабочего листа рабочей тетради.</param>
        public void WriteHTML(string fileName, Encoding encoding, int worksheetIndex)
        {
            _Worksheets[worksheetIndex].WriteHTML(fileName, encoding);
        }

        #endregion

        #region WriteHTML(Encoding encoding)

        /// <summary>
        /// Генерация html-документа и последующая запись его в поток. В качестве второго аргумента передается объект класса Encoding, указывающий кодировку, в которой будет создан html-документ. Если к странице будут обращаться из разных мест, необходимо указать кодировку, подходящую для использования в разных странах.
        /// </summary>
        /// <param name="encoding">Кодировка создаваемого html-документа.</param>
        /// <returns>Поток, содержащий html-документ.</returns>
        public Stream WriteHTML(Encoding encoding)
        {
            // The StreamWriter is not disposed, so the MemoryStream stays open for the caller, who
            // owns the returned stream.
            StreamWriter sw = new StreamWriter(new MemoryStream(), encoding);
            sw.Write(WriteHTML());
            sw.Flush();
            sw.BaseStream.Seek(0, SeekOrigin.Begin);
            return sw.BaseStream;
        }

        /// <summary>
        /// Генерация html-документа и последующая его запись в поток. В качестве третьего аргумента передается объект класса Encoding, указывающий кодировку, в которой будет создан html-документ, а вторым - индекс рабочего листа. Если к странице будут обращаться из разных мест, необходимо указать кодировку, подходящую для использования в разных странах.
        /// </summary>
        /// <param name="encoding">Кодировка создаваемого html-документа.</param>
        /// <param name="worksheetIndex">Индекс рабочего листа рабочей тетради.</param>
        /// <returns>Поток, содержащий html-документ.</returns>
        public Stream WriteHTML(Encoding encoding, int worksheetIndex)
        {
            return _Worksheets[worksheetIndex].WriteHTML(encoding);
        }

        #endregion

        #region Write HTML to string
        /// <summary>
        /// Генерация html-документа и возврат его строкового представления.
        /// </summary>
        /// <returns>html-документ.</returns>
        public string WriteHTML()
        {
            return HtmlWriter.Write(this);
        }

        /// <summary>
        /// Генерация html-документа, содержащего данные только одного, указанного в качестве последнего аргумента, рабочего листа, и возврат его строкового представления.
        /// </summary>
        /// <param name="worksheetIndex">Индекс рабочего листа рабочей тетради.</param>
        /// <returns>html-документ.</returns>
        public string WriteHTML(int worksheetIndex)
        {
            return _Worksheets[worksheetIndex].WriteHTML();
        }
        #endregion

        #region Write workbook to dataset

        /// <summary>
        /// Метод, преобразующий рабочую тетрадь в набор данных .NET (объект класса Dataset).
        /// </summary>
        /// <returns>Объект класса Dataset, в который загружены данные из рабочих листов, входящих в состав рабочей тетради. Имя набора данных взято из имени рабочего листа, имя таблицы "Table" + порядковый номер рабочего листа в рабочей тетради.</returns>
        public DataSet WriteToDataSet()
        {
            // Builds one DataTable per worksheet, in worksheet order, between BeginInit and
            // EndInit.
            DataSet ds = new DataSet();
            ds.BeginInit();
            for (int j = 0; j < _Worksheets.Count; j++)
            {
                ExcelWorksheet WSheet = _Worksheets[j];
                ds.Tables.Add(WSheet.WriteToDataTable());
            }
            ds.EndInit();

            return ds;
        }
        #endregion

        #region Read workbook from dataset

        /// <summary>
        /// Метод, загружающий в рабочую тетрадь данные из набора данных .NET (объект класса Dataset).
        /// </summary>
        /// <param name="Dataset">Набор данных.</param>
        public void ReadFromDataSet(DataSet Dataset)
        {
            for (int i = 0; i < Dataset.Tables.Count; i++)
            {
                // Each DataTable becomes a new worksheet named after the table.
                ExcelWorksheet WSheet = _Worksheets.Add(Dataset.Tables[i].TableName);
                WSheet.ReadFromDataTable(Dataset.Tables[i]);
                if (i >= 3) break;
            }
        }

        #endregion

        #region Named cells

        /// <summary>
        /// Получение списка имен, определенных в рабочей тетради объектов (ячеек, блоков ячеек или формул).
        /// </summary>
        /// <returns>Список имен объектов, определенных в рабочей тетради.</returns>
        public string[] GetListNamesOfCells()
        {
            // Defined names are fetched with a one-based index. For Count = 3, names 1, 2 and 3 go
            // into names[0], names[1] and names[2].
            string[] names = new string[defineCellNameList.Count];
            for (int i = 0; i < defineCellNameList.Count; i++)
                names[i] = defineCellNameList.GetCellName(i + 1).name;
            return names;
        }

        /// <summary>
        /// Получение ячейки по указанному имени (объект должен быть определен в рабочей тетради).
        /// </summary>
        /// <param name="cellName">Имя объекта.</param>
        /// <returns>Ячейка рабочего листа, имя которой соответствует заданному.</returns>
        public ExcelCell GetCellByName(string cellName)
        {
            CellName definedName = defineCellNameList.GetCellName(cellName);
            // The name's worksheet index selects the sheet. Its top-left and bottom-right corners
            // select the cell block through the four-index indexer.
            return _Worksheets[definedName.worksheetInd].Cells[definedName.topLeft.RowIndex,
                                                               definedName.topLeft.ColumnIndex,
                                                               definedName.bottomRight.RowIndex,
                                                               definedName.bottomRight.ColumnIndex];
        }

        #endregion

        /// <summary>
        /// Raises Progress with this step's percent, then adds it to progressing. Example: reports
        /// of 10, 25 and 40 leave progressing at 75. The sum is kept even when nobody is
        /// subscribed.
        /// </summary>
        internal void OnProgress(float percent)
        {
            if (ProgressTracker != null)
                ProgressTracker(this, new ProgressEventArgs(percent));
            progressing += percent;
        }
        #endregion

        #region Public properties

        #region Worksheets

        /// <summary>
        /// Получение коллекции рабочих листов <see cref="ExcelWorksheetCollection"/> рабочей тетради.
        /// </summary>
        /// <value>Коллекция рабочих листов, входящих в состав рабочей тетради.</value>
        public ExcelWorksheetCollection Worksheets 
        { 
            get { return _Worksheets; } 
        }

        #endregion

        #region Options

        /// <summary>
        /// Представляет параметры рабочей тетради Excel.
        /// </summary>
        /// <value>Экземпляр объекта класса <see cref="WorkbookOptions"/>, который содержит параметры рабочей тетради Excel.</value>
        public WorkbookOptions Options
        {
            get { return _Options; }
            // The setter replaces the whole options object rather than copying values into the
            // existing one.
            set { _Options = value; }
        }
        #endregion

        #region Converting

        /// <summary>
        /// Представляет параметры конвертации при работе методов записи рабочей тетради в html-документы, при условии, что рабочая тетрадь была получена и обрабатывалась с сервера.
        /// </summary>
        public ConvertingOptions ConvertingOptions
        {
            // Read-only. It returns the same object that WriteHTML(string, Encoding) writes the
            // file name into.
            get { return convertingOption; }
        }
        #endregion

        #endregion
    }
}
