using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Header or footer of a worksheet. Three texts are kept: the default text (odd pages, and all
    /// pages unless told otherwise), the even-page text and the first-page text. The even and
    /// first texts are used only while IsDifferentOddEven and IsDifferentFirst are set; otherwise
    /// EvenPage and FirstPage give the default text. The texts use the header/footer codes of the
    /// file format (&amp;L, &amp;C, &amp;R, &amp;P, ...).
    /// </summary>
    public class ExcelHeaderFooter
    {
        #region Internal fields
        private bool isHeader;
        private string defaultString;
        private string evenPageString;
        private string firstPageString;
        private bool isDifferentFirst;
        private bool isDifferentOddEven;
        #endregion

        #region Constructors
        /// <summary>
        /// An empty header (isHeader true) or footer of the worksheet.
        /// </summary>
        internal ExcelHeaderFooter(ExcelWorksheet worksheet, bool isHeader)
        {
            this.isHeader = isHeader;
            defaultString = "";
            evenPageString = "";
            firstPageString = "";
            isDifferentFirst = false;
            isDifferentOddEven = false;
        }

        /// <summary>
        /// A copy of the prototype for another worksheet.
        /// </summary>
        internal ExcelHeaderFooter(ExcelWorksheet worksheet, ExcelHeaderFooter prototype)
        {
            isHeader = prototype.isHeader;
            defaultString = prototype.defaultString;
            evenPageString = prototype.evenPageString;
            firstPageString = prototype.firstPageString;
            isDifferentFirst = prototype.isDifferentFirst;
            isDifferentOddEven = prototype.isDifferentOddEven;
        }

        /// <summary>
        /// Reads a HEADER (0x0014) or FOOTER (0x0015) record. Its body is one unicode string:
        /// 16-bit character count, option byte, characters. The text becomes the default text.
        /// </summary>
        internal ExcelHeaderFooter(ExcelWorksheet worksheet, GenericBiff biff)
            : this(worksheet, biff.Id == (short)TypeofRecord.Header)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                int length = reader.ReadUInt16();
                defaultString = StringFactory.ReadComplexString(reader, length);
            }
            catch (System.Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of Header/Footer record.", ex);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// True for a header, false for a footer.
        /// </summary>
        public bool IsHeader
        {
            get { return isHeader; }
        }

        /// <summary>
        /// True when any page gets a text.
        /// </summary>
        public bool HasHeaderFooter
        {
            get { return OddPage.Length > 0 || EvenPage.Length > 0 || FirstPage.Length > 0; }
        }

        /// <summary>
        /// The first page has a text of its own (FirstPageString).
        /// </summary>
        public bool IsDifferentFirst
        {
            get { return isDifferentFirst; }
            set { isDifferentFirst = value; }
        }

        /// <summary>
        /// Even pages have a text of their own (EvenPageString).
        /// </summary>
        public bool IsDifferentOddEven
        {
            get { return isDifferentOddEven; }
            set { isDifferentOddEven = value; }
        }

        /// <summary>
        /// The default text, used for odd pages and for every page without a text of its own.
        /// </summary>
        public string DefaultString
        {
            get { return defaultString; }
            set { defaultString = value; }
        }

        /// <summary>
        /// The even-page text, used while IsDifferentOddEven is set.
        /// </summary>
        public string EvenPageString
        {
            get { return evenPageString; }
            set { evenPageString = value; }
        }

        /// <summary>
        /// The first-page text, used while IsDifferentFirst is set.
        /// </summary>
        public string FirstPageString
        {
            get { return firstPageString; }
            set { firstPageString = value; }
        }

        /// <summary>
        /// The text printed on odd pages.
        /// </summary>
        public string OddPage
        {
            get { return defaultString; }
        }

        /// <summary>
        /// The text printed on even pages.
        /// </summary>
        public string EvenPage
        {
            get { return isDifferentOddEven ? evenPageString : defaultString; }
        }

        /// <summary>
        /// The text printed on the first page.
        /// </summary>
        public string FirstPage
        {
            get { return isDifferentFirst ? firstPageString : defaultString; }
        }
        #endregion
    }
}
