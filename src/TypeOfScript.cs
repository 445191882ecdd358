namespace Docs.Excel
{
    /// <summary>
    /// Escapement of a font, as in the BIFF8 FONT record.
    /// </summary>
    public enum TypeOfScript
    {
        None = 0,
        Superscript = 1,
        Subscript = 2
    }
}
