/*
 * Records a filter range as a sheet index plus an address text, both set by the first constructor.
 */
namespace Docs.Excel
	{
	internal class FilterDatabase
		{
		public int LocalSheetId;

		public string Address;

		public FilterDatabase(int localSheetId, string address)
			{
			this.LocalSheetId = localSheetId;
			this.Address = address;
			}

		public FilterDatabase(CellName cellName)
			{

			}
		}
	}
