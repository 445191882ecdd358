/*
 * Unpacks a row record's option word into separate flag bytes and rebuilds it for writing, where
 * the formatted bit follows the XF index.
 */
namespace Docs.Excel
	{
	/// <summary>
	/// Option flags of a row.
	/// </summary>
	internal class RowOptionFlags
		{
		private byte outlineLevel;
		private byte collapsed;
		private byte zeroHeight;
		private byte unsynced;
		private byte formatted;
		
		public RowOptionFlags(short options)
			{
			// Bits 0–2 hold the outline level; bit 3 and bits above 7 are dropped, so 320 (0x140)
			// keeps only unsynced.
			outlineLevel=(byte)(options & 7);
			collapsed=  (byte)((options & 16)>>4);
			zeroHeight= (byte)((options & 32)>>5);
			unsynced=   (byte)((options & 64)>>6);
			formatted=  (byte)((options & 128)>>7);
			}

		public short GetOption(int IndXF)
			{
			// Starts at 2, or 3 for any XF index but 15, then shifts six places in all: index 15
			// with no flags gives 0x100, and index 20 with unsynced gives 0x1C0.
			int res=2;
			if (IndXF==15) res<<=1;
			else res=(res|1)<<1;
			res=(res|unsynced)<<1;
			res=(res|zeroHeight)<<1;
			res=(res|collapsed)<<4;
			res|=outlineLevel;
			return (short)res;
			}

		public byte OutlineLevel
			{
			get
				{
				return outlineLevel;
				}
			set
				{
				outlineLevel=value;
				}
			}

		public bool Collapsed
			{
			get
				{
				if (collapsed!=1) return false;
				return true;
				}
			set
				{
				collapsed=(byte)(value?1:0);
				}
			}

		public bool ZeroHeight
			{
			get
				{
				if (zeroHeight!=1) return false;
				return true;
				}
			set
				{
				zeroHeight=(byte)(value?1:0);
				}
			}

		public bool Unsynced
			{
			get
				{
				if (unsynced!=1) return false;
				return true;
				}
			set
				{
				unsynced=(byte)(value?1:0);
				}
			}

		public bool Formatted
			{
			get
				{
				if (formatted!=1)  return false;
				return true;
				}
			set
				{
				formatted=(byte)(value?1:0);
				}
			}
		}
	}
