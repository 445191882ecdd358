using System;
using System.Text;
namespace Docs.Excel
{
	internal struct Format
	{
		public short FormatIndex;
		public short Length;
		public string FormatString;
		public Format(string FormatStr, int Index)
		{
			this.FormatIndex = (short)Index;
			// The length is cut to a short.
			this.Length = (short)FormatStr.Length;
			this.FormatString = FormatStr;
		}
		public string CreateTagNumFmt()
		{
			StringBuilder stringBuilder = new StringBuilder();
			string[] array = new string[5];
			array[0] = "<numFmt numFmtId=\"";
			array[1] = this.FormatIndex.ToString();
			array[2] = "\" formatCode=\"";
			array[3] = this.XmlValidateString();
			array[4] = "\" />";
			stringBuilder.Append(string.Concat(array));
			return stringBuilder.ToString();
		}
		private string XmlValidateString()
		{
			// The ampersand is replaced first so the entities added next are not escaped a second
			// time.
			string result = this.FormatString.Replace("&", "&amp;");
			result = result.Replace("\"", "&quot;");
			result = result.Replace("<", "&lt;");
			return result.Replace(">", "&gt;");
		}
	}
}
