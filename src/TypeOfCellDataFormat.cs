namespace Docs.Excel
{
    /// <summary>
    /// Kind of the number format of a cell.
    /// </summary>
    public enum TypeOfCellDataFormat
    {
        General,
        Numerical,
        Financial,
        DataTime,
        Percentage,
        Fractional,
        Unknown
    }
}
