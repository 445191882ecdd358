/*
 * Implements the RC4 stream cipher. Init schedules the 256-byte state from a key, KeyItem yields
 * the next keystream byte, Encode XORs its input with the keystream, and Skip discards keystream
 * bytes. Because XOR is its own inverse, the same keystream position both encodes and decodes.
 */
namespace Docs.Excel
	{
	internal class RC4
		{
		private byte[] S = new byte[256];

		private int x;

		private int y;

		public RC4(byte[] key)
			{
			Init(key);
			}

		public void Init(byte[] key)
			{
			// An empty key makes the modulo below throw DivideByZeroException.
			int keyLength = key.Length;
			for( int i = 0; i < 256; i++ )
				S[i] = (byte)i;

			int j = 0;
			for( int i = 0; i < 256; i++ )
				{
				j = (j + S[i] + key[i % keyLength]) % 256;
				Swap(S, i, j);
				}
			}

		private void Swap(byte[] array, int index1, int index2)
			{
			byte tmp = array[index1];
			array[index1] = array[index2];
			array[index2] = tmp;
			}

		public byte KeyItem()
			{
			x = (x + 1) % 256;
			y = (y + S[x]) % 256;
			Swap(S, x, y);
			return S[(S[x] + S[y]) % 256];
			}

		public byte[] Encode(byte[] input)
			{
			int dataLen = input.Length;

			byte[] data = new byte[dataLen];
			for( int i = 0; i < dataLen; i++ )
				data[i] = (byte)(input[i] ^ KeyItem());

			return data;
			}

		public void Skip(int length)
			{
			for( int i = 0; i < length; i++ )
				KeyItem();
			}
		}
	}
