/*
 * Reads number formats into Format objects, either from a binary BIFF record or from XML numFmt
 * elements, and fills a FormatCollection from a numFmts element.
 */
using System;
using System.IO;

using Docs.Services;

namespace Docs.Excel
{
    class FormatReader
    {
        //Read information from the Format Record.
        public static Format Read(GenericBiff biff)
        {
            Format formatRecord = new Format();
            try
            {
                BinaryReader Reader = new BinaryReader(biff.GetDataStream());

                // The index, then a length, then a format string of that length are read in this
                // order; any failure is rethrown as ExcelDataFormatException.
                formatRecord.FormatIndex = Reader.ReadInt16();     //Index of the Format Record.
                formatRecord.Length = Reader.ReadInt16();          //Length of the string.
                formatRecord.FormatString = StringFactory.ReadComplexString(Reader, formatRecord.Length);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Format record.", e);
            }

            return formatRecord;
        }

        //Read information from the numFmt XmlNode.
        public static Format Read(XmlNode formatNode)
        {
            Format formatRecord = new Format();
            // The defaults are index 0 and "@"; Length stays 1 whatever formatCode holds.
            formatRecord.Length = 1;
            formatRecord.FormatIndex = 0;
            formatRecord.FormatString = "@";
            XmlAttribute[] formatAttributes = formatNode.Attributes;
            for (int i = 0; i < formatAttributes.Length; i++)
            {
                switch (formatAttributes[i].Name)
                {
                    case "numFmtId":
                        // numFmtId must fit Int16, so an id above 32767 throws.
                        if (!Int16.TryParse(formatAttributes[i].Value, out formatRecord.FormatIndex))
                            throw new ExcelDataFormatException("Incorrect Id of numFmt tag. Id = " + formatAttributes[i].Value + ".");
                        break;
                    case "formatCode":
                        formatRecord.FormatString = formatAttributes[i].Value;
                        break;
                    default:
                        // Only numFmtId and formatCode are accepted.
                        throw new ExcelDataFormatException("Unknown attribute " + formatAttributes[i].Name + " of numFmt tag.");
                }
            }
            return formatRecord;
        }

        //Read information from the numFmt XmlNode.
        public static void Read(XmlNode formatsNode, FormatCollection formats)
        {
            // Each child must be numFmt; the parsed formats go into the collection in document
            // order.
            while (!formatsNode.EndData)
            {
                XmlNode child = formatsNode.Next();

                if (child.Name != "numFmt")
                    throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + child.Name);

                formats.AddFormat(Read(child));
            }
        }
    }
}
