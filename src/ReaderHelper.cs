/*
 * Static helpers used while loading workbooks: decoding part bytes into characters for the XML
 * node reader, telling URLs from file paths, checking that a file exists, and opening a file or a
 * downloaded URL as a stream.
 */
namespace Docs.Excel
{
    using System;
    using System.IO;
    using System.Net;

	/// <summary>
	/// This class give helper methods to make loading of Excel data.
	/// </summary>
	internal class ReaderHelper
	{
		#region Methods.......Static...helpers for loading
		/// <summary>
		/// This method converts byte array into char array using stream reader.
		/// </summary>
		/// <param name="data">Initialized byte array</param>
		/// <returns>Converted char array</returns>
		public static char[] GetChars(byte[] data)
		{
			// StreamReader picks the encoding from a byte-order mark and otherwise decodes as
			// UTF-8, so the byte count is an upper bound on the number of chars.
			StreamReader reader = new StreamReader(new MemoryStream(data));
			char[] charArray = new char[reader.BaseStream.Length];
			// A byte-order mark or a multi-byte character gives fewer chars than bytes; the
			// unused tail would be read as more elements after the root one.
			Array.Resize(ref charArray, reader.ReadBlock(charArray, 0, charArray.Length));
			reader.Close();
			return charArray;
		}

		/// <summary>
		/// This method cheks that file name is url.
		/// </summary>
		/// <param name="fileName">Checked file name</param>
		/// <returns>Result of checking</returns>
		public static bool CheckFileNameIsURL(String fileName)
		{
			string[] pathDividedByServerNames;
			char[] urlSplitterChars = {'/'};
			pathDividedByServerNames = fileName.Split(urlSplitterChars);

			if(pathDividedByServerNames.Length > 2)
			{
				string protocol = pathDividedByServerNames[0].ToLower();

				// ToLower makes the scheme test case-insensitive; file: and any other scheme count
				// as not a URL.
				if(protocol == "ftp:" || protocol == "http:" || protocol == "https:")
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// This method checks a string that may contain path or not.
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <returns>True if file exist or false</returns>
		public static bool CheckPathOfFileName(String fileName)
		{
			// Unlike TryPathIsFileName, this throws ArgumentException for a blank name or a
			// missing file, so it never returns false.
			if(fileName == null || fileName.Trim() == String.Empty)
			{
				throw new ArgumentException("This path incorrect!");
			}

			if(!File.Exists(fileName))
			{
                throw new ArgumentException("Can't open the file. File \"" + fileName + "\" doesn't exist. Please check the path again.");
			}

			return true;
		}
		
        
        
        /// <summary>
		/// This method checks a string that may contain path or not.
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <returns>True if file exist or false</returns>
		public static bool TryPathIsFileName(String fileName)
		{
			// Same checks as CheckPathOfFileName, but it returns false instead of throwing.
			if(fileName == null || fileName.Trim() == String.Empty)
			{
                return false;
			}

            if (!File.Exists(fileName))
            {
                return false;
            }

			return true;
		}

		/// <summary>
		/// This method createS a file stream
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <returns>File stream</returns>
		public static Stream CreateFileStream(string fileName)
		{
			// FileShare.ReadWrite lets the file be read while another process has it open for
			// writing; the caller owns the returned stream.
			FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			if(stream.Length == 0)
			{
				throw new ArgumentException("The file is empty.");
			}
			return stream;
		}


		/// <summary>
		/// This method create an URL stream
		/// </summary>
		/// <param name="xlsUrlAddress">The name of the file</param>
		/// <returns>Url stream</returns>
		public static Stream CreateURLStream(Uri xlsUrlAddress)
		{
			// The whole download is held in memory, and an empty response throws
			// ArgumentException.
			WebClient client = new WebClient();
			MemoryStream xlsStream = new MemoryStream(client.DownloadData(xlsUrlAddress));
			if(xlsStream.Length == 0)
			{
				throw new ArgumentException("Incorrect URL or remote address!");
			}
			return xlsStream;
		}
		#endregion
	}
}
