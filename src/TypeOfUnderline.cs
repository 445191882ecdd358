namespace Docs.Excel
{
    /// <summary>
    /// Underline of a font, as in the BIFF8 FONT record.
    /// </summary>
    public enum TypeOfUnderline
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 0x21,
        DoubleAccounting = 0x22
    }
}
