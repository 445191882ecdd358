using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// HLINK record (0x01B8): a hyperlink of a cell range ([MS-XLS] 2.4.140), holding a hyperlink
    /// object as [MS-OSHARED] 2.3.7.1 defines it.
    /// </summary>
    internal class HyperlinkRecord
    {
        private static readonly byte[] UrlMonikerGuid =
        {
            0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11,
            0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B
        };

        private static readonly byte[] FileMonikerGuid =
        {
            0x03, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46
        };

        public int FirstRow;
        public int FirstCol;
        public HyperlinkOptions Options;

        /// <summary>
        /// Target of the link: a URL or file path, followed by "#" and the text mark when it has
        /// both. Null when the link has no target.
        /// </summary>
        public string Link;

        /// <summary>
        /// Place in the target or, for a link without target, in this workbook (e.g. "Sheet1!A1").
        /// </summary>
        public string TextMark;

        /// <summary>
        /// Text shown for the link; null when the record has none.
        /// </summary>
        public string Description;

        public HyperlinkRecord(GenericBiff biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(biff.GetDataStream());
                // ref8: first row, last row, first column, last column.
                FirstRow = reader.ReadUInt16();
                reader.ReadUInt16();
                FirstCol = reader.ReadUInt16();
                reader.ReadUInt16();
                reader.ReadBytes(16);   // hlinkClsid
                reader.ReadInt32();     // streamVersion
                int flags = reader.ReadInt32();
                Options = new HyperlinkOptions(flags);

                if ((flags & HyperlinkOptions.HasDisplayName) != 0)
                    Description = ReadHyperlinkString(reader);
                if ((flags & HyperlinkOptions.HasFrameName) != 0)
                    ReadHyperlinkString(reader);
                if ((flags & HyperlinkOptions.HasMoniker) != 0)
                {
                    if ((flags & HyperlinkOptions.MonikerSavedAsString) != 0)
                        Link = ReadHyperlinkString(reader);
                    else if (!ReadMoniker(reader))
                        return;
                }
                if ((flags & HyperlinkOptions.HasLocation) != 0)
                {
                    TextMark = ReadHyperlinkString(reader);
                    if (Link != null)
                        Link += "#" + TextMark;
                }
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Hyperlink record.", e);
            }
        }

        /// <summary>
        /// Reads a HyperlinkString: a character count that includes the terminating null, then
        /// the UTF-16 characters.
        /// </summary>
        private static string ReadHyperlinkString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return CutAtNull(Encoding.Unicode.GetString(reader.ReadBytes(length * 2)));
        }

        /// <summary>
        /// Reads a URL or file moniker into Link. Returns false for another kind of moniker, whose
        /// length is unknown, so nothing after it can be read.
        /// </summary>
        private bool ReadMoniker(BinaryReader reader)
        {
            byte[] clsid = reader.ReadBytes(16);
            if (SameBytes(clsid, UrlMonikerGuid))
            {
                // The byte count covers the null-terminated URL and an optional GUID, version and
                // flags after it.
                int length = reader.ReadInt32();
                Link = CutAtNull(Encoding.Unicode.GetString(reader.ReadBytes(length)));
                return true;
            }
            if (SameBytes(clsid, FileMonikerGuid))
            {
                int upLevels = reader.ReadUInt16();                                      // cAnti
                int ansiLength = reader.ReadInt32();
                string path = CutAtNull(Encoding.Default.GetString(reader.ReadBytes(ansiLength)));
                reader.ReadUInt16();                                                     // endServer
                reader.ReadUInt16();                                                     // versionNumber
                reader.ReadBytes(20);                                                    // reserved
                int unicodeSize = reader.ReadInt32();
                if (unicodeSize > 0)
                {
                    int unicodeBytes = reader.ReadInt32();
                    reader.ReadUInt16();                                                 // usKeyValue
                    path = Encoding.Unicode.GetString(reader.ReadBytes(unicodeBytes));
                }
                StringBuilder link = new StringBuilder();
                for (int i = 0; i < upLevels; i++)
                    link.Append(@"..\");
                Link = link.Append(path).ToString();
                return true;
            }
            return false;
        }

        private static string CutAtNull(string value)
        {
            int end = value.IndexOf('\0');
            return end < 0 ? value : value.Substring(0, end);
        }

        private static bool SameBytes(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}
