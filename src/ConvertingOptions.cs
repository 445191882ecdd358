/*
 * Holds the settings that steer a conversion: snippet output, grid display, picture saving mode,
 * file name and base path. New instances start with no snippet, the grid shown,
 * SavePictureMode.None and an empty file name.
 */
using System;

namespace Docs.Excel
	{
	public class ConvertingOptions
		{
		internal ConvertingOptions()
			{
			this.snippet = false;
			this.showGrid = true;
			this.savePictureMode = SavePictureMode.None;
			this.fileName = String.Empty;
			}

		internal bool snippet;

		internal bool showGrid;

		internal SavePictureMode savePictureMode;

		internal string fileName;

		/// <summary>
		/// Static, so setting BasePath through any instance changes it for all of them.
		/// </summary>
		internal static string basePath;

		public string BasePath
			{
			get
				{
				return basePath;
				}
			set
				{
				basePath = value;
				}
			}

		public bool Snippet
			{
			get
				{
				return this.snippet;
				}
			set
				{
				this.snippet = value;
				}
			}

		public bool ShowGrid
			{
			get
				{
				return this.showGrid;
				}
			set
				{
				this.showGrid = value;
				}
			}

		public SavePictureMode SavePictureMode
			{
			get
				{
				return this.savePictureMode;
				}
			set
				{
				this.savePictureMode = value;
				}
			}
		}
	}
