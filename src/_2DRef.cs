namespace Docs.Excel
{
	/// <summary>
	/// Value of a cell range on the formula evaluation stack: the cell values of the range, row
	/// by row, in a fixed number of slots.
	/// </summary>
	internal class _2DRef
	{
		private object[] values;

		/// <summary>
		/// Creates a range value with count empty (null) slots.
		/// </summary>
		public _2DRef(int count)
		{
			values = new object[count];
		}

		/// <summary>
		/// Number of cell values in the range.
		/// </summary>
		public int Count
		{
			get { return values.Length; }
		}

		/// <summary>
		/// Cell value at the zero-based position, counted row by row.
		/// </summary>
		public object this[int index]
		{
			get { return values[index]; }
			set { values[index] = value; }
		}
	}
}
