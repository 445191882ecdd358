namespace Docs.Excel
{
    /// <summary>
    /// Kind of the value a cell holds.
    /// </summary>
    internal enum TypeOfCells
    {
        Blank,
        Number,
        RK,
        LabelSST,
        Str,
        Boolean,
        Error,
        BoolErr,
        Formula,
        Hyperlink
    }
}
