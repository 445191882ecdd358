using System;
using System.Collections.Generic;
using System.Globalization;

namespace Docs.Excel
{
	/// <summary>
	/// Registry of the built-in formula functions, indexed by BIFF function id, and the value
	/// tests and conversions shared by the formula parser, the functions and the cell writers.
	/// </summary>
	/// <remarks>
	/// Inside the formula engine a logical value read from a file is the text "true" or "false"
	/// (ErrorType.GetTypeError), and an error value is its text, such as "#DIV/0!".
	/// </remarks>
	internal static class Functions
	{
		#region Registry

		/// <summary>
		/// Language of the local function names, 0 to 6: English, Norwegian, German, Spanish,
		/// French, Italian and Portuguese. InitFunctions and the parser build functions with it.
		/// </summary>
		public static int LocId = 0;

		/// <summary>
		/// Registered functions indexed by BIFF function id; an id without a function holds null.
		/// </summary>
		public static Function[] FunctionsList = new Function[0];

		private static bool isInitialized = false;

		/// <summary>
		/// True once InitFunctions has filled FunctionsList.
		/// </summary>
		public static bool IsInitialized
		{
			get { return isInitialized; }
		}

		/// <summary>
		/// Builds every function class, with local names in the language LocId gives, and files
		/// each one under its BIFF id.
		/// </summary>
		public static void InitFunctions()
		{
			Function[] all = new Function[]
			{
				new FunctionCOUNT(), new FunctionIF(LocId), new FunctionISERROR(LocId),
				new FunctionSUM(LocId), new FunctionAVERAGE(LocId), new FunctionMIN(LocId),
				new FunctionMAX(LocId), new FunctionDOLLAR(LocId), new FunctionFIXED(LocId),
				new FunctionSIN(LocId), new FunctionCOS(LocId), new FunctionARCTAN(LocId),
				new FunctionPI(LocId), new FunctionSQRT(LocId), new FunctionEXP(LocId),
				new FunctionLN(LocId), new FunctionLOG10(LocId), new FunctionABS(LocId),
				new FunctionINT(LocId), new FunctionSIGN(LocId), new FunctionROUND(LocId),
				new FunctionREPT(LocId), new FunctionMID(LocId), new FunctionLEN(LocId),
				new FunctionFALSE(LocId), new FunctionAND(LocId), new FunctionOR(LocId),
				new FunctionNOT(LocId), new FunctionMOD(LocId), new FunctionRAND(LocId),
				new FunctionDATE(LocId), new FunctionDAY(LocId), new FunctionMONTH(LocId),
				new FunctionHOUR(LocId), new FunctionMINUTE(LocId), new FunctionSECOND(LocId),
				new FunctionNOW(LocId), new FunctionATAN2(LocId), new FunctionASIN(LocId),
				new FunctionACOS(LocId), new FunctionLOG(LocId), new FunctionCHAR(LocId),
				new FunctionLOWER(LocId), new FunctionPROPER(LocId), new FunctionLEFT(LocId),
				new FunctionRIGHT(LocId), new FunctionEXACT(LocId), new FunctionREPLACE(LocId),
				new FunctionSUBSTITUTE(LocId), new FunctionCODE(LocId), new FunctionDATEVALUE(LocId),
				new FunctionSLN(LocId), new FunctionPRODUCT(LocId), new FunctionFACT(LocId),
				new FunctionROUNDUP(LocId), new FunctionROUNDDOWN(LocId), new FunctionSINH(LocId),
				new FunctionCOSH(LocId), new FunctionCOMBIN(LocId), new FunctionFLOOR(LocId),
				new FunctionCEILING(LocId), new FunctionEVEN(LocId), new FunctionODD(LocId),
				new FunctionCONCATENATE(LocId), new FunctionPOWER(LocId), new FunctionRADIANS(LocId),
				new FunctionDEGREES(LocId), new FunctionSUBTOTAL(LocId)
			};
			int maxId = 0;
			foreach (Function function in all)
				if (function.ID > maxId)
					maxId = function.ID;
			Function[] list = new Function[maxId + 1];
			foreach (Function function in all)
				list[function.ID] = function;
			FunctionsList = list;
			isInitialized = true;
		}

		/// <summary>
		/// The function with this BIFF id. An id without a function throws IdOfFunctionException,
		/// which a calculation turns into "#NAME?".
		/// </summary>
		public static Function GetFunction(short id)
		{
			if (id >= 0 && id < FunctionsList.Length && FunctionsList[id] != null)
				return FunctionsList[id];
			throw new IdOfFunctionException("Function with id " + id.ToString() + " is not supported.");
		}

		/// <summary>
		/// The function with this English or local name, in any case. An unknown name throws
		/// IdOfFunctionException.
		/// </summary>
		public static Function GetFunction(string name)
		{
			Function function = FindFunction(name);
			if (function == null)
				throw new IdOfFunctionException("Function " + name + " is not supported.");
			return function;
		}

		/// <summary>
		/// True when a registered function has this English or local name, in any case.
		/// </summary>
		public static bool IsFunction(string name)
		{
			return FindFunction(name) != null;
		}

		private static Function FindFunction(string name)
		{
			if (name == null)
				return null;
			string upperName = name.ToUpper();
			foreach (Function function in FunctionsList)
				if (function != null && (function.HasName(name) || function.HasName(upperName)))
					return function;
			return null;
		}

		/// <summary>
		/// Calculates the function with this id. Logical arguments reach the function as "true"
		/// or "false", the texts the functions compare with. A failure inside the function that
		/// the formula errors do not cover becomes OperandOfFunctionException, so the formula
		/// gives "#VALUE!".
		/// </summary>
		public static object Calculate(short id, object[] args)
		{
			Function function = GetFunction(id);
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] is bool)
					values[i] = (bool)args[i] ? "true" : "false";
				else
					values[i] = args[i];
			}
			try
			{
				return function.Calculate(values);
			}
			catch (FormulaException)
			{
				throw;
			}
			catch (DivideByZeroException)
			{
				throw;
			}
			catch (OverflowException)
			{
				throw;
			}
			catch (ArgumentNullException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new OperandOfFunctionException("Incorrect argument of function " + function.Name + ".", e);
			}
		}

		#endregion

		#region Value tests

		/// <summary>
		/// True for a boxed number, and for text that reads as a finite number in the current
		/// culture (the culture Convert.ToDouble uses by default). Logical values, dates, blanks
		/// and null are not numbers.
		/// </summary>
		public static bool IsDouble(object value)
		{
			if (value == null)
				return false;
			if (value is double || value is float || value is decimal || value is int || value is short ||
				value is long || value is byte || value is sbyte || value is ushort || value is uint || value is ulong)
				return true;
			string s = value as string;
			if (s == null)
				return false;
			double d;
			return double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d)
				&& !double.IsNaN(d) && !double.IsInfinity(d);
		}

		/// <summary>
		/// True for "true" or "false" in any case, the texts Convert.ToBoolean accepts and
		/// bool.ToString gives.
		/// </summary>
		public static bool IsBool(string s)
		{
			return string.Equals(s, "TRUE", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(s, "FALSE", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True when the value's text is one of the error values, "#NULL!" to "#N/A".
		/// </summary>
		public static bool IsErorr(object value)
		{
			if (value == null)
				return false;
			return ErrorType.GetIdOfError(value.ToString()) != 0xff;
		}

		/// <summary>
		/// True for a decimal digit.
		/// </summary>
		public static bool IsNumber(char c)
		{
			return c >= '0' && c <= '9';
		}

		/// <summary>
		/// True for a non-empty text of decimal digits only, such as "123"; "1.5" and "-1" are
		/// not.
		/// </summary>
		public static bool IsNumber(string s)
		{
			if (string.IsNullOrEmpty(s))
				return false;
			foreach (char c in s)
				if (!IsNumber(c))
					return false;
			return true;
		}

		/// <summary>
		/// True for a character of an arithmetic, text or comparison operator, and for the closing
		/// bracket. The opening bracket and the argument separator are handled apart.
		/// </summary>
		public static bool IsOperator(char c)
		{
			switch (c)
			{
				case '+':
				case '-':
				case '*':
				case '/':
				case '^':
				case '&':
				case '<':
				case '>':
				case '=':
				case '%':
				case ')':
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True when the range value is a _2DRef.
		/// </summary>
		public static bool Is2DRef(object value)
		{
			return value is _2DRef;
		}

		/// <summary>
		/// True when the workbook of the worksheet has a worksheet with exactly this name.
		/// </summary>
		public static bool IsWorsheetName(string name, ExcelWorksheet worksheet)
		{
			return worksheet.ParentWbook._Worksheets.GetIndex(name) != -1;
		}

		#endregion

		#region Conversions

		/// <summary>
		/// Token id of an operator: binary "+" 0x03 to "&lt;&gt;" 0x0E, unary "_+" 0x12 and "_-"
		/// 0x13, "%" 0x14. Any other text, such as "=&gt;", is an error in the formula.
		/// </summary>
		public static byte GetOperatorID(string op)
		{
			switch (op)
			{
				case "+": return 0x03;
				case "-": return 0x04;
				case "*": return 0x05;
				case "/": return 0x06;
				case "^": return 0x07;
				case "&": return 0x08;
				case "<": return 0x09;
				case "<=": return 0x0A;
				case "=": return 0x0B;
				case ">=": return 0x0C;
				case ">": return 0x0D;
				case "<>": return 0x0E;
				case "_+": return 0x12;
				case "_-": return 0x13;
				case "%": return 0x14;
				default:
					throw new FormulaException("Error in the formula string. Unknown operator " + op + ".");
			}
		}

		/// <summary>
		/// The numbers among the values, in order. A date becomes its serial number; blanks, text
		/// that is not a number, logical values and ranges are left out, so AVERAGE of a range
		/// with a blank cell averages the filled cells only.
		/// </summary>
		public static double[] ObjectToDouble(object[] values)
		{
			List<double> numbers = new List<double>();
			foreach (object value in values)
			{
				if (value is DateTime)
					numbers.Add(DateToSerial((DateTime)value));
				else if (IsDouble(value))
					numbers.Add(Convert.ToDouble(value, CultureInfo.CurrentCulture));
			}
			return numbers.ToArray();
		}

		/// <summary>
		/// The date and time of the first value: a DateTime as it is, or a serial number counted
		/// from 1 = 1 January 1900, with the nonexistent 29 February 1900 as 60 (the cell value
		/// rule), and the fraction as the time of day.
		/// </summary>
		public static DateTime ExcelDateToCSharp(object[] values)
		{
			if (values[0] is DateTime)
				return (DateTime)values[0];
			double serial = ObjectToDouble(values)[0];
			double days = Math.Floor(serial);
			double seconds = Math.Round((serial - days) * 86400);
			if (days >= 60)
				days--;
			return new DateTime(1899, 12, 31, 0, 0, 0).AddDays(days).AddSeconds(seconds);
		}

		/// <summary>
		/// Serial number of a date, the rule of the cell value setter: whole days since
		/// 31 December 1899, one more from 1 March 1900, and the time as the fraction.
		/// </summary>
		private static double DateToSerial(DateTime date)
		{
			double totalDays = (date - new DateTime(1899, 12, 31, 0, 0, 0)).TotalDays;
			double days = Math.Floor(totalDays);
			double fraction = totalDays - days;
			if (days >= 60)
				days++;
			return days + fraction;
		}

		/// <summary>
		/// The 8-byte result field of a FORMULA record for a logical, error or text result, as a
		/// double: byte 0 is the kind (0 text, 1 logical, 2 error), byte 2 the value and bytes 6
		/// and 7 are 0xFF. A text result itself follows in a STRING record.
		/// </summary>
		public static double ValidValueOfFormula(string value)
		{
			byte[] bytes = new byte[8];
			bytes[6] = 0xFF;
			bytes[7] = 0xFF;
			if (IsBool(value))
			{
				bytes[0] = 0x01;
				bytes[2] = string.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase) ? (byte)1 : (byte)0;
			}
			else if (IsErorr(value))
			{
				bytes[0] = 0x02;
				bytes[2] = ErrorType.GetIdOfError(value);
			}
			return BitConverter.ToDouble(bytes, 0);
		}

		#endregion
	}
}
