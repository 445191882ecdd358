/*
 * Pushes a change made to a column's style down to every cell of that column. ExcelStyle calls one
 * of the three ToMakeChanges overloads with a parameter code that names the changed property. The
 * override reads the new value from this style's own fields and writes it into the _CellStyle of
 * each cell that column.GetCells returns at that moment. The border and font overloads copy a
 * single field of the borders or font, while the general overload also replaces whole borders or
 * fonts. A code that the switch does not list changes nothing.
 */
namespace Docs.Excel
	{
	internal class ColumnStyle : ExcelStyle
		{
		/// <summary>
		/// Column whose cells receive every change; the constructor sets it and each ToMakeChanges
		/// call reads it again.
		/// </summary>
		internal ExcelColumn column;

		/// <summary>
		/// Takes its starting settings from the prototype style through the base constructor, then
		/// binds to the column.
		/// </summary>
		public ColumnStyle(ExcelStyle prototip, ExcelColumn column)
			: base(prototip)
			{
			this.column = column;
			}

		/// <summary>
		/// The changed argument is not read: each case copies from this style's borders, so those
		/// must already hold the new value when this is called. With an empty column the loops do
		/// nothing.
		/// </summary>
		internal override void ToMakeChanges(ExcelCellBorder changed, int parameter)
			{
			// Fetched again on each call, so cells added to the column since an earlier change
			// still receive this one.
			BasicExcelCell[] Cells = column.GetCells();
			switch( parameter )
				{
				// Each side has a colour and a line style; each case sets just that one field on
				// every cell.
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
				}
			}

		/// <summary>
		/// Each font case copies one field of this style's font into each cell's font, so a cell's
		/// other font fields, such as name or height, stay as they were.
		/// </summary>
		internal override void ToMakeChanges(ExcelCellFont changed, int parameter)
			{
			BasicExcelCell[] Cells = column.GetCells();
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
		/// Handles the properties outside borders and fonts, plus the two codes that replace a
		/// cell's whole borders or whole font at once.
		/// </summary>
		internal override void ToMakeChanges(int parameter)
			{
			BasicExcelCell[] Cells = column.GetCells();
			switch( parameter )
				{
				case ExcelStyle.PARAMETER_BACKGROUND_COLOR:
					{
					for( int i = 0; i < Cells.Length; i++ )
						Cells[i]._CellStyle.backgroundColor = this.backgroundColor;
					break;
					}
				// Unlike the single-side border codes, this assigns this style's entire borders
				// value, so any side that a cell had set differently is overwritten.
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
				// Replaces each cell's whole font with this style's font and discards any per-cell
				// font fields that the font overload's codes would have kept.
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
