namespace Docs.Excel
{
    /// <summary>
    /// Layout of a string written by StringFactory.GetUnicodeBytes.
    /// </summary>
    internal enum TypeOfInputString
    {
        FormulaOrSST,
        Description,
        Link,
        NullTerminated
    }
}
