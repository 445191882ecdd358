/*
 * Reads the first two bytes of a record as a little-endian 16-bit hash; short or unreadable data
 * becomes an ExcelDataFormatException.
 */
using System;
using System.IO;

namespace Docs.Excel
	{
	internal class Password
		{
		public short hash;

		public Password(GenericBiff Biff)
			{
			try
				{
				BinaryReader reader = new BinaryReader(Biff.GetDataStream());
				this.hash = reader.ReadInt16();
				}
			catch( Exception e )
				{
				throw new ExcelDataFormatException("Invalid data of ColInfo record.", e);
				}
			}
		}
	}
