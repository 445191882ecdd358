/*
 * Reads and writes an Index record: two row bounds between reserved ints, then one 32-bit DBCell
 * offset per entry.
 */
using System;
using System.IO;
namespace Docs.Excel
{
	internal struct Index
	{
		private int Reserved;
		public int FirstRow;
		public int LastRow;
		public int[] OffsetInDBCell;
		public Index(GenericBiff Biff)
		{
			try
			{
				Stream input = new MemoryStream(Biff.Data);
				BinaryReader binaryReader = new BinaryReader(input);
				this.Reserved = binaryReader.ReadInt32();
				this.FirstRow = binaryReader.ReadInt32();
				this.LastRow = binaryReader.ReadInt32();
				this.Reserved = binaryReader.ReadInt32();
				// Every remaining 4 bytes is one offset. 28 bytes of data leave 12 after the fixed
				// 16, giving 3 offsets.
				int count = (int)(input.Length - input.Position) / 4;
				this.OffsetInDBCell = new int[count];
				for (int i = 0; i < count; i++)
				{
					this.OffsetInDBCell[i] = binaryReader.ReadInt32();
				}
			}
			catch (Exception innerException)
			{
				// Any read failure, such as data shorter than 16 bytes, is rethrown with the
				// original exception inside.
				throw new ExcelDataFormatException("Invalid data of Index record.", innerException);
			}
		}
		public Index(int Firstrow, int Lastrow, int NumberDBCell)
		{
			this.FirstRow = Firstrow;
			this.LastRow = Lastrow;
			this.OffsetInDBCell = new int[NumberDBCell];
			this.Reserved = 0;
		}
		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)523);
			// The body length is 16 fixed bytes plus 4 per offset, so 3 offsets give 28.
			writer.NotCryptedWrite((short)(16 + 4 * this.OffsetInDBCell.Length));
			writer.Write(this.Reserved);
			writer.Write(this.FirstRow);
			writer.Write(this.LastRow);
			writer.Write(this.Reserved);
			for (int i = 0; i < this.OffsetInDBCell.Length; i++)
			{
				writer.PendingWrite(4);
			}
		}
	}
}
