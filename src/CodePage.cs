namespace Docs.Excel {
    /// <summary>
    /// Переводит информацию о Кодовой страниу в вид, пригодный для записи в
    /// поток Biff-8 (RECORD=42H).
    /// </summary>
    class CodePage {
        short IDCodePage;

        //Constructor
        public CodePage () {
            // 0x4B0 is 1200, the UTF-16 code page.
            IDCodePage = 0x4B0; // Unicode
        }

        // Method
        /// <summary>
        /// Записывает запись CodePage в виде байтового потока.
        /// </summary>
        public void WriteTo (WorkbookWriter writer) {
            // Record 0x42 header, then a two-byte body. The length written must stay equal to the
            // size of IDCodePage.
            writer.NotCryptedWrite ((short) 0x42); // RECORD
            writer.NotCryptedWrite ((short) 2); // LENGTH
            writer.Write (IDCodePage); // Unicode
        }
    }
}
