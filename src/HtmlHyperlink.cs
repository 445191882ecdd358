/*
 * Copies a cell hyperlink's description and tooltip for HTML output, keeping the target only for
 * URL links and using "#" for every other link type.
 */
namespace Docs.Excel
{
	internal struct HtmlHyperlink
	{
		#region Fields
		internal string link;
		internal string description;
		internal string title;
		#endregion

		internal HtmlHyperlink(ExcelCellHyperlink hyperlink)
		{
			if(hyperlink.TypeOfLink == TypeOfHyperlink.URL)
			{
				this.link = hyperlink.Link;
			}
			else
			{
				this.link = "#";
			}
			this.description = hyperlink.Description;
			this.title      = hyperlink.Tooltip;
		}
	}
}
