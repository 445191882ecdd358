/*
 * Holds one number format string with its index and builds the numFmt XML element for it, escaping
 * the string first.
 */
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
			this.Length = (short)FormatStr.Length;
			this.FormatString = FormatStr;
		}
		public string CreateTagNumFmt()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("<numFmt numFmtId=\"" + this.FormatIndex.ToString() + "\" formatCode=\"" + this.XmlValidateString() + "\" />");
			return stringBuilder.ToString();
		}
		private string XmlValidateString()
		{
			// The ampersand is replaced first, so the ampersands of entities added afterwards are
			// not escaped a second time.
			string result = this.FormatString.Replace("&", "&amp;");
			result = result.Replace("\"", "&quot;");
			result = result.Replace("<", "&lt;");
			return result.Replace(">", "&gt;");
		}
	}
}
