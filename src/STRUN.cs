     
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of STRUN record.
    /// </summary>
    internal struct STRUN
    {
        /// <summary>
        /// One formatting run: the character position where a font starts and that font's index,
        /// one byte each as RSTRING reads them.
        /// </summary>
        public byte firstChar;
        public byte indexFont;

        public STRUN(byte firstChar, byte indexFont)
        {
            this.firstChar = firstChar;
            this.indexFont = indexFont;
        }
    }
}
