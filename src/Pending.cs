/*
 * Pairs an offset with a byte array and holds no logic of its own.
 */
namespace Docs.Excel
	{
	internal struct Pending
		{
		public int offset;
		public byte[] encryptBytes;
		public Pending(int offset, byte[] encryptBytes)
			{
			this.offset = offset;
			this.encryptBytes = encryptBytes;
			}
		}
	}
