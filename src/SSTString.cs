/*
 * Holds the characters of a shared string together with a font index.
 */
namespace Docs.Excel
	{
	internal class SSTString
		{
		public char[] StringChars;

		public int FontInd;

		public SSTString(char[] stringChars, int fontInd)
			{
			this.StringChars = stringChars;
			this.FontInd = fontInd;
			}
		}
	}
