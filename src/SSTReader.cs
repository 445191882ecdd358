/*
 * Builds the workbook's shared string table from either a BIFF SST record or the XML
 * shared-strings part. The BIFF path reads the counts and then each string's length, flags,
 * characters, rich-text runs and extra data, moving on to the following CONTINUE records from the
 * outer stream whenever the current record runs out. The XML path creates a fresh SST on the
 * workbook, reads its count attributes, and turns every si element into an array of SSTString
 * runs, resolving run fonts through the workbook's font collection and reporting progress as items
 * are read.
 */
namespace Docs.Excel
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Xml;
    using Docs.Excel;
    using Docs.Excel.Enums;
    using Docs.Services;
    using XmlNode = Docs.Services.XmlNode;
    using XmlAttribute = Docs.Services.XmlAttribute;
    using System.Xml.Schema;

    /// <summary>
    ///  helper methods to work with other classes
    /// </summary>
    internal class SSTReader
    {
        #region Methods.......Static
        /// <summary>
        /// Reads SST part data.
        /// </summary>
        /// <param name="Biff">Biff data</param>
        /// <param name="DataStream">Data stream</param>
        /// <param name="FontCollection">Font collection</param>
        /// <returns>SST object</returns>
        public static SST ReadSST(GenericBiff Biff, System.IO.Stream DataStream,
            ExcelCellFontCollection FontCollection, ExcelWorkbook workbook)
        {
            SST sst = new SST(workbook);

            //Read SST
            try
            {
                string str;

                RichTextFormat format;

                // The SST record's own payload is read first; DataStream has to sit just after
                // this record, because each CONTINUE record is read from there once the payload is
                // used up.
                Stream dataStream = Biff.GetDataStream();
                BinaryReader reader = new BinaryReader(dataStream);
                // TotalStrings is the number of references across the workbook; TotalUniqueStrings
                // is the number of entries that follow, and it bounds the loop.
                sst.TotalStrings = reader.ReadUInt32();
                sst.TotalUniqueStrings = reader.ReadUInt32();
                for (int x = 0; x < sst.TotalUniqueStrings; x++)
                {
                    // A string may begin in the next CONTINUE record, whose payload then replaces
                    // the current stream and reader.
                    if (dataStream.Position >= dataStream.Length)
                    {
                        GenericBiff continueBiff = new GenericBiff(DataStream);
                        ContinueRecord record = new ContinueRecord(continueBiff);
                        dataStream = record.GetDataStream();
                        reader = new BinaryReader(dataStream);
                    }

                    // Each string starts with a 16-bit character count and a flag byte. Example:
                    // flags 0x0C has bit 0 clear, so one byte per character; bit 3 set, so a
                    // 16-bit run count follows; and bit 2 set, so a 32-bit size of extra data
                    // follows that.
                    ushort count = reader.ReadUInt16();

                    byte flags = reader.ReadByte();
                    bool compressedChars = (flags & 1) == 0;
                    bool extText = (flags & 4) != 0;
                    bool richString = (flags & 8) != 0;
                    ushort RichRunsCount = 0;
                    if (richString)
                    {
                        RichRunsCount = reader.ReadUInt16();
                    }
                    uint extRuns = 0;
                    if (extText)
                    {
                        extRuns = reader.ReadUInt32();
                    }

                    // Reading a string
                    str = "";
                    for (ushort i = 0; i < count; i++)
                    {
                        // When characters continue into a new record, that record starts with its
                        // own flag byte, and its bit 0 alone sets the width of the remaining
                        // characters, so a string can change width part way.
                        if (dataStream.Position >= dataStream.Length)
                        {
                            GenericBiff continueBiff = new GenericBiff(DataStream);
                            ContinueRecord record = new ContinueRecord(continueBiff);
                            dataStream = record.GetDataStream();
                            reader = new BinaryReader(dataStream);
                            compressedChars = (reader.ReadByte() & 1) == 0;
                        }

                        if (compressedChars)
                        {
                            // One-byte characters map to code points 0 to 255; two-byte ones are
                            // read as UTF-16 units.
                            str += Convert.ToChar(reader.ReadByte());
                        }
                        else
                        {
                            str += Convert.ToChar(reader.ReadUInt16());
                        }
                    }

                    // reading of format
                    format = new RichTextFormat(RichRunsCount);
                    // Each rich-text run is a pair of 16-bit values: the character index where the
                    // run starts and the font index used from there.
                    for (int k = 0; k < RichRunsCount; k++)
                    {
                        if (dataStream.Position >= dataStream.Length)
                        {
                            GenericBiff continueBiff = new GenericBiff(DataStream);
                            ContinueRecord record = new ContinueRecord(continueBiff);
                            dataStream = record.GetDataStream();
                            reader = new BinaryReader(dataStream);
                        }
                        format.CharIndexes.Add(reader.ReadUInt16());
                        format.FontIndexes.Add(reader.ReadUInt16());
                    }

                    // we use instance of ExcelCellFontCollection to set right reference in Characters
                    sst.RichStringList.Add(new RichTextString(str, format, FontCollection, null));

                    // Skipping of extended data
                    long sizeOfInformation = extRuns;
                    // The extra data is skipped rather than parsed and may span records, so each
                    // step skips what is left of the current record up to the bytes still owed.
                    // Example: 10 bytes owed with 4 left skips 4, opens the next record, then
                    // skips 6.
                    while (sizeOfInformation > 0)
                    {
                        if (dataStream.Position >= dataStream.Length)
                        {
                            GenericBiff continueBiff = new GenericBiff(DataStream);
                            ContinueRecord record = new ContinueRecord(continueBiff);
                            dataStream = record.GetDataStream();
                            reader = new BinaryReader(dataStream);
                        }
                        long diffsize = Math.Min(dataStream.Length - dataStream.Position, sizeOfInformation);
                        dataStream.Seek(diffsize, SeekOrigin.Current);
                        sizeOfInformation -= diffsize;
                    }
                }
                return sst;
            }
            catch (Exception e)
            {
                // Any failure, including running out of data or of CONTINUE records, is rethrown
                // as ExcelDataFormatException with the original inside.
                throw new ExcelDataFormatException("Invalid data of SST record.", e);
            }
        }

        /// <summary>
        /// This method read a sharedString part
        /// </summary>
        /// <param name="sstPart">The shared String</param>
        /// <param name="workbook">The excel workbook</param>
        public static void ReadSST(PackagePart sstPart, ExcelWorkbook workbook)
        {
            // A new SST replaces any earlier one before parsing, so the table holds only this
            // part's strings.
            workbook.Sst = new SST(workbook);

            XmlNode xmlNode = new XmlNode(ReaderHelper.GetChars(sstPart.PartData));

            // Reading Xml document
            while (!xmlNode.EndData)
            {
                XmlNode node = xmlNode.Next();
                // Only the first sst element is read.
                if (node.Name == "sst")
                {
                    ReadSST(node, workbook);
                    return;
                }
            }
        }
		/// <summary>
		/// This method reads sst tag.
		/// </summary>
		/// <param name="sstNode">The XmlNode that сontains information about SST part.</param>
		/// <param name="workbook">The ExcelWorkbook</param>
        private static void ReadSST(XmlNode sstNode, ExcelWorkbook workbook)
        {
            SST sst = workbook.Sst;
           
            // Reading attributes of sst node.
            ReadSSTAttributes(sstNode.Attributes, sst);

            List<SSTString[]> stringItems = new List<SSTString[]>();
            
            int currentStringIndex = 0;

            // The table's progress share is 19, split into steps of ten expected strings;
            // TotalStrings is divided as an integer, so a count of 1000 gives 19 / 100 = 0.19 per
            // event, a count of 15 gives 19 / 1 = 19, and a count up to 10 takes the whole 19 as
            // one step.
            float sharedStringsProgressCounter = 19f;
            if (sst.TotalStrings > 10)
                sharedStringsProgressCounter = 19f / (sst.TotalStrings / 10);
            
            
            while (!sstNode.EndData)
            {
                XmlNode node = sstNode.Next();
                // Items are stored in document order, the zero-based order through which cells
                // refer to shared strings.
                if (node.Name == "si")
                {
                    stringItems.Add(ReadStringItem(node, workbook));
                    currentStringIndex++;
                }

                // Checked after every child node; it is true once nine, nineteen, twenty-nine and
                // so on items have been read.
                if ((currentStringIndex + 1) % 10 == 0)
                {
                    // Raising progress event
                    workbook.OnProgress(sharedStringsProgressCounter);                  
                }
            }

            // The array is set once, after all items have been read.
            sst.SSTStrings = stringItems.ToArray();
        }


        /// <summary>
        /// This method parses attributes of sst node in xml document
        /// </summary>
        /// <param name="attributes">The attributes of sst node in document</param>
        /// <param name="sst">The out parametr</param>
        private static void ReadSSTAttributes(XmlAttribute[] attributes, SST sst)
        {
            // count and uniqueCount must be unsigned integers or the read stops; a missing
            // attribute leaves the SST's current value.
            for (int i = 0; i < attributes.Length; i++)
            {
                if (attributes[i].Name == "count")
                {
                    if (!uint.TryParse(attributes[i].Value, out sst.TotalStrings))
                    {
                        throw new ExcelDataFormatException("Incorrect value of \"count\" attribute of sst tag. Value of \"count\" - attribute = " + attributes[i].Value + ".");
                    }
                }

                if (attributes[i].Name == "uniqueCount")
                {
                    if (!uint.TryParse(attributes[i].Value, out sst.TotalUniqueStrings))
                    {
                        throw new ExcelDataFormatException("Incorrect value of \"uniqueCount\" attribute of sst tag. Value of \"uniqueCount\" - attribute = " + attributes[i].Value + ".");
                    }
                }
            }
        }
        /// <summary>
        /// This method reads a string item node in xml document.
        /// </summary>
        /// <param name="stringItemNode">The XmlNode that contains information about string item.</param>
        /// <param name="workbook">The excel workbook</param>
        /// <returns>Parts of the string item</returns>
        internal static SSTString[] ReadStringItem(XmlNode stringItemNode, ExcelWorkbook workbook)
        {
            List<SSTString> list = new List<SSTString>();
            while (!stringItemNode.EndData)
            {
                XmlNode node = stringItemNode.Next();

                // A rich item is a sequence of r runs, each with its own font; a plain item is a
                // single t element with font 0. Other children are ignored.
                if (node.Name == "r")
                {

                    list.Add(ReadText(node, workbook));
                }
                else if (node.Name == "t")
                {
                    list.Add(new SSTString(node.text.ToCharArray(), 0));
                }
            }

            return list.ToArray();
        }


        /// <summary>
        /// This method reads text node in xml document.
        /// </summary>
        /// <param name="textNode">The XmlNode that contains information about part of string.</param>
        /// <param name="workbook">The excel workbook</param>
        /// <returns>Writed SSTString</returns>
        private static SSTString ReadText(XmlNode textNode, ExcelWorkbook workbook)
        {
            // A run without rPr keeps font 0, and if it has several t elements only the last one's
            // text is kept.
            string str = "";
            int fontId = 0;
            while (!textNode.EndData)
            {
                XmlNode node = textNode.Next();

                if (node.Name == "rPr")
                {
                    //add style to font id collection 
                    fontId = workbook.Fonts.AddFont(FontReader.Read(node), true);
                }
                else if (node.Name == "t")
                {
                    str = node.text;
                }
            }

            return new SSTString(str.ToCharArray(), fontId);
        }
        #endregion
    }
}
