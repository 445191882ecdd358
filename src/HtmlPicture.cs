/*
 * Converts a picture's anchor into absolute positions on the sheet for HTML output. It adds the
 * widths of all columns before each anchor column, and the heights of all rows before each anchor
 * row, to the anchor's offsets. Width and height are the differences between these positions, and
 * the image comes from the workbook's image list.
 */
namespace Docs.Excel
{
	internal class HtmlPicture
	{
		public System.Drawing.Image image;

		public int left;
		public int right;
		public int top;
		public int bottom;
		public int width;
		public int height;

		public string name;

		public HtmlPicture(ExcelWorksheet sheet, ExcelPicture excelPicture)
		{
			left = 0;
			int anchorIndex = excelPicture.Anchor.From.Column;
			// Example: From.Column 2, with columns 0 and 1 of widths 64 and 80 and a ColumnOffset
			// of 10, gives left = 154.
			for(int i = 0; i < anchorIndex; i++)
			{
				left += sheet.ColumnWidths.GetColumnWidth(i);
			}
			left += excelPicture.Anchor.From.ColumnOffset;

			right = 0;
			anchorIndex = excelPicture.Anchor.To.Column;
			for(int i = 0; i < anchorIndex; i++)
			{
				right += sheet.ColumnWidths.GetColumnWidth(i);
			}
			right += excelPicture.Anchor.To.ColumnOffset;

			top = 0;
			anchorIndex = excelPicture.Anchor.From.Row;
			for(int i = 0; i < anchorIndex; i++)
			{
				top += sheet._Rows[i].Height;
			}
			top += excelPicture.Anchor.From.RowOffset;

			bottom = 0;
			anchorIndex = excelPicture.Anchor.To.Row;
			for(int i = 0; i < anchorIndex; i++)
			{
				bottom += sheet._Rows[i].Height;
			}
			bottom += excelPicture.Anchor.To.RowOffset;

			width = right - left;
			height = bottom - top;

			image = sheet.ParentWbook.imageList[excelPicture._ImageIndex].image;

			name = excelPicture.Name;
		}
	}
}
