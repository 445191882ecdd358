/*
 * Reads a sheet's column breaks and row breaks into arrays, from either a BIFF record or an XML
 * break element. The BIFF forms read a 16-bit count and let each break type parse its own entry
 * from a shared BinaryReader, turning any failure into ExcelDataFormatException. The XML forms
 * read the count attribute and then make one break for each child carrying an id attribute,
 * keeping no more than count of them.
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

	/// <summary>
	/// This class reads page breaks from BIFF data.
	/// </summary>
	internal class PageBreakReader
	{
		#region Methods.......Static
		/// <summary>
		/// Reads page breaks of vertical kind from BIFF data.
		/// </summary>
		/// <param name="biff">BIFF data</param>
		/// <returns>Readed page break collection</returns>
		public static VerticalPageBreak[] ReadVerticalPageBreaks(GenericBiff biff)
		{
			try
			{
				// Layout: a little-endian 16-bit count, then that many entries back to back, each
				// consumed by the VerticalPageBreak constructor, which has to leave the reader at
				// the start of the next entry.
				MemoryStream dataStream = new MemoryStream(biff.Data);
				BinaryReader reader = new BinaryReader(dataStream);
				int y, numberBreaks;
				VerticalPageBreak[] pageBreaks;
				// The count is signed, so a negative value makes the array allocation fail, and
				// data shorter than the count runs a read past the end; both end in the exception
				// below, with the original as inner exception.
				numberBreaks = reader.ReadInt16();
				pageBreaks = new VerticalPageBreak[numberBreaks];
				for (y = 0; y < numberBreaks; y++)
				{
					pageBreaks[y] = new VerticalPageBreak(reader);
				}

				return pageBreaks;
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of VerticalPageBreakCollection.", e);
			}
		}
		
		/// <summary>
		/// Reads a page breaks from XmlNode.
		/// </summary>
		/// <param name="tag_colBreaks">The XmlNode that сontains Pagebreaks.</param>
		/// <returns>Vertical pagebreak array</returns>
        public static VerticalPageBreak[] ReadVerticalPageBreaks(XmlNode tag_colBreaks)
        {
            // Stays 0 when the element has no count attribute, and then every break read below is
            // dropped.
            int countPagebreaks = 0;

            // Read count attribute.
            XmlAttribute[] myAttributes = tag_colBreaks.Attributes;

            for (int i = 0; i < myAttributes.Length; i++)
            {
                if (myAttributes[i].Name == "count")
                {
                    // A count that is not a whole number stops the read with
                    // ExcelDataFormatException.
                    if (!int.TryParse(myAttributes[i].Value, out countPagebreaks))
                    {
                        throw new ExcelDataFormatException("Incorrect value of r - attribute. Value of r - attribute = " + myAttributes[i].Value + ".");
                    }
                }
            }

            List<VerticalPageBreak> readedPageBreaks = new List<VerticalPageBreak>();

            // Each child node is taken in turn; children without an id attribute add nothing.
            while (!tag_colBreaks.EndData)
            {
                XmlNode node = tag_colBreaks.Next();

                myAttributes = node.Attributes;

                VerticalPageBreak itemOfPageBreak;
                for (int i = 0; i < myAttributes.Length; i++)
                {
                    if (myAttributes[i].Name == "id")
                    {
                        itemOfPageBreak = new VerticalPageBreak();
                        itemOfPageBreak.LastRow = -1;
                        // The id is the column index; a non-numeric id throws ExcelIndexException
                        // even when the break would be dropped for exceeding count.
                        if (!int.TryParse(myAttributes[i].Value, out itemOfPageBreak.indOfColumn))
                        {
                            throw new ExcelIndexException("Incorrect column index of vertical page break.");
                        }

                        // Breaks past the declared count are parsed but not kept; count 2 with
                        // three children keeps the first two in document order.
                        if (readedPageBreaks.Count < countPagebreaks)
                        {
                            readedPageBreaks.Add(itemOfPageBreak);
                        }
                    }
                }
            }

            return readedPageBreaks.ToArray();
        }


		/// <summary>
		/// Reads page breaks of horizontal kind from BIFF data.
		/// </summary>
		/// <param name="biff">BIFF data</param>
		/// <returns>Readed page break collection</returns>
		public static HorizontalPageBreak[] ReadHorizontalPageBreaks(GenericBiff biff)
		{
			try
			{
				MemoryStream dataStream = new MemoryStream(biff.Data);
				BinaryReader reader = new BinaryReader(dataStream);
				int y, numberBreaks;
				HorizontalPageBreak[] pageBreaks;
				// Same layout as the vertical record: a signed 16-bit count, then entries read by
				// the HorizontalPageBreak constructor.
				numberBreaks = reader.ReadInt16();
				pageBreaks = new HorizontalPageBreak[numberBreaks];
				for (y = 0; y < numberBreaks; y++)
				{
					pageBreaks[y] = new HorizontalPageBreak(reader);
				}

				return pageBreaks;
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of HorizontalPageBreakCollection.", e);
			}
		}
				
		/// <summary>
		/// Reads a page breaks from XmlNode.
		/// </summary>
		/// <param name="tag_rowBreaks">The XmlNode that сontains Pagebreaks.</param>
		/// <returns>Horizontal pagebreak array</returns>
        public static HorizontalPageBreak[] ReadHorizontalPageBreaks(XmlNode tag_rowBreaks)
        {
            // As for column breaks, a missing count attribute leaves 0 and nothing is kept.
            int countPagebreaks = 0;

            // Read count attribute.
            XmlAttribute[] myAttributes = tag_rowBreaks.Attributes;

            for (int i = 0; i < myAttributes.Length; i++)
            {
                if (myAttributes[i].Name == "count")
                {
                    if (!int.TryParse(myAttributes[i].Value, out countPagebreaks))
                    {
                        throw new ExcelDataFormatException("Incorrect value of r - attribute. Value of r - attribute = " + myAttributes[i].Value + ".");
                    }
                }
            }

            List<HorizontalPageBreak> readedPageBreaks = new List<HorizontalPageBreak>();

            while (!tag_rowBreaks.EndData)
            {
                XmlNode node = tag_rowBreaks.Next();

                myAttributes = node.Attributes;

                HorizontalPageBreak itemOfPageBreak;
                for (int i = 0; i < myAttributes.Length; i++)
                {
                    if (myAttributes[i].Name == "id")
                    {
                        itemOfPageBreak = new HorizontalPageBreak();
                        itemOfPageBreak.LastColumn = 255;
                        // The id is parsed as the break's first row index; a non-numeric value
                        // throws ExcelIndexException.
                        if (!int.TryParse(myAttributes[i].Value, out itemOfPageBreak.indOfFirstRow))
                        {
                            throw new ExcelIndexException("Incorrect row index of hotizontal page break.");
                        }

                        // Breaks beyond count are dropped, keeping the earliest in document order.
                        if (readedPageBreaks.Count < countPagebreaks)
                        {
                            readedPageBreaks.Add(itemOfPageBreak);
                        }
                    }
                }
            }

            return readedPageBreaks.ToArray();
        }
		#endregion
	}
}
