namespace Docs.Excel
	{
	/// <summary>
	/// Contains data of main window of application.
	/// </summary>
	internal class Window1
		{
		/// <summary>
		/// Data of record.
		/// </summary>
		private byte[] Data;

		/// <summary>
		/// Create by data.
		/// </summary>
		/// <param name="Biff"></param>
		public Window1(GenericBiff Biff)
		{
			Data=Biff.Data;
		}
		/// <summary>
		/// Create with default data.
		/// </summary>
		public Window1()
		{
			// Default 18-byte payload, written unchanged by WriteTo.
			Data=new byte[18]{0xE0,0x01,0x2D,0,0x5B,0x3B,0xF8,0x25,0x38,0,0,0,0,0,1,0,0x58,0x02};
		}
		/// <summary>
		/// Write record in workbook
		/// </summary>
		/// <param name="writer">Workbook writer.</param>
		public void WriteTo(WorkbookWriter writer)
		{
			// Type 0x3D, then the payload length as a 16-bit value.
			writer.NotCryptedWrite((short)0x3D);
			writer.NotCryptedWrite((short)Data.Length);
			writer.Write(Data);
		}
	}
}
