/*
 * Pairs an image with the MD5 hash that ImageCollection compares to find duplicates.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Docs.Excel
	{
	internal struct ExcelImage
		{
		public Image image; 

		public byte[] hash;

		public ExcelImage(Image image, byte[] md5Hash)
			{
			this.image = image;
			this.hash = md5Hash;
			}
		}
	}
