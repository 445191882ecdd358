/*
 * Turns a header or footer into a binary Header or Footer record, or into an XML element for the
 * odd, even or first page.
 */
namespace Docs.Excel
{
    internal class HeaderFooterWriter
    {
        public static void Write(WorkbookWriter writer, ExcelHeaderFooter headerFooter)
        {
            if (headerFooter.IsHeader)
            {
                writer.NotCryptedWrite((short)TypeofRecord.Header);
            }
            else
            {
                writer.NotCryptedWrite((short)TypeofRecord.Footer);
            }            
            // Length is 3 bytes plus 2 per character. Only the default (odd-page) text goes into
            // this record.
            writer.NotCryptedWrite((short)(headerFooter.OddPage.Length * 2 + 3));
            // The odd-page text is converted by StringFactory.GetUnicodeBytes in FormulaOrSST
            // mode.
            writer.Write((StringFactory.GetUnicodeBytes(headerFooter.OddPage, TypeOfInputString.FormulaOrSST)));
        }

        public static string Write(string type, ExcelHeaderFooter headerFooter)
        {
            string HF;
            if (headerFooter.IsHeader)
                HF = "Header";
            else
                HF = "Footer";

            // The type string picks the element: "even" on a header gives
            // <evenHeader>...</evenHeader>, and any value other than "odd" or "even" falls through
            // to the first-page element.
            if (type == "odd")
                return "<odd" + HF + ">" + WriterHelper.XmlValidateString(headerFooter.OddPage) + "</odd" + HF + ">";
            if (type == "even")
                return "<even" + HF + ">" + WriterHelper.XmlValidateString(headerFooter.EvenPage) + "</even" + HF + ">";
            return "<first" + HF + ">" + WriterHelper.XmlValidateString(headerFooter.FirstPage) + "</first" + HF + ">";
        }
    }
}
