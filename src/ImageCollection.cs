/*
 * Stores each of a workbook's images once. AddImage hashes the image's JPEG encoding with MD5 and
 * returns the index of a stored image with an equal hash, or appends the new image and returns its
 * index. Indexes are list positions, so RemoveAt shifts the index of every later image down by
 * one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace Docs.Excel
	{
	internal class ImageCollection
		{
		public ExcelImage this[int index]
			{
			get
				{
				return imageList[index];
				}
			}

		private List<ExcelImage> imageList;

		public int Count
			{
			get
				{
				return imageList.Count;
				}
			}

		private ExcelWorkbook workbook;

		public ImageCollection(ExcelWorkbook workbook)
			{
			this.workbook = workbook;
			imageList = new List<ExcelImage>();
			}

		public int AddImage(Image newImage)
			{
			MD5 md5 = MD5.Create();

			MemoryStream ms = new MemoryStream();
			newImage.Save(ms, ImageFormat.Jpeg);
			ExcelImage image = new ExcelImage(newImage, md5.ComputeHash(ms.ToArray(), 0, (int)ms.Length));

			for( int i = 0; i < imageList.Count; i++ )
				if( Compare(image.hash, imageList[i].hash) )
					return i;

			imageList.Add(image);
			return imageList.Count - 1;
			}

		/// <summary>
		/// Compares only the first a1.Length bytes; MD5 hashes are always 16 bytes, so both arrays
		/// have the same length here.
		/// </summary>
		private bool Compare(byte[] a1, byte[] a2)
			{
			for( int i = 0; i < a1.Length; i++ )
				if( a1[i] != a2[i] )
					return false;

			return true;
			}

		public void RemoveAt(int index)
			{
			imageList.RemoveAt(index);
			}
		}
	}
