/*
 * Holds the leaves laid out in one HTML table cell and fits the cell's size to them. ContainSize
 * measures the content. Transform sets the cell to a given width and reflows the leaves when the
 * width is narrower. SetHeight then shares the cell's height back out over its leaves.
 */
namespace Docs.Excel
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using Enums;
	using Docs.Services;

	internal class HtmlCellDescriptor
	{
		#region Fields

		public List<Leaf> leafs;
		public HtmlStyle Style;
		public Size bounds;
		public bool widthIsSetsFromAttributes;
		public bool heightIsSetsFromAttributes;
		public int RowSpan;
		public int ColSpan;
		public bool ContinueRowSpan;
		public bool ContinueColSpan;
		#endregion

		#region Constructor

		public HtmlCellDescriptor() 
		{
			leafs = new List<Leaf>();
			bounds = new Size();
			widthIsSetsFromAttributes = false;
			heightIsSetsFromAttributes = false;
			this.RowSpan = 0;
			this.ColSpan = 0;
			this.ContinueRowSpan = false;
			this.ContinueColSpan = false;
		}

		/// <summary>
		/// A non-empty style width overrides the width argument and is resolved against
		/// availableWidth. A style height only sets the flag and keeps the height that was passed
		/// in.
		/// </summary>
		public HtmlCellDescriptor(int width,int height,HtmlStyle style,int availableWidth) : this()
		{
			this.bounds = new Size(width,height);
			this.Style = new HtmlStyle(style);
			if(Style.Width != string.Empty)
			{
				this.bounds.Width = Style.GetWidth(availableWidth);
				widthIsSetsFromAttributes = true;
			}
			if(Style.Height != string.Empty)
			{
				heightIsSetsFromAttributes = true;
			}
		}

		#endregion Constructor

		#region Public methods

		/// <summary>
		/// Compares actualWidth with the content width. If wider, the cell keeps the content
		/// height. If narrower, each non-table leaf is reflowed at the new width and its height is
		/// added to the current bounds height. If equal, the cell takes ContainSize outright.
		/// </summary>
		public void Transform(int actualWidth)
		{
			Size contentSize = ContainSize;
			if(actualWidth > contentSize.Width)
			{
				this.bounds.Height = contentSize.Height;
				this.bounds.Width = actualWidth;
			}
			else
			{
				if(actualWidth < contentSize.Width)
				{
					this.bounds.Width = actualWidth;

					if(leafs.Count > 0)
					{
						for(int i = 0;i < leafs.Count;i++)
						{
							if(leafs[i].LeafType != ELeafType.Table)
							{
								leafs[i].availableWidth = actualWidth;
								leafs[i].RecountSize();
								this.bounds.Height += leafs[i].LeafSize.Height;
							}
						}
					}

				}
				else
				{
					this.bounds = ContainSize;
				}
			}
		}

		/// <summary>
		/// Also sets every leaf's width to the cell width.
		/// </summary>
		public void SetHeight()
		{
			if(leafs.Count > 0)
			{
				int size = 0;

				for(int i = 0;i < leafs.Count;i++)
				{
					if(leafs[i].LeafType == ELeafType.Table || leafs[i].LeafType == ELeafType.Image)
					{
						size += leafs[i].ContainSize.Height;	
					}		
					else
					{
						size += leafs[i].LeafSize.Height;
					}
					leafs[i].LeafSize.Width = bounds.Width;
				}

				if(size == 0)
				{
					// When no leaf has any height, the cell height is split evenly: 100 over 3
					// leaves gives 33 each.
					float avg = (float)bounds.Height / leafs.Count;
					for(int i = 0;i < leafs.Count;i++)
					{
						leafs[i].SetHeight((int)avg);
					}
				}
				else
				{
					// Leaves grow in proportion when the content is shorter than the cell: a leaf
					// 20 high, of a total of 50, in a cell 100 high gets 40. Content that is
					// taller than the cell is left as it is.
					if(size < bounds.Height)
					{
						for(int i = 0;i < leafs.Count;i++)
						{
							if(leafs[i].LeafType == ELeafType.Table)
							{
								leafs[i].SetHeight((int)((float)leafs[i].ContainSize.Height / size * bounds.Height));
							}
							else
							{
								leafs[i].SetHeight((int)((float)leafs[i].LeafSize.Height / size * bounds.Height));	
							}
						}
					}
				}
			}
		}					

		#endregion Public methods

		#region Properties

		/// <summary>
		/// Width is the widest leaf and height is the sum of all leaf heights: leaves of 80x20 and
		/// 50x30 give 80x50.
		/// </summary>
		public Size ContainSize
		{
			get
			{
				Size size = new Size(0,0);

				for(int i = 0; i < leafs.Count;i++)
				{
					Size leafSize = leafs[i].ContainSize;

					if( leafSize.Width > size.Width)
					{
						size.Width = leafs[i].ContainSize.Width;
					}

					size.Height = size.Height + (leafs[i].ContainSize.Height);
				}
				return size;
			}
		}

		#endregion Properties
	}
}
