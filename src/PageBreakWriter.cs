/*
 * Writes the page-break records of a BIFF8 workbook stream, one method for horizontal breaks and
 * one for vertical breaks. Each record holds a count followed by three 16-bit values per break.
 */
namespace Docs.Excel
{
	internal class PageBreakWriter
	{
		public static void Write(WorkbookWriter writer, HorizontalPageBreakCollection collection)
		{
			writer.NotCryptedWrite((short)Biff8RecordType.HPAGEBREAK);
			// The record type and length go through NotCryptedWrite and the body goes through
			// Write. The length covers the 2-byte count plus 6 bytes per break, so 3 breaks give
			// 20.
			writer.NotCryptedWrite((short)((collection.pageBreaks.Count * 6) + 2));
			writer.Write((short)collection.Count);

			// Sorts the collection's own list in place before writing it.
			collection.pageBreaks.Sort();
			for (int i = 0; i < collection.pageBreaks.Count; i++)
			{
				writer.Write((short)collection.pageBreaks[i].Row);
				writer.Write((short)collection.pageBreaks[i].FirstColumn);
				writer.Write((short)collection.pageBreaks[i].LastColumn);
			}
		}

		public static void Write(WorkbookWriter writer, VerticalPageBreakCollection collection)
		{
			writer.NotCryptedWrite((short)Biff8RecordType.VPAGEBREAK);
			writer.NotCryptedWrite((short)((collection.pageBreaks.Count * 6) + 2));
			writer.Write((short)collection.pageBreaks.Count);

			collection.pageBreaks.Sort();
			for (int i = 0; i < collection.pageBreaks.Count; i++)
			{
				writer.Write((short)collection.pageBreaks[i].Column);
				writer.Write((short)collection.pageBreaks[i].FirstRow);
				writer.Write((short)collection.pageBreaks[i].LastRow);
			}
		}
	}
}
