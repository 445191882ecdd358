namespace Docs.Excel
{
    /// <summary>
    /// Handler of ExcelWorkbook.Progress and of the progress argument of the Read methods.
    /// </summary>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
