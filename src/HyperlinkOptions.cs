namespace Docs.Excel
{
    /// <summary>
    /// Option flags of a hyperlink object ([MS-OSHARED] Hyperlink Object).
    /// </summary>
    internal class HyperlinkOptions
    {
        /// <summary>
        /// hlstmfHasMoniker: the link has a target (URL or file).
        /// </summary>
        internal const int HasMoniker = 0x0001;

        /// <summary>
        /// hlstmfHasLocationStr: the link has a text mark (a place in the target or this workbook).
        /// </summary>
        internal const int HasLocation = 0x0008;

        /// <summary>
        /// hlstmfHasDisplayName: the link has a description.
        /// </summary>
        internal const int HasDisplayName = 0x0010;

        /// <summary>
        /// hlstmfHasFrameName: the link has a target frame name.
        /// </summary>
        internal const int HasFrameName = 0x0080;

        /// <summary>
        /// hlstmfMonikerSavedAsStr: the target is stored as a string, not as a moniker.
        /// </summary>
        internal const int MonikerSavedAsString = 0x0100;

        private int flags;

        public HyperlinkOptions(int flags)
        {
            this.flags = flags;
        }

        /// <summary>
        /// True when the link has no target, as for a link to a place in this workbook.
        /// </summary>
        public bool HasNoLink
        {
            get { return (flags & HasMoniker) == 0; }
        }

        /// <summary>
        /// True when the link has a text mark.
        /// </summary>
        public bool HasTextMark
        {
            get { return (flags & HasLocation) != 0; }
        }
    }
}
