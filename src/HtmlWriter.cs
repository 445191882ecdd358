/*
 * Turns worksheet data into HTML text. A writer is built with the converting options. Convert is
 * then called once per worksheet: it turns the sheet's cells into a grid of HtmlCell objects,
 * reconciles shared border edges, registers each cell's style and collects the sheet's pictures.
 * Write is called last and emits everything gathered so far. Tables, styles and pictures build up
 * across Convert calls, so a workbook gives one table per sheet in sheet order, one CSS block and
 * one set of images. The options decide whether a full page or a fragment is produced, whether
 * borders are drawn and how pictures are embedded.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Docs.Excel
{
	internal class HtmlWriter
	{
		#region Fields

		/// <summary>
		/// Holds one jagged array per converted worksheet, indexed [row][column], in the order
		/// Convert was called; WriteTable writes one table element per entry.
		/// </summary>
		private List<HtmlCell[][]> convertTables;
		private List<HtmlPicture> pictures;
		/// <summary>
		/// Shared by every table; the value returned by its Add is stored on each cell and later
		/// used to name that cell's CSS class.
		/// </summary>
		private HtmlCellStyleCollection styles;
		private ConvertingOptions options;

		#endregion

		#region Constructor

		public HtmlWriter(ConvertingOptions options)
		{
			convertTables = new List<HtmlCell[][]>();
			styles = new HtmlCellStyleCollection();
			pictures = new List<HtmlPicture>();
			this.options = options;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Converts a single worksheet with that worksheet's own converting options and returns the
		/// finished HTML.
		/// </summary>
		public static string Write(ExcelWorksheet worksheet)
		{
			HtmlWriter writer = new HtmlWriter(worksheet.convertingOption);
			writer.Convert(worksheet);
			return writer.Write();
		}

		/// <summary>
		/// One writer handles every worksheet, so all sheets share the style collection and the
		/// picture list and come out as consecutive tables in one document.
		/// </summary>
		public static string Write(ExcelWorkbook workbook)
		{
			HtmlWriter writer = new HtmlWriter(workbook.convertingOption);
			for (int i = 0; i < workbook._Worksheets.Count; i++)
			{
				writer.Convert(workbook._Worksheets[i]);
			}
			return writer.Write();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Builds the cell grid for one worksheet and appends it to convertTables. The grid has
		/// _Rows.LastRow rows and _Rows.LastColumnIndex columns, and each cell is filled from
		/// worksheet._Rows starting at index 0.
		/// </summary>
		private void Convert(ExcelWorksheet worksheet)
		{
			int rowCount = worksheet._Rows.LastRow;
			int columnCount = worksheet._Rows.LastColumnIndex;
			HtmlCell[][] table = new HtmlCell[rowCount][];
			for (int i = 0; i < rowCount; i++)
			{
				table[i] = new HtmlCell[columnCount];
				for (int j = 0; j < columnCount; j++)
				{
					table[i][j] = new HtmlCell(worksheet._Rows[i][j]);
				}
			}
			//setting borders
			for (int i = 0; i < rowCount; i++)
			{
				// Each border edge a cell defines is copied onto the matching edge of its
				// neighbour, so both cells describe a shared edge the same way under
				// border-collapse. A side whose style is None is "not set": neither its style nor
				// its colour (which then still holds the default) is copied. Cells are visited row
				// by row, so a later cell overwrites an edge an earlier one already pushed. For example, cell (1,0) copies its top onto the
				// bottom of (0,0) after (0,0) has copied its bottom onto the top of (1,0).
				for (int j = 0; j < columnCount; j++)
				{
					// Setting of top border
					if (table[i][j].borders.BottomLineStyle != TypeOfBorderLine.None && (i < rowCount - 1))
					{
						table[i + 1][j].borders.TopLineColor = table[i][j].borders.BottomLineColor;
					}
					if (table[i][j].borders.BottomLineStyle !=
						TypeOfBorderLine.None && (i < rowCount - 1))
					{
						table[i + 1][j].borders.TopLineStyle = table[i][j].borders.BottomLineStyle;
					}
					// Setting of lower border
					if (table[i][j].borders.TopLineStyle != TypeOfBorderLine.None && (i > 0))
					{
						table[i - 1][j].borders.BottomLineColor = table[i][j].borders.TopLineColor;
					}
					if (table[i][j].borders.TopLineStyle != TypeOfBorderLine.None && (i > 0))
					{
						table[i - 1][j].borders.BottomLineStyle = table[i][j].borders.TopLineStyle;
					}
					// Setting of left border
					if (table[i][j].borders.LeftLineStyle != TypeOfBorderLine.None && (j > 0))
					{
						table[i][j - 1].borders.RightLineColor = table[i][j].borders.LeftLineColor;
					}
					if (table[i][j].borders.LeftLineStyle != TypeOfBorderLine.None && (j > 0))
					{
						table[i][j - 1].borders.RightLineStyle = table[i][j].borders.LeftLineStyle;
					}
					// Setting of right border
					if (table[i][j].borders.RightLineStyle != TypeOfBorderLine.None && (j < columnCount - 1))
					{
						table[i][j + 1].borders.LeftLineColor = table[i][j].borders.RightLineColor;
					}
					if (table[i][j].borders.RightLineStyle != TypeOfBorderLine.None &&
						(j < columnCount - 1))
					{
						table[i][j + 1].borders.LeftLineStyle = table[i][j].borders.RightLineStyle;
					}
				}
			}
			// Styles are registered only after every border edge has been reconciled. Registering
			// them inside the border loop would capture edges that a later neighbour still
			// overwrites.
			for (int i = 0; i < rowCount; i++)
			{
				for (int j = 0; j < columnCount; j++)
				{
					// WriteCSS names the rule for styles[i] cellstyle(i+1), and GetStyleString
					// builds the class name from this stored value, so this value is what ties a
					// cell to its CSS rule.
					table[i][j].indCellStyle = styles.Add(new HtmlCellStyle(table[i][j]));
				}
			}
			// Pictures from every converted sheet go into one list, and all of them are written
			// after all the tables.
			for (int i = 0; i < worksheet._ExcelPictureList.Count; i++)
			{
				pictures.Add(new HtmlPicture(worksheet, worksheet._ExcelPictureList[i]));
			}
			convertTables.Add(table);
		}

		/// <summary>
		/// Must run after Convert, because it only serialises what Convert has gathered. Unless
		/// snippet is set, the output is a whole page whose head holds the rules from WriteCSS.
		/// With snippet set, only the tables and pictures are returned and no style block is
		/// written.
		/// </summary>
		private string Write()
		{
			StringBuilder builder = new StringBuilder();
			if (!options.snippet)
			{
				builder.Append(@"<html><head><title></title>");
				builder.Append(WriteCSS());
				builder.Append(@"</head><body>");
			}
			builder.Append(WriteTable());
			// SavePictures positions each image absolutely, so images are placed by their
			// coordinates rather than by their place after the tables in the string.
			if (options.savePictureMode != SavePictureMode.None)
			{
				builder.Append(SavePictures());
			}
			if (!options.snippet)
			{
				builder.Append(@"</body></html>");
			}
			return builder.ToString();
		}

		/// <summary>
		/// Writes each stored grid as a table with collapsed borders and one tr per row. Cells
		/// covered by a merged range are skipped, except the top-left one, which gets rowspan and
		/// colspan so that it fills the skipped positions.
		/// </summary>
		private string WriteTable()
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < convertTables.Count; i++)
			{
				builder.Append(@"<table border=""0"" cellspacing=""0"" style=""border-collapse: collapse"">");
				HtmlCell[][] table = convertTables[i];
				for (int j = 0; j < table.Length; j++)
				{
					builder.Append(@"<tr>");
					for (int k = 0; k < table[j].Length; k++)
					{
						HtmlCell cell = table[j][k];
						if (!cell.IsMerged || cell.IsTopLeft)
						{
							builder.Append("<td ");
							if (cell.IsTopLeft)
							{
								// Spans count the cell itself, so merged rows 2 to 4 give
								// extraRows 2 and rowspan="3". A difference of 0 means the range
								// is one cell in that direction, and no attribute is written for
								// it.
								int extraRows = cell.Merged.LastRow - cell.Merged.FirstRow;
								int extraColumns = cell.Merged.LastColumn - cell.Merged.FirstColumn;
								if (extraRows != 0)
								{
									builder.Append(@"rowspan=""" + (extraRows + 1) + @""" ");
								}
								if (extraColumns != 0)
								{
									builder.Append(@"colspan=""" + (extraColumns + 1) + @""" ");
								}
							}
							// A merged top-left cell takes the summed width of the columns it
							// spans from CalculateWidth; every other emitted cell uses its own
							// width.
							if (cell.IsMerged)
							{
								builder.Append(@"width =""" + CalculateWidth(table[j], k) + @"px"" ");
							}
							else
							{
								builder.Append(@"width=""" + cell.Width + @"px"" ");
							}
							builder.Append(@"height=""" + cell.Height + @"px"" ");
							builder.Append(GetStyleString(cell));
							builder.Append(">");
							// A hyperlink takes priority over the cell text. Its address, optional
							// title and description are HTML-encoded before they go into the
							// anchor.
							if (cell.hyperlink.link != null)
							{
								builder.Append(@"<a href=""" + WebUtility.HtmlEncode(cell.hyperlink.link) + @""" ");
								if (cell.hyperlink.title != null)
								{
									builder.Append(@"title=""" + WebUtility.HtmlEncode(cell.hyperlink.title) + @""" ");
								}
								builder.Append(">" + WebUtility.HtmlEncode(cell.hyperlink.description) + "</a>");
							}
							else if (cell.text != string.Empty)
							{
								builder.Append(WriterHelper.HtmlValidateString(cell.text));
							}
							else
							{
								// A cell with empty text gets a line break rather than being left
								// with no content.
								builder.Append(@"<br/>");
							}
							builder.Append(@"</td>");
						}
					}
					builder.Append("</tr>");
					if (i >= 64)
					{
						break;
					}
				}
				builder.Append(@"</table>");
			}
			return builder.ToString();
		}

		/// <summary>
		/// Adds up the column widths of the merged range in the given row, starting at the top-left
		/// cell's column.
		/// </summary>
		private int CalculateWidth(HtmlCell[] row, int startIndex)
		{
			int width = 0;
			int extraColumns = row[startIndex].Merged.LastColumn - row[startIndex].Merged.FirstColumn;
			// Summing stops at row.Length, so a merge that runs past the last converted column
			// cannot index outside the row. For example, startIndex 3 with merged columns 3..5
			// sums the widths of columns 3, 4 and 5.
			for (int i = startIndex; i <= startIndex + extraColumns && i < row.Length; i++)
			{
				width += row[i].Width;
			}
			return width;
		}

		/// <summary>
		/// Returns the attribute that styles a cell. With options.Snippet set, the font, optional
		/// borders, both alignments and the background are written inline. Otherwise the cell only
		/// refers to its cellstyle class from WriteCSS. The inline branch builds the same
		/// properties in the same order as WriteCSS.
		/// </summary>
		private string GetStyleString(HtmlCell cell)
		{
			string styleString;
			if (options.Snippet)
			{
				styleString = @"style=""";
				styleString += FontWriter.Write(cell.font);
				if (options.showGrid)
				{
					styleString += BordersWriter.Write(cell.borders, options);
				}
				styleString += AlignmentWriter.Write(cell.horizontalAlignment);
				styleString += AlignmentWriter.Write(cell.verticalAlignment);
				// ToArgb packs alpha into the top byte; the mask drops that byte and X6 pads the
				// rest to six hex digits, so 0xFF0000FF becomes 0000FF.
				int rgb = cell.backgroundColor.ToArgb() & 0x00FFFFFF;
				// The trailing quote closes the style attribute opened at the start of this
				// branch.
				styleString += @"background-color: #" + string.Format("{0:X6}", rgb) + "; \"";
			}
			else
			{
				styleString = @"class=""cellstyle" + cell.indCellStyle + "\"";
			}
			return styleString;
		}

		/// <summary>
		/// Writes one CSS rule per registered style, numbered from 1, so style index 0 becomes
		/// .cellstyle1. Border properties are included only when showGrid is set.
		/// </summary>
		private string WriteCSS()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(@"<style type=""text/css"">");
			for (int i = 0; i < styles.Count; i++)
			{
				builder.Append(".cellstyle" + (i + 1) + " { ");
				builder.Append(FontWriter.Write(styles[i].font));
				if (options.showGrid)
				{
					builder.Append(BordersWriter.Write(styles[i].borders, options));
				}
				builder.Append(AlignmentWriter.Write(styles[i].horizontalAlignment));
				builder.Append(AlignmentWriter.Write(styles[i].verticalAlignment));
				int rgb = styles[i].backgroundColor.ToArgb() & 0x00FFFFFF;
				builder.Append(@"background-color: #" + string.Format("{0:X6}", rgb) + "; } ");
			}
			builder.Append("</style>");
			return builder.ToString();
		}

		/// <summary>
		/// Builds one img tag per collected picture, absolutely positioned at z-index 1 using its
		/// left, top, width and height in pixels. Internal mode re-encodes the image as JPEG into a
		/// base64 data URI inside the page. ExternalFile mode, when a file name is set, saves a
		/// JPEG next to the output path and links to it with a file URL.
		/// </summary>
		internal string SavePictures()
		{
			StringBuilder pictTag = new StringBuilder();
			for (int i = 0; i < pictures.Count; i++)
			{
				pictTag.Append(@"<img ");
				string positionStyle = @"z-index: 1; position: absolute; left: " + pictures[i].left + "px; top: " +
									   pictures[i].top + "px; width: " + pictures[i].width + "px; height: " +
									   pictures[i].height + "px; visibility: visible";
				if (options.savePictureMode == SavePictureMode.Internal)
				{
					System.IO.MemoryStream stream = new System.IO.MemoryStream();
					pictures[i].image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
					string base64Image = System.Convert.ToBase64String(stream.ToArray());
					pictTag.Append(@"src=""data:image/jpg;base64, " + base64Image);
				}
				else if (options.savePictureMode == SavePictureMode.ExternalFile && options.fileName != string.Empty)
				{
					// The saved path is the full path of options.fileName followed by an
					// underscore, the picture name and .jpg; for example, fileName out.html and
					// picture name p1 give the full path of out.html followed by _p1.jpg.
					string href = System.IO.Path.GetFullPath(options.fileName) + "_" + pictures[i].name + ".jpg";
					pictures[i].image.Save(href, System.Drawing.Imaging.ImageFormat.Jpeg);
					pictTag.Append(@"src=""file://" + href);
				}
				pictTag.Append(@""" style=""" + positionStyle + @""" />");
			}
			return pictTag.ToString();
		}

		/// <summary>
		/// Returns an img tag whose source is a base64 data URI with the image/jpg type, built from
		/// a fixed string held in the method.
		/// </summary>
		internal string GetLogo()
		{
			var data =
				"/9j/4AAQSkZJRgABAgAAZABkAAD/7AARRHVja3kAAQAEAAAAUAAA/+4ADkFkb2JlAGTAAAAAAf/bAIQAAgICAgICAgICAgMCAgIDBAMCAgMEBQQEBAQEBQYFBQUFBQUGBgcHCAcHBgkJCgoJCQwMDAwM\r\nDAwMDAwMDAwMDAEDAwMFBAUJBgYJDQsJCw0PDg4ODg8PDAwMDAwPDwwMDAwMDA8MDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwM/8AAEQgAUADIAwERAAIRAQMRAf/EAJ0AAQACAwEBAQEAAAAAAAAA\r\nAAAFBwMEBggBAgkBAQADAQEBAAAAAAAAAAAAAAABAgMEBQYQAAICAQMDAwIEAwUHBQAAAAECAwQFABEGIRITMUEHIhRRYTJCkVIVccFiIwiBoXKCojMWQyQ0JSYRAAICAQIDBgUEAwEBAAAAAAABEQID\r\nITFBURLwYXGBoQSRwdEyE7HhIkJSFAViFf/aAAwDAQACEQMRAD8A/qjr2D48aAaAaAaAaAaAaAaAaAaAaAaAaAaAaA+EgeugNOa5FCCSwG2pghs523yWrBvvKBt+erKpm7pEK/NainbzL/HVvxlfyozQ\r\ncxqSHbyr/HUdAWVHR1M3XsbdsgO+quporSTUcySAEH11UtJm0JGgGgGgGgGgGgGgGgGgGgGgGgGgGgGgGgPhOw30Bz+Vy0VONmZgNhqyUlLWgruxfu5PeXy/aUTv2znqz7Hr2L/edX0qUrV312R+adbF\r\nrHNfsSCCnVYLLkZwZpHkP1LHDHuAz7Df9oA/Uw962s9jemKi1e3MzpzLAQSp/wDST3417hIZ7fYX3BAIEUa9mx2O27f2nVfx25mqy0XCfMxjO4LJ7QCN8c7t9Mdtls1mPtu4RGjH5kN+ZA66dNkVdqX0\r\n28dUapqxwWGhhd8Zbi27oS3fGd/qDDqejAggqdiNiOmrq/mY2wpPTRk9jM9YrTLUvr4pSN1O+6sPxUj1GpaT2M5dXDLEq2UnQEHffWbRqmbmoJGgGgGgGgGgGgGgGgGgGgGgGgGgGgGgIzI2lrxMxO2w\r\n1KRVuCqLVj+p2JrFhj9hWbbs9pX/AA/sHv8Aw1o9DOlety9jnrd23kbcNKlE89izIsNWtECzO7ntVFUepJOwGohLVm0uzhHY5iDjvFsbgKudrS8lyscNgz4upZEWOismw4l81mLueWVVVEdUKgdo+o9N\r\nZVdrtxovU6bqmKtVbV8p0mefFnNHniqwEPCuMQwruBAaLS7jbbrJLK8n/Vq/4v8A0zL/AGeVK/A2J7vGsgwgzvFpOH25VR0yuKMzQr5ASjS0rLuSrDr/AJci9OoB9NErLZz4/Ul2pb7q9L5r6P6mLO1r\r\nuJxmB+6kitHy24cflq7d8NqlGIHiaNjsSFeVx9QBX9BAK9oUabZGWrrVT3681p29D5SuRZGEVrLEEdYZh+qNvYj+8atsZNK6hnY8eyU0Mz0bR2lhPbv7MPZhv7EamynUyq3VwyyIn71B1kaoyaEjQDQH\r\nJc3yMmN47blgmevZmaOGvLGSrBmYE7MCCPpB1aqlkW2ORt4bkWNwi52PlV+SzXgjsy0pndk6gFl+pyDtv7jrq0puIKw4kwcl5RJZx/EmGUfC/wBVJkyNiF2jMaqVjZvpYEruWIG/tpWu5DsZMSmPyGRq\r\n1anyNeyE7P3CmskwMioO9l3L7D6QdHK4BNPiTmEvW4+b8kw9i9JYiEQtV4JJGcRglGARWP0jaXbp+Goa0TJT1g0EmyXLuQ5JaGUs43D4yI145q0jKskp3AbZWUHc7kH8APx0+1DdkTUxmZt8myOBTlmS\r\n8OPhEr3PNISWIT6e3yber/j7amVEwNZgyZb7ytmsPxxuVWqkMVZ5L+WknZGLu0jgOTIAeiqB199FtMB+J+UtW8VyLBVcfy2fkS3Z1jvQGQzIkbMoJJ73XfYk/iNt9N1sOO5K0s9YjzHNMxYtSyY7DL4I\r\nKHkbxF+7sQqu5UFjH67fu1DWiQkx47B5/k9UZrJ5+zj2t7yUKdfuVI1/Y3b3L6+23UjYltzo2loEmya4VlchahyuMykv3FzB2PA9kncuN2XqT6kFD11FkSmanLLsiQmKIF5JD2xoPUk9ABq1EZ5GcHl5\r\nRTrxUom3EK7Mw6dzfub39T10Wrk1a6VBq4y4+Ew97OQMY8rkJXxmIsj9UCeMNclQ+qv2SRxqfwdiNiBqLLqccN/oXpboq7Ld6L5/TzJ3imBaxxjMZvkv+RwalJ9MoH/upL7KFVKHsHb6RIW3TtH1AlQV\r\nrkvFkq/d8u81w45xu1/sXxnu+fA6aHiWF41W4ty9sZPnKecsnIw4O1slivi6jo0rKqP22JCpB9dgn1GMb7x5vI7TWYj9TVYK41W8SnrHcv1+nDl0vydX4jDgDzPi11reF57kEGZw4keJ3sQeWXyoWBZO\r\nx2IdGUruVI26apgdurptujb3axqn5KPSz1XeUy+W/rmEu4uStBThwUS3MBXhG3jHkVLMfc5LP5Q/lYsT1QBdh0109PS557nA79dWuWq+fx38jnKNho5FO/prRowTO88x2o5FP1RsIbG38rdVJP5Hp/t1\r\nWvIZVorFs4qfzQId99xrNlqsl9QWGgGgPM/+pHKZGvU4NjKcGSnpWcx97mlxaO8prVQqsh7Co+oTHYMQCR+XTq9rVOW+Rw+9u0qpTvrBDcu+QOT/AC7jG4NwDhedxMeadIs3yPNV/tYa1cMGcdyNIv1b\r\ndfq7iNwqknpamOuJ9VmvIpkzWzropVqd2zjOXx4TinynxPHZriuS5Zw/gPGocWtODHpdSxZkicmWSOYrExPlDHr0YDbrq9JtRtOG2ZZYplSabrVRsXN8b8p+Oc9yMVeL/FVzimUhqyz/ANZnwdOgqRjt\r\nRl80Ls+7dwGwHXWGWl0tbT5nVgyY7W/jSH4JFX/OR5Xxn5Prch4hjrdq5yPjL4k2K0buY5pJXiLAoOjKpQrv7jfW3t+m1ItwZz+766Zeqq3UHo74w4RB8fcLxPHU7HuRqbGYsJ6S25tjK2/uF6Ip/lUa\r\n5cuTrs2d3t8X4qKpWvwXWyGQzXyrzHIQ2IEz3IHgxcNlHRlrwF5FKq+3QrMg3H8utfcNJVquCMPaJt3s+LNLjOHn5l8x/KOQzsF1+P4hK2OxdWSSeCBpVAjaSLtZAxBgfcjf9X5jU3arjqluMad8125h\r\nH44S+R+PvkjmXEsvWtZPBy03zHEs7NG00kcSIXeqbBBJ+kMOp9U/xaXSvRWW/EjHa2PJatpa3TNXgWO51yD4W5RbmLJy7O257OJSzAkRKVZIykJQqv63jcAt/N66ZOiuRLgMLyWwt/24GLFfPd6nx2lx\r\n1vj7kE/yJSrJR/oy02FdrESiMSlt/IqEjcjs3Hpvt9WpftlMyukrX3j6Y6X1FyfHWHzmL42trk8UNfkeWb7rKV4CWWIn9EZYk9zAEliOm5IG4G5wyNTpsdeLq6Ztuc7y/KRYyzFcsQmxDXYu0Q23J7SA\r\nRv06HY6tWsqClrqrllfvzbh1DAS855jWvjFPefHYHAwmNbGUsxIHmIcPukEHcokfbclgq9dysvFd26K78Xy/c0r7jGqfkyJxMJc39FxP3d+TVyGIwUlHj1bGwW5bH2WDjxVeWz9JjYtHBOJ7bgoUJbru\r\nuxJ21VYIbl+vZFre76qqKpd0Kfg5Zf8A/qM5RwzgGI+O+FcilOPx1qO1MtilAylJoBFH50hhTxEd0zsyELvv9LL11yezpfI7WR6f/VzYsFaY76LXb9eXE6XhVzjXyx8Zpx7HZhZuTfHLQPXs48nzJ2p5\r\nqU8AYIxSzAQFJH6vbddUyq2HJLWluz+Bt7e1PdYOlP8AlTl6PzRW3GYfjH5jOOw3GOV5DF56bGz5rDcetGNqLQG1JDZ8CpFGYiZ423HUhe0hWUbDe7yYNbLSYk5MKwe7itLNOJS4b6x5lW3+YYjhtjlO\r\nJyuLxuJymOsvgUrWUYeW6pWWYia9IEZEgUkurBN5Iv5133WN3hptrftBx2z1wu1bJJrTz8+79VzILH8z4rn83R4nNgpuKcmzSn/xTL+RThslOxKwxNN57AAmceNZomKK3Rl9StnjtVdUylvzXbkZVz48\r\nllSOmz2f9X6vfaVoQ2G55mrd65gb2HTES1LD1chSm7nnimhcq6MT2gMrKQfp9davEkpTk5f9mzbq1B6j4zKXqxE/gNc1jqx7HXaoajQDQDQDQDQDQDQDQGot+i9lqaXIGuJ1aqJFMg2/FN9/92kMiVsf\r\nRepGb7cXIDY3K+ASL37j1HbvvvpAlCS7SisR1JbcMdqb/tVmkUSN/wAKk7nSBKM3li7pF8qd0IDSr3DdQd9iw9t9joSa7ZCghRXu10aVQ8YaRQWVvQjc9QfbSGRKNiX9B0DKI+R4WatNsPY66MRyZ1oe\r\nduR3MfBlvhqXKQRzYGhiLMccFpgKqXjk8gfJOSSvaJmid+7/ANPtBHbsNb1Ti8bz6QjC9krYp2SfhPVbfzie4ruLhPOs1xPLvawWUXI4DKNl4r1qKVBbXIIsdopYlAWabyQQGNEYu/c7KDsda/lpWy1W\r\nqj4dmYL2+W+NynKc+M768Xoo56nu35lPAvlfjnwT8p86tPX4lhsg+J+Sa1A/cNUs3o4GevZetJ3QrHNCVdl+sKw6BiuvK9t14bXx03eqPo/f/i91TDmyfanFo4Nxo421RVHGc/xn4t5t8ocp+FpI78nK\r\nMKcZwD44q2o79qKUvA02RlkjmswvHC6M6QrM8/Y5LxxojsvRelstK1y8HLe3l++xxYctPbZcl/b69SitZl8P5btacFLtrqkpMn+mDLcv5J874OlS5DbucT4Hg7K59KsrJjJ2aGdDtFEVgKC5bYw7KB2I\r\nCoG3SPfVpXC21q3pz7QtSf8Aj3yZPdpKz6apzy4+X3PTuK0/1FZvA/KXOPkvkWCgeNuKWUTHZiKWSSnladMVaNvsDFkEsUsiSqYtlaFt2HcAz7+zrbFStXx9N327zk/6mSnucuS9f67PhZKE/OddOHrS\r\nnHa8s/DMwk62/O+Wx44UsS7+TIszLYSE7d3/AGSpfs/cIe7r2a6bv+a8HPh2+Z5+JN4nM7rp8ePp8u49P8pAtfMPMJVkjmnW9HFkpYduxrsMEcdwjbod51fc/jrkxaYl28D0Pd6+5v46+Ma+p6V4xGVq\r\nRAj9o1z3OnHsdhqhqNANANANANANANAR2Xa4uJyjY9S19ak5oqOpMwjbxgf822pW+pFphwVXjbmHNrilLF18feEfZYyc5jl++rzRxPJNPNKu2zEjYh+pJ99atPWTnq1KSIunib9iLjU2SgpV6XJck16b\r\nIx1Cb8Uzym1DE8zP9Ik27dwvT01La1jgQqtxPF+ZtOcdbwOUxktcXOeZa5Mk1dkJtRT+YiKTuI3SOKMBlYHt2HT101TngTo6tf2ZvXL/AIRzqh5C3Js5YTH46h2sJZIft44I5gAOi/U7lvQfjvqEtuRL\r\nf3Liz7Dxm3mbPJUrx46Oh3x4avYu1mnniipwLEzwDuVR9TNsfx/s06ogKjtO3ItevWSrUr1I2Z0rRJEjOd2IRQoJPuemsZN0oRXXNMb9zVl2XfcHWtHqYZayjx9yOzDjoLeD5BiWznHZp2tR145ftrVS\r\nwyhGnpzlJQjOqqsisjI4Vd17lRl7KqdU4fbc8+11VdNlNfg0+af68H8DQ47DwLjHGuQ81xPI+RxXIrtXBUJrGBo2WonIRWppwqNlBHKJoaxhZ2C/Q8i+Nt91i7vayq0ue74R3GmJYsdLZK2tMpfanEzP\r\n9uKUeE6EPw/5HxXGpM5WwluTD8f5MGg5FwLNVXyeBvQg7oZHilWzEy/sKK0ibdJjvtq2TC7ROrWzWj+nbYpg93XHKq4rberU1frK/Vcybj5l8V4GlLXw9rm3gvVrkGU41iMsn9Jjivw/bT+Ka7RSYB0k\r\ndSrwt17CXYjbVfx5LPXp8WtdPBl1n9vRRXr1mUn/AB10e6n05akWPnifC4GbhfAeIUuHcLyR/wD01FbNixk8whVkKXsmhgk7dmOywrEvUjYqxU2/1eq3VdzbhyXgiv8A9J0p+PFVVo99XNvG2npBucVu\r\ncewHE+Scto3+S8QxOXZMHj8bKa2XitXXZJJ5Y42bHpOK9cMG702QyxgsSw3jIrWsquG1ry+pOG1KY7XTtVPSNLS+P+MwvhKIXFc1rY6/DlMHHks3yyGMQ4/l2dkRv6euxHdQoR96QyISex2lkCb7oiuA\r\n4s8UqHCXJcfFmdfcqr6qy7cG+HguHxccNdS5PjPCSu8c8oZ5Hbud23JJPUkk++sstjTBU9gYiv4YEG3oNcbPSqiZ1UuNANANANANANANANANANANANANANAROTpixC6kb7jUplbKTzJ8g8O86zOsfrv7\r\na68VzgzYjz3UFbCQch41yCtPLxjk6wG7JWUNYp26jO1S9CjFVkaISSIUZgGSR17lYhl6LLqiy3XaDlx2VFalvtt6NbPy18myNxXEM3SFmHD5HivMuNXCJrVG5l6lFZDEDtI1e7YpXK7xhiPIoX1K9zIS\r\nCtkT3lPwfylE0wWX2utqvvS9G1ZeJZEQ4Vwr49WeK/cq3chlMtjeS47DT0uQw9t3HQRUFvW4ZacLxxkWpoYk8iuwPdIOzWH8738lEyuOsLXuk61+LDhmXLbTiLbpRL0X+TS1nnoVBRsfFGFIsnG8g55c\r\nQbwUsiIcJRD9NvOlWe7PKo69EmiJ/mHprpay24per+XzOGr9vTWLWff/ABXnDbfxRJi7mOeS5TkHIIq8GB4zjJaWGw9SEV6FSS2rxU6lKFSFVhI7TnqWYRu7lm3OqwscJbt+ffP6Fuu2abW+2qhLgp2S\r\n/XybJjhfEJbE0LNGdtx7am9yuLFJ7R4VxxaUERKbEAe2uDJaT1MVILdiQIoA1idCMuhI0A0A0A0A0A0A0A0A0A0A0A0A0A0B+WHcNjoDm8vh4rkbgoDuNWVoM7Vk8/8ALPjxbHkZIh139tdNMpx5MMnn\r\n/NfHViJ3Kwn1/DXTXKcdsBFYfEZfj8tyOKnBkMdk4xBlsLdRnq2o1buUOEZHVlPVXjZXX9rDc6WasMfVjnSU909n27tSYqcS4vJZE3/ieUAPX7X+qxmHv9dv/g+Ts/Lv7v8AH76h3tG6+H7l1THP2v4/\r\nsWFU4rfzApVWpV8ZiaBZqGGpoyV4mk2Due9neSRgoDPIzMQAN+1QBl1Kvia9LvCiEuC7erLy4twqKksZMQBG3trC+STpx4oLgp1ErxqFG22sWzpSN/UFhoBoBoBoBoBoBoBoBoBoBoBoBoBoBoBoD4QC\r\nOo0BH2cfFOCGQHfUyVaOUu8Tqz7kxDr+Wrq5m8aOek4FUZt/CP4at+Qp+FGzW4NUjIPhHT8tQ8hKxI6qlx6tX22jA2/LVXY0VIOiirpEAFUDbVJLwbGhI0B//9k=";
			return "<img src=\"data:image/jpg;base64, " + data + "\" />";
		}

		#endregion
	}
}
