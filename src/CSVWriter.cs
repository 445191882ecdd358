/*
 * Writes the first worksheet of a workbook to a stream as delimited text, with the delimiter and
 * character encoding taken from the workbook options. Each row's cells are joined into one string,
 * quoting values where needed, then written out followed by '\n'. Progress goes to
 * workbook.OnProgress every tenth written row, and a final call passes 100 minus
 * workbook.progressing.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Docs.Excel
{
    class CSVWriter
    {
        public static void Write(Stream csvStream, ExcelWorkbook workbook)
        {
            object cellValue;
            // As in the XLS and XLSX writers, progress counts from zero for each write.
            workbook.progressing = 0;
            BinaryWriter csvWriter = new BinaryWriter(csvStream, workbook._Options.CsvCharacterEncoding);

            string contentString = "";
            int rowCount = workbook._Worksheets[0]._Rows.Count;
            int cellCount;
            // rowCount / 10 is integer division, so 25 rows give 98 / 2 = 49 per report; at most
            // 10 rows keep 98, and the rowCount > 10 guard keeps the divisor at least 1.
            float progressStep = 98f;
            if (rowCount > 10)
                progressStep = 98f / (rowCount / 10);

            for (int row = 0; row < rowCount; row++)
            {
                // An empty row becomes a bare newline and skips the progress check below.
                if (workbook._Worksheets[0]._Rows[row].IsEmpty)
                    csvWriter.Write('\n');
                else
                {
                    // Columns run from 0 up to but not including LastCellIndex.
                    cellCount = workbook._Worksheets[0]._Rows[row].LastCellIndex;                    
                    for (int column = 0; column < cellCount; column++)
                    {
                        cellValue = workbook._Worksheets[0]._Rows[row][column].Value;
                        if (cellValue != null)
                        {
                            // Values containing the delimiter, a newline or a quote are wrapped in
                            // quotes so they stay one field, and their quotes are doubled.
                            if ((cellValue.ToString()).Contains(workbook._Options.CsvDelimiter.ToString()) || (cellValue.ToString()).Contains("\n") || (cellValue.ToString()).Contains("\""))
                            {
                                // For example, He said "hi" becomes "He said ""hi""".
                                contentString += '"' + cellValue.ToString().Replace("\"", "\"\"") + '"';
                            }
                            else
                            {
                                contentString += cellValue.ToString();                                                             
                            }
                            // Every cell but the last is followed by the delimiter, null ones
                            // included, so A, null, C with a comma gives A,,C.
                            if (column < cellCount - 1)
                                contentString += workbook._Options.CsvDelimiter;
                        }
                        else if (column < cellCount - 1)
                        {
                            contentString += workbook._Options.CsvDelimiter;
                        }
                    }
                    // Progress is reported once for every tenth row.
                    if ((row + 1) % 10 == 0)
                    {
                        workbook.OnProgress(progressStep);
                    }
                    csvWriter.Write(contentString.ToCharArray());
                    csvWriter.Write('\n');                    

                    // The string is reset so the next row starts empty.
                    contentString = "";
                }
            }
            workbook.OnProgress(100 - workbook.progressing);
        }        
    }
}
