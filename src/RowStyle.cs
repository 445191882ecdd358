/*
 * Pushes a change made to a row's style down to every cell of that row. ExcelStyle calls a
 * ToMakeChanges overload with a parameter code that names the changed property. The override
 * copies that property from this style's own fields into the _CellStyle of each cell that
 * row.GetCells returns at that moment. Border and font codes copy a single field, while the
 * general overload also replaces whole borders or fonts. A code that the switch does not list
 * changes nothing.
 */
namespace Docs.Excel
	{
	internal class RowStyle : ExcelStyle
		{
		/// <summary>
		/// Row whose cells receive every change; it is set once by either constructor.
		/// </summary>
		private ExcelRow row;

		/// <summary>
		/// Takes its starting settings from an XF through the base constructor.
		/// </summary>
		public RowStyle(XF xf, ExcelRow row)
			: base(xf)
			{
			this.row = row;
			}

		/// <summary>
		/// Takes its starting settings from another style, as ColumnStyle does, then binds to the
		/// row.
		/// </summary>
		public RowStyle(ExcelStyle prototip, ExcelRow row)
			: base(prototip)
			{
			this.row = row;
			}

		/// <summary>
		/// The changed argument is not read: each case copies from this style's borders, so those
		/// must already hold the new value when this is called. An empty row leaves nothing to
		/// change.
		/// </summary>
		internal override void ToMakeChanges(ExcelCellBorder changed, int parameter)
			{
			// Fetched again on each call, so cells added to the row since an earlier change also
			// receive this one.
			BasicExcelCell[] Cells = row.GetCells();
			switch( parameter )
				{
				case ExcelStyle.PARAMETER_BORDER_BOTTOM_LINE_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.bottomLineColor = this.borders.bottomLineColor;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_BOTTOM_LINE_STYLE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.bottomLineStyle = this.borders.bottomLineStyle;
					break;
					}
				// Copies only the diagonal setting; every cell keeps its own values for the four
				// sides.
				case ExcelStyle.PARAMETER_BORDER_DIAGONAL:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.diagonal = this.borders.diagonal;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_LEFT_LINE_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.leftLineColor = this.borders.leftLineColor;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_LEFT_LINE_STYLE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.leftLineStyle = this.borders.leftLineStyle;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_RIGHT_LINE_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.rightLineColor = this.borders.rightLineColor;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_RIGHT_LINE_STYLE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.rightLineStyle = this.borders.rightLineStyle;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_TOP_LINE_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.topLineColor = this.borders.topLineColor;
					break;
					}
				case ExcelStyle.PARAMETER_BORDER_TOP_LINE_STYLE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders.topLineStyle = this.borders.topLineStyle;
					break;
					}
				// An unlisted code ends here and leaves the cells unchanged, as an unmatched code
				// does in the other two overloads.
				default:
					break;
				}
			}

		/// <summary>
		/// Each case copies one field of this style's font, so a cell's other font fields stay as
		/// they were.
		/// </summary>
		internal override void ToMakeChanges(ExcelCellFont changed, int parameter)
			{
			BasicExcelCell[] Cells = row.GetCells();
			switch( parameter )
				{
				case ExcelStyle.PARAMETER_FONT_ATTRIBUTES:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Atributes = this.font._Atributes;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_BOLD_STYLE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._BoldStyle = this.font._BoldStyle;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Color = this.font._Color;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_FAMILY:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Family = this.font._Family;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_HEIGHT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Height = this.font._Height;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_NAME:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Name = this.font._Name;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_SCRIPT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Script = this.font._Script;
					break;
					}
				case ExcelStyle.PARAMETER_FONT_UNDERLINE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font._Underline = this.font._Underline;
					break;
					}
				}
			}

		/// <summary>
		/// Covers the properties outside borders and fonts, plus the codes that replace whole
		/// borders or a whole font.
		/// </summary>
		internal override void ToMakeChanges(int parameter)
			{
			BasicExcelCell[] Cells = row.GetCells();
			switch( parameter )
				{
				case ExcelStyle.PARAMETER_BACKGROUND_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.backgroundColor = this.backgroundColor;
					break;
					}
				// Assigns this style's entire borders value, overwriting any side that a cell had
				// set differently.
				case ExcelStyle.PARAMETER_BORDERS:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.borders = this.borders;
					break;
					}
				case ExcelStyle.PARAMETER_CELL_DATA_FORMAT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.cellDataFormat = this.cellDataFormat;
					break;
					}
				case ExcelStyle.PARAMETER_PATTERN_FILL_STYLE:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.patternFillStyle = this.patternFillStyle;
					break;
					}
				// Replaces each cell's whole font and discards the per-cell fields that the font
				// codes would have kept.
				case ExcelStyle.PARAMETER_FONT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.font = this.font;
					break;
					}
				case ExcelStyle.PARAMETER_PATTERN_FORE_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.patternForeColor = this.patternForeColor;
					break;
					}
				case ExcelStyle.PARAMETER_HORIZONTAL_ALIGNMENT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.hAlignment = this.hAlignment;
					break;
					}
				case ExcelStyle.PARAMETER_HIDDEN:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.hidden = this.hidden;
					break;
					}
				case ExcelStyle.PARAMETER_INDENT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.indent = this.indent;
					break;
					}
				case ExcelStyle.PARAMETER_LOCKED:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.locked = this.locked;
					break;
					}
				case ExcelStyle.PARAMETER_ROTATION:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.rotation = this.rotation;
					break;
					}
				case ExcelStyle.PARAMETER_SHRINK_TO_FIT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.shrinkToFit = this.shrinkToFit;
					break;
					}
				case ExcelStyle.PARAMETER_STRING_FORMAT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.stringFormat = this.stringFormat;
					break;
					}
				case ExcelStyle.PARAMETER_VERTICAL_ALIGNMENT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.vAlignment = this.vAlignment;
					break;
					}
				case ExcelStyle.PARAMETR_WRAP_TEXT:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.wrapText = this.wrapText;
					break;
					}
				}
			}
		}
	}
