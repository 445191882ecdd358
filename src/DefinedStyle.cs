using System;
using System.IO;

namespace Docs.Excel
	{
	/// <summary>
	/// Style record, kept as raw data.
	/// </summary>
	internal class DefinedStyle
		{
		/// <summary>
		/// Data of record.
		/// </summary>
		private byte[] Data;
		/// <summary>
		/// Initialize record.
		/// </summary>
		/// <param name="Biff">Generic Biff object.</param>
		public DefinedStyle(GenericBiff Biff)
			{
			try
				{
				Data=Biff.Data;
				}
			catch(Exception e)
				{
				throw new ExcelDataFormatException("Invalid data of DefinedStyle record.",e);
				}
			}
		/// <summary>
		/// Create stream for writing.
		/// </summary>
		/// <returns>Stream.</returns>
		public MemoryStream GetStream()
			{
			MemoryStream stream=new MemoryStream();
			BinaryWriter writer=new BinaryWriter(stream);
			// Header is type 0x293 and a 16-bit payload length, then the payload. A 6-byte payload
			// gives 10 bytes in total.
			writer.Write((short)0x293);
			writer.Write((short)Data.Length);
			writer.Write(Data);
			// Rewound so the caller reads from the start.
			stream.Seek(0,SeekOrigin.Begin);
			return stream;
			}
		/// <summary>
		/// Write record in workbook
		/// </summary>
		/// <param name="writer">Workbook writer.</param>
		/// <returns></returns>
		public long WriteTo(WorkbookWriter writer)
			{
			// Header goes through NotCryptedWrite and the payload through Write. The returned
			// length includes the 4 header bytes.
			writer.NotCryptedWrite((short)0x293);
			writer.NotCryptedWrite((short)Data.Length);
			writer.Write(Data);
			return StreamLength;
			}

		/// <summary>
		/// Length of current structure.
		/// </summary>
		public long StreamLength
			{
			get
				{
				return 4+Data.Length;
				}
			}
		}
	}
