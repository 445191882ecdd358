namespace Docs.Excel
{
	/// <summary>
	/// Provides methods for writing html text-align and vertical-align.
	/// </summary>
	internal class AlignmentWriter
{
		/// <summary>
		/// Converts enum TypeOfHAlignmen to string.
		/// </summary>
		/// <param name="align">TypeOfHAlignmen</param>
		/// <returns>Equivalet string.</returns>
		public static string Write(TypeOfHAlignment align)
		{
      // Both General and Left come out as left, and CenterAcross is written as plain center. Any
      // value not listed falls to the default and is written as right.
      switch (align)
      {
          case TypeOfHAlignment.Left:
          case TypeOfHAlignment.General: 
              return "text-align: left; ";
          case TypeOfHAlignment.Right: 
              return "text-align: right; ";
          case TypeOfHAlignment.Center: 
          case TypeOfHAlignment.CenterAcross: 
              return "text-align: center; ";
          case TypeOfHAlignment.Justify: 
              return "text-align: justify; ";
          default: 
              return "text-align: right; ";
      }
		}
		/// <summary>
		/// Converts enum TypeOfVAlignment to string.
		/// </summary>
		/// <param name="align">TypeOfVAlignment</param>
		/// <returns>Equivalent string.</returns>
		public static string Write(TypeOfVAlignment align)
		{
				// Justify has no CSS vertical form here, so it is written as top. Every other
				// value not listed, center included, gives middle.
				switch(align)
				{
					case TypeOfVAlignment.Top:
					case TypeOfVAlignment.Justify: return "vertical-align: top; ";
					case TypeOfVAlignment.Bottom: return "vertical-align: bottom; ";
					default: return "vertical-align: middle; ";
				}
		}
	}
}
