using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
namespace Docs.Excel
{
	/// <summary>
	/// Basic Excel Cell Class
	/// </summary>
	internal class BasicExcelCell
	{
		#region private fields
		
		internal ExcelCellAddress	_CellIndex;

		/// <summary>
		/// Reference to the worksheet, which contains this cell.
		/// </summary>	
		internal ExcelWorksheet		ParentWsheet;

		/// <summary>
		/// The raw stored value. A date is kept as a serial number and is turned into a DateTime
		/// only by the Value getter.
		/// </summary>
		internal object				_Value           = null;
		internal RichTextString		_RichString		= null;
		internal ExcelStyle			_CellStyle		= null;
		internal MergedExcelCells	MergedCells;

		internal TypeOfCells		_CellType		= TypeOfCells.Blank;
		internal ExcelCellHyperlink	_Hyperlink		= null;
		
		internal string				_FormulaString	= null;
		internal byte[]				_RPN				= null;
		/// <summary>
		/// UsingCells holds the cells this cell's formula reads. Each of them must list this cell
		/// in its UsedInCells, and FindConnection and the value setters keep both sides in step.
		/// </summary>
		internal List<BasicExcelCell>UsingCells;
		//usedInCells - cells, that use value of this cell to calculate thier value
		internal ArrayList			UsedInCells; 
		internal int				IndSst				 ;
		private bool				_Recounting			= false;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="BasicExcelCell"/> class.
		/// </summary>
		/// <param name="Wsheet">The wsheet.</param>
		public BasicExcelCell(ExcelWorksheet Wsheet)
		{
			ParentWsheet	= Wsheet;
			_CellType		= TypeOfCells.Blank;

			UsedInCells 	= new ArrayList();
			UsingCells 		= new List<BasicExcelCell>();

			// The style must be set before the Value assignment below, because the setter reads
			// stringFormat.
			_CellStyle		= new ExcelStyle(ParentWsheet.style);

			_Hyperlink		= new ExcelCellHyperlink(this);
			_RichString = new RichTextString(this);
			// This goes through the setter. With a non-text format, null ends as an empty string
			// with type Blank.
			Value = null;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BasicExcelCell"/> class.
		/// </summary>
		/// <param name="Xf">The xf.</param>
		/// <param name="Value">The value.</param>
		/// <param name="Wsheet">The wsheet.</param>
		/// <param name="RowIndex">Index of the row.</param>
		/// <param name="ColumnIndex">Index of the column.</param>
		internal BasicExcelCell(XF Xf, object Value, ExcelWorksheet Wsheet, Int32 RowIndex, Int32 ColumnIndex)
		{
			_CellType		= TypeOfCells.Blank;
			UsedInCells 	= new ArrayList();
			UsingCells 		= new List<BasicExcelCell>();


			ParentWsheet	= Wsheet;
			_CellIndex 		= new ExcelCellAddress(RowIndex, ColumnIndex, ParentWsheet.WorksheetNumber);

			_CellStyle 		= new BasicCellStyle(Xf, this);
			_Hyperlink		= new ExcelCellHyperlink(this);
			_RichString = new RichTextString(this);
			
			this._Value		= Value;

			// Each cell on this column's UsedInCell list is linked both ways: it goes into this
			// cell's UsedInCells, and this cell goes into its UsingCells.
			if (Wsheet.ColumnWidths[ColumnIndex].UsedInCell.Count > 0)
				foreach (BasicExcelCell cell in Wsheet.ColumnWidths[ColumnIndex].UsedInCell)
				{
					UsedInCells.Add(cell);
					cell.UsingCells.Add(this);
				}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BasicExcelCell"/> class.
		/// </summary>
		/// <param name="Style">The style.</param>
		/// <param name="Wsheet">The wsheet.</param>
		/// <param name="RowIndex">Index of the row.</param>
		/// <param name="ColumnIndex">Index of the column.</param>
		internal BasicExcelCell(ExcelStyle Style, ExcelWorksheet Wsheet, Int32 RowIndex, Int32 ColumnIndex)
		{
			_CellType 		= TypeOfCells.Blank;
			UsedInCells 	= new ArrayList();
			UsingCells 		= new List<BasicExcelCell>();


			ParentWsheet	= Wsheet;
			_CellIndex 		= new ExcelCellAddress(RowIndex, ColumnIndex, ParentWsheet.WorksheetNumber);

			_CellStyle 		= new ExcelStyle(Style);
			_Hyperlink		= new ExcelCellHyperlink(this);
			_RichString = new RichTextString(this);
			

			this._Value		= null;
			if (Wsheet.ColumnWidths[ColumnIndex].UsedInCell.Count > 0)
				foreach (BasicExcelCell cell in Wsheet.ColumnWidths[ColumnIndex].UsedInCell)
				{
					UsedInCells.Add(cell);
					cell.UsingCells.Add(this);
				}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BasicExcelCell"/> class.
		/// </summary>
		/// <param name="prototip">The prototip.</param>
		/// <param name="worksheet">The worksheet.</param>
		internal BasicExcelCell(BasicExcelCell prototip, ExcelWorksheet worksheet)
		{
			// The copy keeps the row and column but takes the target sheet's number.
			_CellIndex = new ExcelCellAddress(prototip._CellIndex.RowIndex,prototip._CellIndex.ColumnIndex,worksheet.WorksheetNumber);

			ParentWsheet = worksheet;
			_CellType = prototip._CellType;

			_CellStyle = new ExcelStyle(prototip._CellStyle);
			_Hyperlink = new ExcelCellHyperlink(prototip._Hyperlink, this);
			_RichString = new RichTextString(prototip._RichString.RichString, this);
			MergedCells = prototip.MergedCells;

			_Value		= prototip._Value;

			// Структура формирования взаимосвязей между ячейками
			UsedInCells = new ArrayList();
			UsingCells = new List<BasicExcelCell>();
			foreach (BasicExcelCell cell in worksheet.ColumnWidths[_CellIndex.ColumnIndex].UsedInCell)
			{
				UsedInCells.Add(cell); 
				cell.UsingCells.Add(this);
			}

   			// Дополнительно формирование формульных ячеек
			if (_CellType == TypeOfCells.Formula)
				if (!FormulaParser.Find3DRef(prototip._RPN))
				{
					_RPN = prototip._RPN.Clone() as byte[];
					_FormulaString = prototip._FormulaString;
				}
				else
					Value = _Value;

			// Дополнительно формирование гиперссылки на ячейку. Или текст если листы отличаются
			if (_CellType == TypeOfCells.Hyperlink)
				if (prototip._Hyperlink.TypeOfLink == TypeOfHyperlink.BOOKMARK)
				{
					string sheetName = prototip._Hyperlink.Link.Split('!')[0];
					if (sheetName != worksheet._Name)
					{
						_CellType = TypeOfCells.LabelSST;
						_Value = prototip._Hyperlink._Description;
					}
					else
						_Hyperlink = new ExcelCellHyperlink(prototip._Hyperlink, this);
				}
		}
		#endregion Constructors
		#region public value format processing

		
		/// <summary>
		/// Parses the property Value by format
		/// </summary>
		/// <returns>Format string with correct format</returns>
		public string ValueWithFormat()
		{
			// Null, empty text and non-numeric text come back unformatted.
			if (_Value == null)
				return "";
			if (_Value.ToString() == "")
				return "";

			// не число ---------------
			if (!Functions.IsDouble(_Value.ToString()))
				return _Value.ToString();

			string format = GetCorrectFormat();
			TypeOfCellDataFormat	type = GetFormatType(format);

			// Возвращаем строковое значение изначал.
			if (format == "" | format == "@" | format.ToUpper() == "GENERAL")
				return _Value.ToString();
			string fractionText ="";
			
			decimal value;
			try
			{
				value = Convert.ToDecimal(_Value);
			}
			catch
			{
				return _Value.ToString();
			}
			// The fraction text is built first, then the format is cut at the '/' position, so
			// only the whole-number part goes through string.Format. For example, 2.5 with "# ?/2"
			// gives "2 " plus "1/2", which is "2 1/2".
			if (type == TypeOfCellDataFormat.Fractional)
			{
				int PositionFract;
				fractionText = DecimalToIndicatedDivision(value, format, out PositionFract);
				format = format.Remove(PositionFract);
			}
			// This loop strips format characters that string.Format would misread. A backslash
			// skips the next character, and quoted text is skipped up to its closing quote. "_-"
			// is removed, while any other '_' becomes a space. Parentheses, '*' and '?' are
			// dropped, and '-' is dropped except in date formats. index-- re-examines the
			// character that shifts into the removed slot.
			for (int index = 0; index < format.Length; index++)
			{
				switch (format[index])
				{
					case '\\': { index++; break; }
					case '"':
						{	for (int i = index + 1; i < format.Length; i++)
							{	if (format[i] == '"')
								{	index += i - index;
									break;
								}
							}
							break;
						}
					case '_':
						{
							if (format.Length > index + 1)
							{
								if (format[index + 1] == '-')
								{
									format = format.Remove(index, 2);
									index--;
								}
								else
								{
									format = format.Remove(index, 1);
									format = format.Insert(index, " ");
								}
							}
							else
							{
								format = format.Remove(index, 1);
								format = format.Insert(index, " ");
							}
							break;
						}
					case '(': case ')': case '*': case '?':
						{
							format = format.Remove(index, 1);
							index--;
							break;
						}
					case '-':
						{
							if (type != TypeOfCellDataFormat.DataTime)
							{
								format = format.Remove(index, 1);
								index--;
							}
							break;
						}
				}
			}
			if (type == TypeOfCellDataFormat.Fractional)
			{
				// The (int) cast truncates toward zero, so 2.75 shows its whole part as 2 before
				// the fraction text.
				format = string.Format("{0:" + format + "}", (int)value);
				format = format + fractionText;
			}
			else if (type == TypeOfCellDataFormat.DataTime)
			{
				format = DateToString(value, format);
			}
			else
			{
				// en-US fixes '.' as the decimal and ',' as the group separator whatever the
				// machine culture is.
				var info = new CultureInfo("en-US", false);
				format = string.Format(info, "{0:" + format + "}", value);
			}
			// This removes the leading spaces that '_' padding leaves.
			return format.TrimStart(' ');
		}

		/// <summary>
		/// Gets correct format string.
		/// </summary>
		/// <returns></returns>
		internal string GetCorrectFormat()
		{
			// Sections are split on ';' and the first section that qualifies is returned. A
			// section without brackets always qualifies, so later sections are never tried once
			// one is reached.
			if (_CellStyle.stringFormat == "" | _CellStyle.stringFormat == "@")
				return "";
			
			string stringFormat = _CellStyle.stringFormat;
			string[] textFormats = stringFormat.Split(';');
			string correctFormat = "@";
			bool isFoundFormat = false;

			int indStartPos;
			string specificor;
			Match regComparison;
			Match regAccounting;
			double cellValue;
			for (int iForm = 0; iForm < textFormats.Length; iForm++)
			{
				specificor = "";
				indStartPos = 0;
				// specificor ends as the text from the last '[' that has a ']' after it through
				// the final ']'. For example, "[Red][<100]0" gives "[<100]" at position 5.
				for (int iChar = 0; iChar < textFormats[iForm].Length; iChar++)
				{
					if (textFormats[iForm][iChar] == '[') 
					{
						for (int n = iChar + 1; n < textFormats[iForm].Length; n++)
						{
							if (textFormats[iForm][n] == ']')
							{
								specificor = textFormats[iForm].Substring(iChar, (n - iChar) + 1);
								indStartPos = iChar;
							}
						}
					}
				}
				// For "[<100]" the comparison match is "<" and the compared value is "100". For
				// "[$X-1]#,##0" the accounting match is "$X-", and the section becomes "X#,##0".
				regComparison = Regex.Match(specificor, @"(?<=\[)(=|<>|<=|>=|<|>)");
				regAccounting = Regex.Match(specificor, @"\$.+-");
				cellValue = 0;

				if (_Value != null)
				{
					// Text that does not parse compares as 0.
					double.TryParse(_Value.ToString(), out cellValue);
				}

				if (!isFoundFormat && regComparison.Length > 0)
				{
					double sideValue = 0;
					string sideValueString = specificor.Substring(1 + regComparison.Length, specificor.Length - (regComparison.Length + 2));

					double.TryParse(sideValueString, out sideValue);

					switch (regComparison.Value)
					{
						case "=":
							if (cellValue == sideValue) { correctFormat = textFormats[iForm]; isFoundFormat = true; } break;
						case "<>":
							if (cellValue != sideValue) { correctFormat = textFormats[iForm]; isFoundFormat = true; } break;
						case "<=":
							if (cellValue <= sideValue) { correctFormat = textFormats[iForm]; isFoundFormat = true; } break;
						case ">=":
							if (cellValue >= sideValue) { correctFormat = textFormats[iForm]; isFoundFormat = true; } break;
						case "<":
							if (cellValue < sideValue) { correctFormat = textFormats[iForm]; isFoundFormat = true; } break;
						case ">":
							if (cellValue > sideValue) { correctFormat = textFormats[iForm]; isFoundFormat = true; } break;
						default:
							break;
					}
					// As with the other brackets below, the condition is removed from the section used.
					if (isFoundFormat)
						correctFormat = correctFormat.Replace(specificor, "");
				}
				if (!isFoundFormat && regAccounting.Length > 0)
				{
					correctFormat = textFormats[iForm];
					correctFormat = correctFormat.Replace(specificor, "");
					correctFormat = correctFormat.Insert(indStartPos, regAccounting.Value.Substring(1, (regAccounting.Value.Length - 2)));
					isFoundFormat = true;
				}
				// Any other bracket, such as a colour, is removed and the section is used.
				if (!isFoundFormat && regAccounting.Length == 0 && regComparison.Length == 0 && specificor.Length > 0)
				{
					correctFormat = textFormats[iForm];
					correctFormat = correctFormat.Replace(specificor, "");
					isFoundFormat = true;
				}
				if (!isFoundFormat && regAccounting.Length == 0 && regComparison.Length == 0 && specificor.Length == 0)
				{
					correctFormat = textFormats[iForm];
					isFoundFormat = true;
				}
				if (isFoundFormat)
					break;
			}
			
			// If no section qualifies (every comparison false), "@" is returned.
			return correctFormat;
		}

		/// <summary>
		/// Gets the type of the format.
		/// </summary>
		/// <param name="format">The format.</param>
		/// <returns></returns>
		internal static TypeOfCellDataFormat GetFormatType(string format)
		{
			// Bracketed parts are removed first so their text does not count. The last character
			// that passes any test decides the type: "0.00%" is Percentage, and "d/m/yy" is
			// DataTime. Digit places after a '/' stay in the fraction: "# ?/?" is Fractional.
			TypeOfCellDataFormat type = TypeOfCellDataFormat.Unknown;
			for (int i = 0; i < format.Length; i++)
			{
				if (format[i] == '[')
				{
					for (int n = i + 1; n < format.Length; n++)
					{
						if (format[n] == ']')
						{
							format = format.Remove(i, (n - i) + 1);
						}
					}
				}
			}
			for (int i = 0; i < format.Length; i++)
			{
				if ((format[i] == '#' || format[i] == '0' || format[i] == '?') && type != TypeOfCellDataFormat.Fractional)
				{
					type = TypeOfCellDataFormat.Numerical;
				}
				if ((format[i] == 'y' || format[i] == 'm' || format[i] == 'M' || format[i] == 'd' || format[i] == 'h' || format[i] == 's'))
				{
					type = TypeOfCellDataFormat.DataTime;
				}
				if (format[i] == '/')
				{
					type = TypeOfCellDataFormat.Fractional;
				}
				if (format[i] == CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol.ToCharArray()[0])
				{
					type = TypeOfCellDataFormat.Financial;
				}
				if (format[i] == '%')
				{
					type = TypeOfCellDataFormat.Percentage;
				}
				if (format[i] == '@')
				{
					type = TypeOfCellDataFormat.General;
				}
			}
			return type;
		}

		/// <summary>
		/// Resets cell references.
		/// </summary>
		internal void ResetReference()
		{
			// Only this cell's two lists are cleared. The matching entries on the other cells are
			// left as they are.
			UsedInCells.Clear();//Store references between formula`s cell and value`s cells
			UsingCells.Clear();
		} // ResetReference()
		#endregion
		#region private value format processing
		// Преобразует число в указанную дробь
		/// <summary>
		/// Преобразует число в указанную дробь. Возвращает положение дроби.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		/// <param name="FractPosition">The fract position.</param>
		/// <returns>Dec to fraction</returns>
		private string DecimalToIndicatedDivision(decimal value, string format, out int FractPosition)
		{
			// This returns the fraction text and, through FractPosition, the index of '/' in the
			// format (0 if there is none). FractPosition is set before any early "0" return.
			bool isFounded=false;
			int formatDenominator=1;
			FractPosition=0;

			// приводим числа к ширине дроби 1/xx
			double denominator=1;
			// The digits after the decimal separator become the numerator over a power of ten:
			// 0.75 gives 75/100. The split accepts both '.' and ',' because the number is
			// converted with the current culture.
			string valueText = Convert.ToString(value);
			string[] valueParts=valueText.Split(new Char[] {'.',','});
			double numerator = valueParts.Length > 1 ? Convert.ToDouble(valueParts[1]) : 0;
			for (int i=0;valueParts.Length > 1 && i<valueParts[1].Length;i++)denominator*=10;
			//---------
			// ищем позицию дроби
			for (int number = 0; number < format.Length; number++)
			{
				if (format[number]=='/')
				{
					FractPosition=number;
					break;
				}
			}
			// A whole number has no fraction to show: 0 gives "0", as below, and others nothing.
			if (numerator == 0) return value == 0 ? "0" : "";
			// The denominator is read from the digits after '/'. '2', '4' and '8' are fixed, "16"
			// gives 16, and '1' followed by zeros gives a power of ten. '?' moves on to the next
			// character, and any other character stops the scan.
			for (int number = 1; FractPosition + number+1 <= format.Length; number++)
			{
				switch (format[FractPosition + number])
				{
					case '1':
					   for (int j = FractPosition + number+1; j < format.Length; j++)
						{
							if (format[j]=='6')
							{
								if(value<0.0625m)return "0";
								isFounded=true;
								formatDenominator=16;

								break;
							}
							else if(format[j]!='0') break;
							else
							{
								isFounded=true;
								formatDenominator*=10;
							}
						}  
						break;
					case '2':
						if(value<0.5m)return "0";
						isFounded=true;
						formatDenominator=2;
						break;
					case '4':
						if(value<0.25m)return "0";
						isFounded=true;
						formatDenominator=4;
						break;
					case '8':
						if(value<0.125m)return "0";
						isFounded=true;
						formatDenominator=8;
						break;
					case '3':break;
				}
				if (isFounded) break;
				else if (format[FractPosition + number] != '?') break; 
			}
			// With a fixed denominator the fraction is rescaled: 75/100 with "/4" uses a divider
			// of 25 and gives 3/4.
			if (isFounded)
			{
				double Devider = denominator / formatDenominator;
				denominator/=Devider;
				numerator/=Devider;
			}
			else
			{
				// Otherwise the fraction is reduced by repeated division until the remainder is
				// below 1. For 75/100 the divisor found is 25, which gives 3/4.
				double dividend=denominator;
				double divisor=numerator;
				int quotient;double remainder;
				do
				{
					quotient=(int)(dividend/divisor);
					remainder=dividend-divisor*quotient;
					if(remainder==0 || remainder<1)
					{
						remainder=divisor;
						break;
					}
					dividend=divisor;
					divisor=remainder;
					
				}
				while (true);
				denominator/=remainder;
				numerator/=remainder;
			}
			denominator=Math.Round(denominator);
			numerator=Math.Round(numerator);
			// After rounding the numerator is at least 1.
			if(numerator<1)numerator=1;

			return Convert.ToString(numerator)+"/"+Convert.ToString(denominator);

		}
		private string DateToString(decimal serial, string format)
		{
			// Serials up to 59 count days from 1899-12-31, and larger serials count one day less.
			// Serial 1 is 1900-01-01, and serial 61 is 1900-03-01.
			long days = (long)serial/1;
			double dayFraction = (double)serial-days;
			DateTime result = new DateTime(1899, 12, 31, 0, 0, 0);
			if (serial <= 59)
				result = result.AddDays(days);
			else
				result = result.AddDays(days-1);
			// The fractional day becomes whole seconds: 0.5 adds 43200 seconds, which is 12:00.
			dayFraction*=1000000000;
			double seconds = dayFraction/115740740.74;
			seconds*=10000;
			seconds = Math.Round(seconds);
			result = result.AddSeconds(seconds);
			// A bare "mm" is shown as the month.
			if (format == "mm")
			{
				format = "MM";
			}
			// "am/pm" becomes an escaped literal "AM" or "PM" of the same length, so the match
			// indices below still line up.
			Match regExpAP = Regex.Match(format, @"am/pm");
			if (regExpAP.Value != "")
			{
				if (result.Hour >= 12)
				{
					format = format.Replace("am/pm", @"P\M");
				}
				else
				{
					format = format.Replace("am/pm", @"A\M");
				}
			}
			// A run of 'm' is turned into 'M' (month) when a 'y' or 'd' sits one separator away:
			// before the run, or after it when the run starts the format, or when the run starts
			// the format with nothing one separator after it, as "mmm". Other runs stay minutes.
			MatchCollection regExp = Regex.Matches(format, @"m+");
			for (int index = 0; index < regExp.Count; index++)
			{
				int startIndex = regExp[index].Index;
				if (startIndex == 0)
				{
					if (format.Length <= regExp[index].Length + 1 || format[regExp[index].Length + 1] == 'y' || format[regExp[index].Length + 1] == 'd')
					{
						format = format.Remove(startIndex, regExp[index].Length);
						for (int n = 0; n < regExp[index].Length; n++)
						{
							format = format.Insert(startIndex, "M");
						}
					}
				}
				else
				{
					if (startIndex > 1)
					{
						if (format[startIndex - 2] == 'y' || format[startIndex - 2] == 'd')
						{
							format = format.Remove(startIndex, regExp[index].Length);
							for (int n = 0; n < regExp[index].Length; n++)
							{
								format = format.Insert(startIndex, "M");
							}
						}
					}
				}
			}
			// Hours are always shown on the 24-hour clock.
			format = format.Replace("h", "H");
			return result.ToString(format, CultureInfo.CurrentCulture);
		}
		#endregion
		#region internal parameters

		internal byte[] RPN
		{
			get { return _RPN; }
			set { _RPN = value; }
		}
		#endregion

		#region Public methods
		public ExcelCell[] GetTracePrecedents()
		{
			// Each cell this formula reads is looked up by row and column in its own sheet.
			ExcelCell[] ret = new ExcelCell[this.UsingCells.Count];
			for (int i = 0; i < ret.Length; i++)
				ret[i] = ParentWsheet.ParentWbook._Worksheets[UsingCells[i]._CellIndex.WsheetIndex]._Rows[UsingCells[i]._CellIndex.RowIndex].Cells[UsingCells[i]._CellIndex.ColumnIndex];
			return ret;
		}
		#endregion
		#region internal methods
		internal ExcelCellAddress CellIndex
		{
			get { return _CellIndex; }
			set { _CellIndex = value; }
		}
		internal TypeOfCells	CellType		{
			get { return _CellType; }
			set { _CellType = value; }
		}
		public string			FormulaString {
			// Формульная строка ячейки

			//     Если задана формульная строка,
			//     то она обрабатывается, 
			//     иначе возвращается пустая строка
			get
			{
				// A merged cell other than the top-left one reports the top-left cell's formula.
				if (IsMerged && !IsTopLeftCell)
					return ParentWsheet.Cells[MergedCells.FirstRow, MergedCells.FirstColumn].FormulaString;
				return this._FormulaString;
			}
		}
		public ExcelCellHyperlink		Hyperlink
		{
			// Ссылка на ячейку
			get{ return _Hyperlink; }
			set{ _Hyperlink = value; }
		}
		public bool				IsEmpty	
		{
			get{return (CellType == TypeOfCells.Blank);}
		}
		internal bool			IsFormula{
			get
			{
				if (_CellType == TypeOfCells.Formula) return true;
				else return false;
			}
		}
		public bool				IsMerged	
		{
			get { return MergedCells.IsMerged; }
			set
			{
				// Only un-merging is handled. Assigning true has no effect.
				if (IsMerged && !value)
				{
					int fRow = MergedCells.FirstRow;
					int lRow = MergedCells.LastRow;
					int fCol = MergedCells.FirstColumn;
					int lCol = MergedCells.LastColumn;

					for (int i = fRow; i <= lRow; i++)
					{
						for (int j = fCol; j <= lCol; j++)
						{
							ParentWsheet.Rows[i][j].MergedCells.IsMerged = false;
						}
					}
				}
			}
		}
		internal bool			IsTopLeftCell{
			get
			{
				if (IsMerged && MergedCells.FirstRow == _CellIndex.RowIndex && MergedCells.FirstColumn == _CellIndex.ColumnIndex)
					return true;
				return false;
			}
		}
		public RichTextString	RichString	
		{
			get{return _RichString;}
			set
			{
				// Setting rich text also replaces the value with its plain text and makes the cell
				// a LabelSST.
				this._RichString = value;
				this._Value = _RichString.ToString();
				_CellType = TypeOfCells.LabelSST;
			}
		}
		internal ExcelStyle		Style		
		{
			get{return this._CellStyle;}
			set{ this._CellStyle = new ExcelStyle(value); }
		}
		public object			Value		
		{
			get
			{
				// With a date format, a stored serial is returned as a DateTime. A negative
				// serial, or a value that is not a boxed double (the unboxing cast throws), is
				// returned as stored.
				if (GetFormatType(GetCorrectFormat()) == TypeOfCellDataFormat.DataTime) //дата
				{
					try
					{
						if ((double)this._Value < 0)
							return _Value;
						long days = (long)((double)_Value / 1);
						double dayFraction = (double)_Value - days;
						DateTime result = new DateTime(1899, 12, 31, 0, 0, 0);
						if ((double)_Value <= 59)
							result = result.AddDays(days);
						else
							result = result.AddDays(days - 1);
						dayFraction *= 1000000000;
						double seconds = dayFraction / 115740740.74;
						seconds *= 10000;
						seconds = Math.Round(seconds);
						result = result.AddSeconds(seconds);
						return result;
					}
					catch (Exception) {return _Value;}
					
				}
				else
					return _Value;
					
			}
			set
			{
				// Если формат ячейки - не текст
				if (this._CellStyle.stringFormat != "@")
				{
					// Every numeric type is stored as a double with type Number.
					if (value is float || value is double || value is decimal || value is byte || value is short || value is int || value is long)
					{
						this._Value		= Convert.ToDouble(value, new CultureInfo("en-US"));
						_CellType		= TypeOfCells.Number;
					}
					else if (value is bool)
					{
						this._Value		= Convert.ToBoolean(value, new CultureInfo("en-US"));
						_CellType		= TypeOfCells.Boolean;
					}
					else if (value is DateTime)
					{
						// A DateTime is turned into a serial number, the inverse of the getter.
						// Integer division gives whole days, and dates from day 60 on get one
						// extra day. 12:00 gives a fraction of 0.5 after rounding to 8 places. The
						// cell's format is set to Date_Time.
						TimeSpan t = (DateTime)value - new DateTime(1899, 12, 31, 0, 0, 0);
						double days = t.Ticks / 864000000000;
						double dayFraction = Math.Round(((t.Ticks - days * 864000000000) / 10000000) * 0.000011574074, 8);
						if (days >= 60)
							days = days + 1;
						this._Value = Convert.ToDouble(days + dayFraction, new CultureInfo("en-US"));
						this._CellStyle.stringFormat = DefinedFormats.Date_Time;
						_CellType = TypeOfCells.Number;
					}
					else if (value is string)
					{
						// Обнаружение формульной строки
						_FormulaString	=  (string)value;
						if (this._FormulaString.Length > 0)
						{
							// Расчет формульной строки
							if (_FormulaString[0] == '=')
							{
								// The type is set to Formula before parsing. Any failure while
								// parsing, linking or calculating clears the formula string and
								// the value and leaves the cell Blank.
								_CellType = TypeOfCells.Formula;
								try
								{
									this.RPN = FormulaParser.StringToRPN(this._FormulaString.Substring(1), ParentWsheet);
									FindConnection();
									// This catches only a direct loop, where one cell both reads
									// and is read by this cell.
									if (IsReversibleReferens())
										throw new Exception("Exception. Reversible reference.");
									ReCountFormula();
								}
								catch
								{
									this._FormulaString	= String.Empty; _Value = String.Empty; _CellType = TypeOfCells.Blank;
								}
							}
							// Иначе - ячейка с числовыми или текстовыми данными
							else
							{
								// Text is stored as it is, never as a number. Cells that read this
								// one are recalculated, and this cell is unlinked from the cells
								// it used to read.
								this._Value = _FormulaString;
								_RichString.RichString.Clear();
								if (_CellType == TypeOfCells.Hyperlink)
									Hyperlink.Description = _Value.ToString();
								// Если ячейка содержала связи, то следует обновить значение, для зависимых ячеек
								else
								{
									if (UsedInCells.Count > 0)
									{
										foreach (BasicExcelCell cl in UsedInCells)
											cl.ReCountFormula();
									}
									if (UsingCells.Count > 0)
									{
										foreach (BasicExcelCell cl in UsingCells)
											cl.UsedInCells.Remove(this);
										UsingCells.Clear();
									}
								}
								_CellType = TypeOfCells.LabelSST;
							}

						}
						// Задание пустого значения для ячейки
						else
						{
							// An empty string makes the cell Blank and clears the hyperlink
							// target.
							if (_CellType == TypeOfCells.Hyperlink)
								Hyperlink.Link = String.Empty;
							_Value = String.Empty;
							_CellType = TypeOfCells.Blank;
						}
					}
					else
					{
						// null and any other unlisted type make the cell Blank.
						if (_CellType == TypeOfCells.Hyperlink)
							Hyperlink.Link = String.Empty;
						_Value = String.Empty;
						_CellType = TypeOfCells.Blank;
					}
				}
				else
				{
					// With the text format "@", every value is stored as its ToString text, and null
					// makes the cell Blank.
					this._Value = Convert.ToString(value);
					_CellType = value == null ? TypeOfCells.Blank : TypeOfCells.LabelSST;
				}
				// For a number, logical value, date or blank too, as the text branch above and
				// ParseValue do, cells that read this one are recalculated, and this cell is
				// unlinked from the cells its former formula read. The linked cells are used
				// themselves here and above, as one of them may be on a sheet that was removed
				// or moved.
				if (!(value is string))
				{
					foreach (BasicExcelCell cl in UsedInCells.ToArray())
						cl.ReCountFormula();
					foreach (BasicExcelCell cl in UsingCells)
						cl.UsedInCells.Remove(this);
					UsingCells.Clear();
				}
			}
		}
		#endregion
		#region private methods
		internal void FindConnection()
		{
			// This only adds links. A cell the formula no longer reads stays linked until the
			// lists are cleared.
			ArrayList usedCells = FormulaParser.FindUsedCells(this.RPN, this, ParentWsheet);
			foreach (BasicExcelCell cell in usedCells)
				if (!IsUsingCell(cell))
					UsingCells.Add(cell);
			foreach (BasicExcelCell cell2 in UsingCells)
			{
				int r = cell2.CellIndex.RowIndex;
				int c = cell2.CellIndex.ColumnIndex;
				int wsI = cell2.CellIndex.WsheetIndex;
				if (!ParentWsheet.ParentWbook._Worksheets[wsI].Rows[r][c].IsUsedInCell(this))
					ParentWsheet.ParentWbook._Worksheets[wsI].Rows[r][c].UsedInCells.Add(this);
			}
		}
		internal void ReCountFormula()
		{
			Object value = new object();
			try
			{
				// Links are refreshed before calculating, and Calculate reads the values of the
				// referenced cells.
				this.FindConnection();
				value = FormulaParser.Calculate(this.RPN, ParentWsheet);
			}//parser
			catch
			{
				this._FormulaString = String.Empty;
				Value = this._Value;
				value = this._Value;
			}
			// A changed value is passed on: each cell that reads this one, directly or through
			// other cells, is recalculated once, after the cells it reads.
			bool changed = !Equals(value, this._Value);
			this._Value = value;
			if (changed && !_Recounting)
			{
				_Recounting = true;
				List<BasicExcelCell> readers = new List<BasicExcelCell>();
				AddReaders(readers);
				for (int i = readers.Count - 1; i >= 0; i--)
					readers[i].ReCountFormula();
				foreach (BasicExcelCell cl in readers)
					cl._Recounting = false;
				_Recounting = false;
			}
		}//ReCount
		private void AddReaders(List<BasicExcelCell> readers)
		{
			// Depth first, so a cell comes after every cell that reads it. A marked cell is not
			// walked again, which also ends a loop of references.
			foreach (BasicExcelCell cl in UsedInCells)
				if (!cl._Recounting)
				{
					cl._Recounting = true;
					cl.AddReaders(readers);
					readers.Add(cl);
				}
		}
		private bool IsReversibleReferens()
		{
			// The check compares the two lists directly, so it finds only two-cell loops.
			foreach (BasicExcelCell c1 in UsingCells)
				foreach (BasicExcelCell c2 in UsedInCells)
					if (c1 == c2) return true;
			return false;
		}
		private bool IsUsedInCell(BasicExcelCell Cell)
		{
			for (int i = 0; i < UsedInCells.Count; i++)
				if (Cell == (BasicExcelCell)UsedInCells[i])
					return true;
			return false;
		}
		private bool IsUsingCell(BasicExcelCell Cell)
		{
			for (int i = 0; i < UsingCells.Count; i++)
				if (Cell == UsingCells[i])
					return true;
			return false;
		}
		// Обработка вводимой пользователем строки
		internal void ParseValue(string value)
		{
			// Если формат ячейки - не текст
			if (_CellStyle.stringFormat != "@")
			{
				// Обнаружение формульной строки
				if (value.Length > 0)
				{
					// Проверка формульной строки в недопустимых случаях
					if (value[0] == '=')
					{

						// Unlike the Value setter, a failed parse here leaves _FormulaString
						// unchanged and only sets the type to Blank.
						_CellType = TypeOfCells.Formula;
						try
						{
							this.RPN = FormulaParser.StringToRPN(value.Substring(1), ParentWsheet);
							FindConnection();
							if (IsReversibleReferens())
								throw new Exception("Exception. Reversible reference.");
							ReCountFormula();

						}
						catch
						{
							_CellType = TypeOfCells.Blank;
						}
					}
					// Иначе - ячейка с числовыми или текстовыми данными
					else
					{
						_RichString.RichString.Clear();
						if(_CellType == TypeOfCells.Hyperlink)
							Hyperlink.Description = value;
						// Если введена строка, превращающаяся в число, то это число
						if (Functions.IsDouble(value)|Functions.IsNumber(value))
						{
							_CellType = TypeOfCells.Number;
							_Value = Convert.ToDouble(value);
						}
						else if (Functions.IsBool(value.ToString()))
						{
							_CellType = TypeOfCells.Boolean;
							_Value = Convert.ToBoolean(value);
						}
						else
						{
							_CellType = TypeOfCells.LabelSST;
							_Value = value;
						}
						// Если ячейка содержала связи, то следует обновить значение, для зависимых ячеек
						if (UsedInCells.Count > 0)
						{
							foreach (BasicExcelCell cell in UsedInCells)
							{
								int r = cell.CellIndex.RowIndex;
								int c = cell.CellIndex.ColumnIndex;
								int wsI = cell.CellIndex.WsheetIndex;
								ParentWsheet.ParentWbook._Worksheets[wsI].Rows[r][c].ReCountFormula();
							}
						}
						foreach (BasicExcelCell cell in UsingCells)
						{
							int r = cell.CellIndex.RowIndex;
							int c = cell.CellIndex.ColumnIndex;
							int wsI = cell.CellIndex.WsheetIndex;
							ParentWsheet.ParentWbook._Worksheets[wsI].Rows[r][c].UsedInCells.Remove(this);
						}
						UsingCells.Clear();
					}

				}
				// Задание пустого значения для ячейки
				else
				{
					// An empty input makes the cell Blank but keeps the previous _Value.
					if(_CellType == TypeOfCells.Hyperlink)
						Hyperlink.Link = "";
					_CellType = TypeOfCells.Blank;
				}
			}
			else
			{
				_Value = value;
				_CellType = TypeOfCells.LabelSST;
			}
		}
		
		#endregion
	}
}
