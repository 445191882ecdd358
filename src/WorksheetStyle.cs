/*
 * A style tied to a worksheet that pushes its own settings down to that sheet's cells. Each of the
 * three ToMakeChanges overrides takes an int selector, cast from CellBorderState, FontState or
 * StyleState. It copies the one matching member of this style into the _CellStyle of every cell in
 * every row and leaves the other members alone. Rows come from worksheet._Rows.GetRows() and cells
 * from each row's GetCells(), so only the cells those calls return get the value. A selector that
 * matches no case changes nothing.
 */
namespace Docs.Excel
{
	using System.Drawing;
	using Enums;
	using Docs.Services;

	internal class WorksheetStyle : ExcelStyle
	{
		#region Fields

		/// <summary>
		/// The sheet whose cells receive the changes. Both constructors set it, and every
		/// ToMakeChanges reads it.
		/// </summary>
		ExcelWorksheet worksheet;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the style from an XF record and ties it to worksheet.
		/// </summary>
		public WorksheetStyle(XF xf,ExcelWorksheet worksheet) : base(xf)
		{
			this.worksheet = worksheet;
		}

		/// <summary>
		/// Starts from the settings of prototip and ties the result to worksheet.
		/// </summary>
		public WorksheetStyle(ExcelStyle prototip,ExcelWorksheet worksheet) : base(prototip)
		{
			this.worksheet = worksheet;
		}

		#endregion

		#region Public Methods

		#region Cell Border

		/// <summary>
		/// parameter picks one border member. The cases without W copy a side's line color, the W
		/// cases copy the same side's line style, and diagonal copies the diagonal setting.
		/// </summary>
		internal override void ToMakeChanges(ExcelCellBorder changed,int parameter)
		{
			// The rows are fetched once, before the switch, and every case except topW loops over
			// this array.
			ExcelRow[] rows = worksheet._Rows.GetRows();

			switch (parameter)
			{
				#region CellBorderState.bottom
				case (int)CellBorderState.bottom:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Only the bottom color changes, so each cell keeps its other border
							// settings.
							cell._CellStyle.borders.bottomLineColor = this.borders.bottomLineColor;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.bottomW
				case (int)CellBorderState.bottomW:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// bottomW sets the bottom line style, not its color.
							cell._CellStyle.borders.bottomLineStyle = this.borders.bottomLineStyle;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.diagonal
				case (int)CellBorderState.diagonal:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The diagonal member is assigned as a whole.
							cell._CellStyle.borders.diagonal = this.borders.diagonal;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.left
				case (int)CellBorderState.left:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The left color is copied; leftW below handles the left line style.
							cell._CellStyle.borders.leftLineColor = this.borders.leftLineColor;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.leftW
				case (int)CellBorderState.leftW:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Sets the left line style and leaves the left color as it was.
							cell._CellStyle.borders.leftLineStyle = this.borders.leftLineStyle;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.right
				case (int)CellBorderState.right:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The right color is copied; rightW below handles the right line
							// style.
							cell._CellStyle.borders.rightLineColor = this.borders.rightLineColor;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.rightW
				case (int)CellBorderState.rightW:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Sets the right line style and leaves the right color as it was.
							cell._CellStyle.borders.rightLineStyle = this.borders.rightLineStyle;
						}
					}
					break;
				}
				#endregion

				#region CellBorderState.top
				case (int)CellBorderState.top:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The top color is copied; topW below handles the top line style.
							cell._CellStyle.borders.topLineColor = this.borders.topLineColor;
						}
					}
					break;
				}

					#endregion

					#region CellBorderState.topW

				case (int)CellBorderState.topW:
				{
					// This case walks GetRows() with foreach instead of the rows array fetched
					// above.
					foreach(ExcelRow row in  worksheet._Rows.GetRows())
					{
						foreach(BasicExcelCell cell in row.GetCells())
						{
							cell._CellStyle.borders.topLineStyle = this.borders.topLineStyle;
						}
					}
					break;
				}
					#endregion
			}
		}
		#endregion

		#region CellFont

		/// <summary>
		/// The same pattern applies to fonts. parameter picks one font member (attributes, bold
		/// style, color, family, height, name, script or underline), and only that member is copied
		/// into each cell's font.
		/// </summary>
		internal override void ToMakeChanges(ExcelCellFont changed,int parameter)
		{
			ExcelRow[] rows = worksheet._Rows.GetRows();

			switch (parameter)
			{
				#region Atribures
				case (int)FontState.atributes:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The attribute setting is copied on its own, apart from bold style
							// and underline, which have their own cases.
							cell._CellStyle.font._Atributes = this.font._Atributes;
						}
					}
					break;
				}
				#endregion

				#region BoldStyle
				case (int)FontState.BoldStyle:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.font._BoldStyle = this.font._BoldStyle;
						}
					}
					break;
				}
				#endregion

				#region Color
				case (int)FontState.color:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Font color only, not to be confused with the cell background or the
							// pattern colors in the StyleState overload.
							cell._CellStyle.font._Color = this.font._Color;
						}
					}
					break;
				}
				#endregion

				#region Family
				case (int)FontState.family:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.font._Family = this.font._Family;
						}
					}
					break;
				}
				#endregion

				#region Height
				case (int)FontState.height:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Font height only; the family and the name are separate cases.
							cell._CellStyle.font._Height = this.font._Height;
						}
					}
					break;
				}
				#endregion

				#region Name
				case (int)FontState.name:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.font._Name = this.font._Name;
						}
					}
					break;
				}
				#endregion

				#region Script
				case (int)FontState.script:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.font._Script = this.font._Script;
						}
					}
					break;
				}
				#endregion
				
				#region Underline
				case (int)FontState.underline:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Underline only; the script setting is a separate case.
							cell._CellStyle.font._Underline = this.font._Underline;
						}
					}
					break;
				}
				#endregion
			}
		}
		#endregion

		#region Cell style

		/// <summary>
		/// The StyleState selector covers members of the whole style. Here borders and font are
		/// assigned as whole members, while the two overloads above change only one part of them.
		/// </summary>
		internal override void ToMakeChanges(int parameter)
		{
			ExcelRow[] rows = worksheet._Rows.GetRows();

			switch (parameter)
			{
				#region BackgroundColor
				case (int)StyleState.backgroundColor:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The background color is separate from the pattern fore color and the
							// pattern fill style, which have their own cases.
							cell._CellStyle.backgroundColor = this.backgroundColor;
						}
					}
					break;
				}
				#endregion
				#region Borders
				case (int)StyleState.borders:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Every side, every line style and the diagonal are replaced together,
							// unlike the single-side border cases.
							cell._CellStyle.borders = this.borders;
						}
					}

					break;
				}
				#endregion

				#region CellDataFormat
				case (int)StyleState.cellDataFormat:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The cell data format is separate from stringFormat further down;
							// each case sets only its own member.
							cell._CellStyle.cellDataFormat = this.cellDataFormat;
						}
					}
					break;
				}
				#endregion

				#region CellPatternFillStyle
				case (int)StyleState.cellPatternFillStyle:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Sets the pattern fill style; the pattern fore color has its own case
							// below.
							cell._CellStyle.patternFillStyle = this.patternFillStyle;
						}
					}
					break;
				}
				#endregion

				#region CellFont
				case (int)StyleState.cellFont:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The whole font is assigned here, whereas the FontState overload
							// copies one font member.
							cell._CellStyle.font = this.font;
						}
					}
					break;
				}
				#endregion

				#region CellPatternForeColor
				case (int)StyleState.cellPatternForeColor:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.patternForeColor = this.patternForeColor;
						}
					}
					break;
				}
				#endregion

				#region HAlignment
				case (int)StyleState.hAlignment:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Horizontal alignment only; vertical alignment is a separate case.
							cell._CellStyle.hAlignment = this.hAlignment;
						}
					}
					break;
				}
				#endregion

				#region Hidden
				case (int)StyleState.hidden:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// hidden and locked are separate cases, so setting one leaves the
							// other as it was.
							cell._CellStyle.hidden = this.hidden;
						}
					}
					break;
				}
				#endregion

				#region Indent
				case (int)StyleState.indent:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// The indent is copied alone; alignment and rotation keep their
							// current values.
							cell._CellStyle.indent = this.indent;
						}
					}
					break;
				}
				#endregion

				#region Locked
				case (int)StyleState.locked:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.locked = this.locked;
						}
					}
					break;
				}
				#endregion

				#region Rotation
				case (int)StyleState.rotation:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Rotation is copied alone; wrapText and shrinkToFit keep their
							// values.
							cell._CellStyle.rotation = this.rotation;
						}
					}
					break;
				}
				#endregion

				#region ShrinkToFit
				case (int)StyleState.shrinkToFit:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// shrinkToFit and wrapText are separate cases, so setting one does not
							// clear the other.
							cell._CellStyle.shrinkToFit = this.shrinkToFit;
						}
					}
					break;
				}
				#endregion

				#region StringFormat
				case (int)StyleState.stringFormat:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							cell._CellStyle.stringFormat = this.stringFormat;
						}
					}
					break;
				}
				#endregion

				#region VAlignment
				case (int)StyleState.vAlignment:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Vertical alignment only; horizontal alignment is left unchanged.
							cell._CellStyle.vAlignment = this.vAlignment;
						}
					}
					break;
				}
				#endregion

				#region WrapText
				case (int)StyleState.wrapText:
				{
					for(int i = 0;i < rows.Length;i++)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						foreach(BasicExcelCell cell in cells)
						{
							// Sets wrapText and leaves shrinkToFit as it was.
							cell._CellStyle.wrapText = this.wrapText;
						}
					}
					break;
				}
				#endregion
			}
		}
		#endregion
		#endregion
	}
}
