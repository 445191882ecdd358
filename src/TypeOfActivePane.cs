namespace Docs.Excel
{
    /// <summary>
    /// Active pane of a split or frozen window, in the order of the BIFF8 pane codes.
    /// </summary>
    public enum TypeOfActivePane
    {
        BottomRight,
        TopRight,
        BottomLeft,
        TopLeft
    }
}
