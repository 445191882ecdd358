/*
 * Reads a window view record's options, top-left cell and zoom, and writes a fixed 18-byte record
 * whose option bits are rebuilt from the owning worksheet's view settings and the workbook's
 * active sheet.
 */
using System;
using System.IO;

namespace Docs.Excel
	{
	internal class Window2
	{
		internal ExcelWorksheet parentWorksheet;
		internal int zoom;
		internal int option;
		internal int rowIndex;
		internal int columnIndex;

		public Window2(GenericBiff Biff)
		{
			try
			{
				System.IO.Stream memoryStream  = new System.IO.MemoryStream(Biff.Data);
				System.IO.BinaryReader binaryReader	= new System.IO.BinaryReader(memoryStream);
				
				option = binaryReader.ReadInt16();
				rowIndex = binaryReader.ReadInt16();
				columnIndex = binaryReader.ReadInt16();
				// Six bytes are skipped between columnIndex and zoom.
				binaryReader.ReadBytes(6);
				zoom = binaryReader.ReadInt16();
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Label record.",e);
			}
		}

		public Window2(ExcelWorksheet worksheet)
		{
			parentWorksheet = worksheet;
		}


		public Window2(ExcelWorksheet worksheet, Window2 prototip)
		{
			parentWorksheet = worksheet;
			option = prototip.option;
			rowIndex = prototip.rowIndex;
			columnIndex = prototip.columnIndex;
			zoom = prototip.zoom;
		}

		public void WriteTo(WorkbookWriter writer)
		{
			// The written options ignore any value that was read. For example, grid lines,
			// headings and the active sheet give 0xB0+0x2+0x4+0x600 = 0x6B6. This needs
			// parentWorksheet, which the record-data constructor leaves unset.
			option = 0xB0;
			if(parentWorksheet._ViewOptions.showGridLines == 1) option += 0x2;
			if(parentWorksheet._ViewOptions.showHeadings == 1) option += 0x4;
			if(parentWorksheet._ViewOptions.panes.isFrozen) 
			{
				option += 0x08;
				option += 0x100;
			}
			if(parentWorksheet.WorksheetNumber == parentWorksheet.ParentWbook.Options.ActiveWorksheet)
			{
				option += 0x200;
				option += 0x400;
			}
			if(parentWorksheet._ViewOptions.rightToLeft == 1) option += 0x40;
			
			writer.NotCryptedWrite((short)0x023E);
			writer.NotCryptedWrite((short)18);
			// Fields of two, four, two, four, two and four bytes make up the declared 18, and the
			// top-left row and column are written as zero.
			writer.Write((short)option);
			writer.Write((int)0);
			writer.Write((short)0x40);
			writer.Write((int)0);
			writer.Write((short)parentWorksheet._ViewOptions.zoom);
			writer.Write((int)0);
		}
		}
}
