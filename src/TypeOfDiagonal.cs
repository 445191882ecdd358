namespace Docs.Excel
{
    /// <summary>
    /// Diagonal lines of a cell: 0 none, 1 down, 2 up, 3 both.
    /// </summary>
    public enum TypeOfDiagonal
    {
        None = 0,
        Down = 1,
        Up = 2,
        Both = 3
    }
}
