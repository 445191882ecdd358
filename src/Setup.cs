/*
 * Reads and writes a page setup record and keeps only the page orientation. The reading
 * constructor treats bit 0x0002 of the 16-bit option field at data offset 10 as portrait. Both
 * writers emit record id 0x00A1 with a fixed 34-byte body whose byte 10 is set to the
 * orientation's numeric value.
 */
using System;
using System.IO;

namespace Docs.Excel
	{
	internal class Setup
		{
		public WorksheetOrientation Orientation;

		public Setup(GenericBiff biff)
			{
			try
				{
				Int16 options = BitConverter.ToInt16(biff.Data, 10);
				if( (options & 0x0002) == 0x0002 )
					this.Orientation = WorksheetOrientation.Portrait;
				else
					this.Orientation = WorksheetOrientation.Landscape;
				}
			catch( Exception e )
				{
				throw new ExcelDataFormatException("Invalid data of Setup record.", e);
				}
			}

		public Setup(WorksheetOrientation orientation)
			{
			this.Orientation = orientation;
			}

		public MemoryStream GetStream()
			{
			MemoryStream ms = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(ms);
			writer.Write((Int16)0x00A1);
			// 0x22 is 34, the length of the data array below.
			writer.Write((Int16)0x22);
			byte[] data = new byte[] { 0x01, 0x00, 100, 0x00, 0x01, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0x00,
			0x58, 0x02, 0x58, 0x02, 0x33, 0x33, 0x33, 0x33, 0x33, 0x33, 0xD3, 0x3F, 0x33, 0x33, 0x33, 0x33,
			0x33, 0x33, 0xD3, 0x3F, 0x01, 0x00 };
			data[10] = (byte)this.Orientation;
			writer.Write(data);
			// Rewound so that the caller reads the record from its start.
			ms.Seek(0, SeekOrigin.Begin);
			return ms;
			}

		public void WriteTo(WorkbookWriter writer)
			{
			// The id and length go through NotCryptedWrite and the body through Write, so the
			// header and the body take different paths in the writer.
			writer.NotCryptedWrite((short)0x00A1);
			writer.NotCryptedWrite((Int16)0x22);

			byte[] data = new byte[] { 0x01, 0x00, 100, 0x00, 0x01, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0x00,
			0x58, 0x02, 0x58, 0x02, 0x33, 0x33, 0x33, 0x33, 0x33, 0x33, 0xD3, 0x3F, 0x33, 0x33, 0x33, 0x33,
			0x33, 0x33, 0xD3, 0x3F, 0x01, 0x00 };
			data[10] = (byte)this.Orientation;

			writer.Write(data);
			}
		}
	}
