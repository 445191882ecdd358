namespace Docs.Excel
{
    /// <summary>
    /// Line style of a cell border: the XF line style codes of BIFF8.
    /// </summary>
    public enum TypeOfBorderLine
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantDashDot = 13
    }
}
