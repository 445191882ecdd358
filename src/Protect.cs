/*
 * Reads the first data byte of a record: 1 turns protection on and any other value turns it off. A
 * missing or unreadable byte becomes an ExcelDataFormatException.
 */
using System;

namespace Docs.Excel
	{
	class Protect
		{
		public bool protect;

		public Protect(GenericBiff Biff)
			{
			try
				{
				if( Biff.Data[0] == 1 )
					this.protect = true;
				else
					this.protect = false;
				}
			catch( Exception e )
				{
				throw new ExcelDataFormatException("Invalid data of ColInfo record.", e);
				}
			}
		}
	}
