using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Docs.Excel
{
    /// <summary>
    /// Class for reading CSV format.
    /// </summary>
    class CSVReader
    {
        /// <summary>
        /// Workbook that receives the imported sheet. It is filled in place.
        /// </summary>
        private ExcelWorkbook targetWB;

        public CSVReader(ExcelWorkbook workbook)
        {
            targetWB = workbook;
        }

        /// <summary>
        /// Reads a  Excel книги из потока с CSV.
        /// </summary>
        /// <param name="csvStream">Поток с CSV.</param>
        /// <returns>Создает и возвращает объект ExcelWorkbook, содержащий прочитанную информацию.</returns>
        public static ExcelWorkbook ReadCSV(System.IO.Stream csvStream, char csvDelimeter, System.Text.Encoding characterEncoding)
        {
            // Delimiter and encoding are stored on the workbook before reading. ReadCSVStream
            // reads them back from Options, not from its own parameters.
            ExcelWorkbook workbook = new ExcelWorkbook();
            CSVReader reader = new CSVReader(workbook);
            workbook.Options.CsvDelimiter = csvDelimeter;
            workbook.Options.CsvCharacterEncoding = characterEncoding;

            reader.ReadCSVStream(csvStream, csvDelimeter, characterEncoding);

            return workbook;
        }

        /// <summary>
        /// Reads a  Excel книги из потока с CSV.
        /// </summary>
        /// <param name="csvStream">Поток с CSV.</param>
        /// <param name="readingProgressHandler">Объект-обработчик уведомления о состоянии чтения.</param>
        /// <returns>Создает и возвращает объект ExcelWorkbook, содержащий прочитанную информацию.</returns>
        public static ExcelWorkbook ReadCSV(System.IO.Stream csvStream, char csvDelimeter, System.Text.Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
        {
            ExcelWorkbook workbook = new ExcelWorkbook();
            CSVReader reader = new CSVReader(workbook);
            workbook.Options.CsvDelimiter = csvDelimeter;
            workbook.Options.CsvCharacterEncoding = characterEncoding;

            // The handler is attached only while this stream is read. If reading throws, the
            // removal below does not run.
            workbook.Progress += readingProgressHandler;

            reader.ReadCSVStream(csvStream, csvDelimeter, characterEncoding);

            workbook.Progress -= readingProgressHandler;

            return workbook;
        }

        //Вычленить элементы строки при заданом символе-разделителе.
        private List<string> SplitString(string InputString, char Delimeter)
        {
            // Splits one logical record on the delimiter outside quotes. Every quote character in
            // a split field is removed: a;"b;c";d gives {"a", "b;c", "d"}. Doubled quotes vanish
            // as well.
            List<string> fields = new List<string>();
            string field;
            bool insideQuotes = false; //Передаёт информацию нужно ли зачитывать следующую строчку из файла при встрече двойной кавычки.
            int beginWordIndex = 0;

            for (int i = 0; i < InputString.Length; i++)
            {
                // Each quote flips the in-quotes state, so a delimiter between an odd and an even
                // quote does not split.
                if (InputString[i] == '\"')
                    insideQuotes = !insideQuotes; //Каждые две кавычки отрицание insideQuotes.

                if (InputString[i] == Delimeter && !insideQuotes)   //Нашли весь имеющийся паттерн.
                {
                    field = InputString.Substring(beginWordIndex, i - beginWordIndex);
                    field = field.Replace("\"", "");
                    fields.Add(field);
                    beginWordIndex = i + 1;   //Запомним начало нового слова
                }
            }
            //Добавляем хвост. Для файла ( "A; B; C; D; ", где ';' - разделитель) -> {"A", "В", "С", "D", ""} .
            fields.Add(InputString.Substring(beginWordIndex, InputString.Length - beginWordIndex).Replace("\"", ""));
            return fields;
        }

        /// <summary>
        /// Reads one physical line and keeps appending lines while quotes are unbalanced, joining
        /// them with "\n". For example, a;"b followed by c";d becomes a;"b\nc";d. At end of stream
        /// it returns an empty string.
        /// </summary>
        private string ReadLine(System.IO.StreamReader reader, bool insideQuotes)
        {
            string line = reader.ReadLine();
            if (line == null)
                return string.Empty;

            for (int i = 0; i < line.Length; i++)
                if (line[i] == '\"')
                    insideQuotes = !insideQuotes;

            if (insideQuotes)
            {
                line += "\n";
                line += ReadLine(reader, insideQuotes);
            }

            return line;
        }

        private void ReadCSVStream(System.IO.Stream csvStream, char csvDelimeter, Encoding characterEncoding)
        {
            ExcelWorksheet workWorksheet = targetWB._Worksheets.Add("Sheet1");
            NumberStyles style = NumberStyles.Any;
            // Unlike the XML readers, numbers here follow the current culture, so "1,5" may parse
            // differently on different machines.
            CultureInfo provider = CultureInfo.CurrentCulture;

            string curLine;               //Иходная строка.
            List<string> valCell;         //Каждое поле содержит значения строки.
            int columnsAmount = 0;         //Количество столбцов.
            int rowAmount = 0;            //Количество строк.
            System.IO.StreamReader StreamCSV = new System.IO.StreamReader(csvStream, targetWB._Options.CsvCharacterEncoding);
            while (!StreamCSV.EndOfStream)
            {
                // A row is added before the line is read, so every loop pass creates a row, even
                // for an empty line.
                workWorksheet.Rows.Add(new ExcelRow(rowAmount, workWorksheet));
                curLine = ReadLine(StreamCSV, false);     //Считываем строку из потока.
                valCell = SplitString(curLine, targetWB._Options.CsvDelimiter);      //Разделяем на элементы.

                //Проходим по дополнительной структуре и наполняем недостающие значения.
                if (columnsAmount < valCell.Count)
                    columnsAmount = valCell.Count;

                // columnsAmount holds the widest row so far. A row with more than 16383 fields
                // stops the import.
                if (columnsAmount > 16383)
                    throw new System.Exception("Error file structure. The count of row cells is over then 16383");

                for (int i = 0; i < valCell.Count; i++)
                {
                    BasicExcelCell curCell = new BasicExcelCell(workWorksheet);       //Создаём новую структуру.
                    curCell.CellIndex = new ExcelCellAddress(rowAmount, i, workWorksheet.WorksheetNumber); //Задаём индекс структуры в массиве.

                    // An empty field becomes a Blank cell, not an empty string.
                    if (valCell[i].Length > 0)  //Значение структуры не нулевое.
                    {
                        double number;
                        // Numeric-looking text becomes a Number. Anything else is kept as text.
                        if (Double.TryParse(valCell[i], style, provider, out number))
                        {
                            curCell.CellType = TypeOfCells.Number;
                            curCell._Value = number;
                        }
                        else
                        {
                            // Text that spans lines, from a quoted field, gets wrap text turned
                            // on.
                            if (valCell[i].Contains("\n") || valCell[i].Contains("\r"))
                                curCell.Style.wrapText = 1;
                            curCell.CellType = TypeOfCells.LabelSST;
                            curCell._Value = valCell[i];
                        }
                    }
                    else
                        curCell.CellType = TypeOfCells.Blank; //Нулевая структура.

                    workWorksheet.Rows[rowAmount][i] = curCell;
                }


                rowAmount++;
                // Each row reports its share of the stream length as a percentage: a 50-character
                // line in a 1000-byte stream reports 5. Line breaks and multi-byte characters are
                // not counted.
                targetWB.OnProgress((float)curLine.Length / csvStream.Length * 100.0f);

                //Жёсткие ограничения клонированного Excel.
                if (rowAmount >= 64)
                {
                    // Import stops after 64 rows. The remainder up to 100 is reported so that the
                    // total reaches 100.
                    targetWB.OnProgress(100.0f - targetWB.progressing);
                    targetWB.progressing = 100.0f;
                    break;
                }
                else if (rowAmount > 1048575)
                    throw new System.Exception("Error file structure. The count of row is over then 1048575");
            }
            StreamCSV.Close();
            // Reports any remaining progress when the stream ends before the row limit.
            if (targetWB.progressing < 100.0f)
                targetWB.OnProgress(100.0f - targetWB.progressing);
        }
    }
}
