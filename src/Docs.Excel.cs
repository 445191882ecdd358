using System;

namespace Docs.Excel
{
	/// <summary>
	/// Calculates Natural logarithm.
	/// </summary>
	class FunctionLN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLN(int locationId)
		{
			// One name per supported language. locationId selects the local name and must be 0 to
			// 6, or the index throws.
			string[] words =
			{"LN", "LN", "LN",	"LN", "LN", "LN", "LN"};
			// A leading zero does not make a C# literal octal, so this identifier is decimal 22.
			this._ID = 022;
			this._Name = "LN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			// One parameter class per allowed argument, so the array length equals _MaxPar.
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}

		/// <summary>
		/// Calculates Natural logarithm.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Log(dblValues[0]);
		}
	}
	/// <summary>
	/// Calculates logarithm of a given base.
	/// </summary>
	class FunctionLOG : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLOG(int locationId)
		{
			string[] words =
			{"LOG", "LOG", "LOG", "LOG", "LOG", "LOG", "LOG"};
			this._ID = 109;
			this._Name = "LOG";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}

		/// <summary>
		/// Calculates logarithm of a given base.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Arguments reach Calculate last-first, so index 1 holds the number and index 0 the
			// base. LOG(100; 10) arrives as {10, 100} and gives 2; without a base, LOG(100) is 2.
			if (dblValues.Length == 1)
				return Math.Log10(dblValues[0]);
			return Math.Log(dblValues[1], dblValues[0]);
		}
	}
	/// <summary>
	/// Calculates logarithm base 10.
	/// </summary>
	class FunctionLOG10 : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLOG10(int locationId)
		{
			string[] words =
			{"LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10"};
			this._ID = 23;
			this._Name = "LOG10";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}

		/// <summary>
		/// Calculates logarithm base 10.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Log10(dblValues[0]);
		}
	}
	/// <summary>
	/// Converts a string to lower case.
	/// </summary>
	class FunctionLOWER : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionLOWER(int locationId)
		{
			string[] words =
			{"LOWER", "SMÅ", "KLEIN", "MINUSC", "MINUSCULE", "MINUSC",
			 "MINÚSCULAS"};
			this._ID = 112;
			this._Name = "LOWER";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Converts a string to lower case.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[0]);
			// ToLower uses the current culture's casing rules.
			return s.ToLower();
		}
	}
	/// <summary>
	/// Calculates the largest value from the seria of values.
	/// </summary>
	class FunctionMAX : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMAX(int locationId)
		{
			string[] words =
			{"MAX", "STØRST", "MAX", "MAX", "MAX", "MAX", "MÁXIMO"};
			this._ID = 7;
			this._Name = "MAX";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			// Each of the up to 30 arguments gets the same class 'R'.
			for (byte i = 0; i < (int)this._MaxPar; i++)
			{
				this._ParamClass[i] = 'R';
			}
		}
		/// <summary>
		/// Calculates the largest value from the seria of values.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			// The scan starts from the first value, so a single argument is returned as is.
			double res = dblValues[0];
			foreach(double value in dblValues)
			{
				if (value > res)
					res = value;
			}
			return res;
		}
	}
	/// <summary>
	/// Extracts a middle substring from a string.
	/// </summary>
	class FunctionMID : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMID(int locationId)
		{
			string[] words =
			{"MID", "DELTEKST", "TEIL", "EXTRAE", "STXT",
			 "STRINGA.ESTRAI", "SEG.TEXTO"};
			this._ID = 31;
			this._Name = "MID";
			this.LocalName = words[locationId];
			this._MinPar = 3;
			this._MaxPar = 3;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
			this._ParamClass[2] = 'V';
		}
		/// <summary>
		/// Extracts a middle substring from a string.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			// Arguments arrive last-first: index 2 is the text, 1 the one-based start and 0 the
			// length.
			string sMainString = Convert.ToString(Values[2]);
			int iStartPosition = Convert.ToInt32(Values[1]);
			int iLength = Convert.ToInt32(Values[0]);
			// The start position is converted from one-based to the zero-based index that
			// Substring expects.
			iStartPosition--;
			// A start past the end yields an empty string rather than an error. A start of exactly
			// Length + 1 also ends up as Substring(Length, 0), which is empty.
			if (iStartPosition > sMainString.Length)
				return "";
			// The length is clipped to the end of the text. For "abcdef" with start 5 and length
			// 10, the index is 4, the length becomes 2 and the result is "ef".
			if (iStartPosition + iLength > sMainString.Length)
				iLength = sMainString.Length - iStartPosition;
			// A start below 1 or a negative length is rejected only after clipping, so a negative
			// length combined with a start past the end still returns "".
			if ((iStartPosition < 0) | (iLength < 0))
				throw new Exception("Incorrect value.");
			return sMainString.Substring(iStartPosition, iLength);
		}
	}
	/// <summary>
	/// Calculates the smallest value from the seria of values.
	/// </summary>
	class FunctionMIN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMIN(int locationId)
		{
			string[] words =
			{"MIN", "MIN", "MIN", "MIN", "MIN", "MIN", "MÍNIMO"};
			this._ID = 6;
			this._Name = "MIN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (byte i = 0; i < (int)this._MaxPar; i++)
			{
				this._ParamClass[i] = 'R';
			}
		}
		/// <summary>
		/// Calculates the smallest value from the seria of values.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			// The scan starts from the first value, so a single argument is returned as is.
			double res = dblValues[0];
			foreach(double value in dblValues)
			{
				if (value < res)
					res = value;
			}
			return res;
		}
	}
	/// <summary>
	/// Returns the minute of the hour.
	/// </summary>
	class FunctionMINUTE : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMINUTE(int locationId)
		{
			string[] words =
			{"MINUTE", "MINUTT", "MINUTE",
			 "MINUTO", "MINUTE", "MINUTI",
			"MINUTO"};
			this._ID = 72;
			this._Name = "MINUTE";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the minute of the hour.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			DateTime dt;
			dt = Functions.ExcelDateToCSharp(Values);
			return Convert.ToDouble(dt.Minute);
		}
	}
	/// <summary>
	/// Calculates the remainder of two numbers.
	/// </summary>
	class FunctionMOD : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMOD(int locationId)
		{
			string[] words =
			{"MOD", "REST", "MOD", "RESIDUO", "MOD", "RESTO", "RESTO"};
			this._ID = 39;
			this._Name = "MOD";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Calculates the remainder of two numbers.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 1 is the number and index 0 the divisor. The result is number - divisor *
			// INT(number / divisor), so it takes the divisor's sign: MOD(-7; 3) is 2, MOD(7; -3) is -2.
			if (dblValues[0] == 0)
				throw new DivideByZeroException();
			return dblValues[1] - dblValues[0] * Math.Floor(dblValues[1] / dblValues[0]);
		}
	}
	/// <summary>
	/// Returns the month of the year.
	/// </summary>
	class FunctionMONTH : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionMONTH(int locationId)
		{
			string[] words =
			{"MONTH", "MÅNED", "MONAT", "MES", "MOIS",
			 "MESE", "MÊS"};
			this._ID = 68;
			this._Name = "MONTH";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the month of the year.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Serial 1 falls one day after this base date.
			DateTime basedate = new DateTime(1899, 12, 31, 0, 0, 0);
			// Serials from 59 upward are shifted back one day before being added. Serial 61
			// becomes 60 days after the base, which is 1 March 1900.
			if (dblValues[0] >= 59)
				dblValues[0]--;
			basedate = basedate.AddDays(dblValues[0]);
			return basedate.Month;
		}
	}
	/// <summary>
	/// Changes the logical value from TRUE to FALSE and vice versa.
	/// </summary>
	class FunctionNOT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionNOT(int locationId)
		{
			string[] words =
			{"NOT", "IKKE", "NICHT", "NO", "NON", "NON",
			 "NÃO"};
			this._ID = 38;
			this._Name = "NOT";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Changes the logical value from TRUE to FALSE and vice versa.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Values[0].ToString();
			// A number is false when it is zero.
			if (Functions.IsDouble(Values[0]))
				return Convert.ToDouble(Values[0]) == 0;
			return !Convert.ToBoolean(s);
		}
	}
	/// <summary>
	/// Returns the serial number of the current date and time.
	/// </summary>
	class FunctionNOW : Function
	{
		/// <summary>
		/// Is used to pass a locationId value.
		/// </summary>
		private int locationId;

		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionNOW(int locationId)
		{
			this.locationId = locationId;
			string[] words =
			{"NOW", "NÅ", "JETZT", "AHORA", "MAINTENANT", "ADESSO",
			 "AGORA"};
			this._ID = 74;
			this._Name = "NOW";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 0;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
		}
		/// <summary>
		/// Returns the serial number of the current date and time.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double dt1, dt2;
			double tmp = 0.00;
			DateTime dt = DateTime.Now;
			// The date part is built by FunctionDATE from day, month and year, in that order.
			dt1 = Convert.ToDouble(
				new FunctionDATE(locationId).Calculate(dt.Day, dt.Month, dt.Year));
			// Seconds since midnight.
			tmp+=dt.Hour*3600;
			tmp+=dt.Minute*60;
			tmp+=dt.Second;
			// The product of 1.157407407e+09 and 0.00001 is about 1/86400 scaled by 1e9, so
			// rounding keeps the fraction of the day to nine decimal places. At 12:00:00, 43200 s
			// becomes 499999999.8, which rounds to 500000000 and then gives 0.5.
			dt2 = tmp*1.157407407e+09;
			dt2*=0.00001;
			dt2 = Math.Round(dt2);
			dt2*=0.000000001;
			dt1+=dt2;
			return dt1;
		}
	}
	/// <summary>
	/// Rounds a number up to the nearest odd integer.
	/// </summary>
	class FunctionODD : Function
	{
		/// <summary>
		/// Is used to pass a locationId value.
		/// </summary>
		private int locationId;

		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionODD(int locationId)
		{
			this.locationId = locationId;
			this._ID = 298;
			this._Name = "ODD";
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Rounds a number up to the nearest odd integer.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			int sign = Math.Sign(dblValues[0]);
			// Ceiling to a whole number is applied to the magnitude, as EVEN does. The sign is put
			// back at the end, so results move away from zero: ODD(-1.5) is -3.
			double val1 = Math.Abs(dblValues[0]);
			double tres = Convert.ToDouble(
				new FunctionCEILING(this.locationId).Calculate(val1, 1d));
			// An even ceiling is bumped to the next odd value. A ceiling of 3 is kept, and a
			// ceiling of 4 becomes 5.
			if (tres % 2 == 0)
				tres++;
			if (sign < 0)
				tres = 0 - tres;
			return tres;
		}
	}
	/// <summary>
	/// Checks if any argument is the logical value TRUE.
	/// </summary>
	class FunctionOR : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionOR(int locationId)
		{
			string[] words =
			{"OR", "ELLER", "ODER", "O", "OU", "O",
			 "OU"};
			this._ID = 37;
			this._Name = "OR";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'R';
		}
		/// <summary>
		/// Checks if any argument is the logical value TRUE.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			foreach(object obj in Values)
			{
				// The texts "true" and "TRUE" and any number other than zero count as true. Any
				// other value is skipped.
				if ((obj.ToString() == "true") || (obj.ToString() == "TRUE") ||
					(Functions.IsDouble(obj) && Convert.ToDouble(obj) != 0))
					return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Returns the number 3.1415926535897932, the mathematical constant pi, accurate to 15 digits.
	/// </summary>
	class FunctionPI : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPI(int locationId)
		{
			string[] words =
			{"PI", "PI", "PI", "PI", "PI", "PI.GRECO", "PI"};
			this._ID = 19;
			this._Name = "PI";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 0;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
		}
		/// <summary>
		/// Returns the number 3.1415926535897932, 
		/// the mathematical constant pi, accurate to 15 digits.
		/// </summary>
		public override object Calculate(object[] values)
		{
			return Math.PI;
		}
	}
	/// <summary>
	/// Raises a number to a power.
	/// </summary>
	class FunctionPOWER : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPOWER(int locationId)
		{
			string[] words =
			{"POWER", "OPPHØYD.I", "POTENZ", "POTENCIA",
             "PUISSANCE", "POTENZA", "POTÊNCIA"};
			this._ID = 337;
			this._Name = "POWER";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Raises a number to a power.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			return Math.Pow(dblValues[1], dblValues[0]);
		}
	}
	/// <summary>
	/// Multiplies all the numbers given as arguments and returns the product.
	/// </summary>
	class FunctionPRODUCT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPRODUCT(int locationId)
		{
			string[] words =
			{"PRODUCT", "PRODUKT", "PRODUKT", "PRODUCTO",
             "PRODUIT", "PRODOTTO", "PRODUTO"};
			this._ID = 183;
			this._Name = "PRODUCT";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'R';
		}
		/// <summary>
		/// Multiplies all the numbers given as arguments and returns the product.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// With no arguments the loop does not run and the product is 1.
			double result = 1;
			for (int i = 0; i < dblValues.Length; i++)
				result *= dblValues[i];
			return result;
		}
	}
	/// <summary>
	/// Capitalizes the first letter of a text value and lowers the rest.
	/// </summary>
	class FunctionPROPER : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPROPER(int locationId)
		{
			string[] words =
			{"PROPER", "STOR.FORBOKSTAV", "GROSS2", 
			 "NOMPROPIO", "NOMPROPRE", "MAIUSC.INIZ", "INICIAL.MAIÚSCULA"};
			this._ID = 114;
			this._Name = "PROPER";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Capitalizes the first letter of each word of a text value and lowers the rest.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[0]);
			// Each letter that follows a character other than a letter is capitalised, so
			// "hello world" gives "Hello World"; an empty text stays empty.
			char[] rs = s.ToLower().ToCharArray();
			for (int i = 0; i < rs.Length; i++)
				if (i == 0 || !char.IsLetter(rs[i - 1]))
					rs[i] = char.ToUpper(rs[i]);
			return new string(rs);
		}
	}
	/// <summary>
	/// Converts degrees to radians.
	/// </summary>
	class FunctionRADIANS : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionRADIANS(int locationId)
		{
			string[] words =
			{"RADIANS", "RADIANER", "BOGENMASS", "RADIANES",
             "RADIANS", "RADIANTI", "RADIANOS"};
			this._ID = 342;
			this._Name = "RADIANS";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// 180 degrees gives Math.PI.
			return dblValues[0]*Math.PI/180;
		}
	}
	/// <summary>
	/// Returns a random number that is greater than or
	/// equal to 0 and less than 1. A new random real number is returned every time the worksheet is calculated.
	/// </summary>
	class FunctionRAND : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionRAND(int locationId)
		{
			string[] words =
			{"RAND", "TILFELDIG", "ZUFALLSZAHL", "ALEATORIO",
             "ALEA", "CASUALE", "ALEATÓRIO"};
			this._ID = 063;
			this._Name = "RAND";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 0;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
		}
		/// <summary>
		/// Returns a random number that is greater than or
		/// equal to 0 and less than 1. A new random real number is returned every time the worksheet is calculated.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			Random r = new Random();
			return r.NextDouble();
		}
	}
	/// <summary>
	/// Replaces characters within text.
	/// </summary>
	class FunctionREPLACE : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionREPLACE(int locationId)
		{
			string[] words =
			{"REPLACE", "ERSTATT", "ERSETZEN", "REEMPLAZAR",
			 "REMPLACER", "RIMPIAZZA", "SUBSTITUIR"};
			this._ID = 119;
			this._Name = "REPLACE";
			this.LocalName = words[locationId];
			this._MinPar = 4;
			this._MaxPar = 4;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
			{
				this._ParamClass[i] = 'V';
			}
		}
		/// <summary>
		/// Replaces characters within text.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			// Arguments arrive last-first: index 3 is the old text, 2 the one-based start, 1 the
			// count and 0 the new text.
			string OldText = Convert.ToString(Values[3]);
			int StartPos = Convert.ToInt32(Values[2]);
			int CountSymbols = Convert.ToInt32(Values[1]);
			string NewText = Convert.ToString(Values[0]);
			// The one-based start is checked before being made zero-based, so 1 is the lowest
			// accepted value; a start past the end appends the new text.
			if ((StartPos < 1) | (CountSymbols < 0))
				throw new Exception("Incorrect value.");
			StartPos = Math.Min(StartPos - 1, OldText.Length);
			// A count past the end of the text removes up to the end. For "abcdef" with start 2,
			// count 3 and new text "X", removal gives "aef" and insertion gives "aXef".
			OldText = OldText.Remove(StartPos, Math.Min(CountSymbols, OldText.Length - StartPos));
			OldText = OldText.Insert(StartPos, NewText);
			return OldText;
		}
	}
	/// <summary>
	/// Repeats text a given number of times.
	/// </summary>
	class FunctionREPT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionREPT(int locationId)
		{
			string[] words =
			{"REPT", "GJENTA", "WIEDERHOLEN", "REPETIR",
             "REPT", "RIPETI", "REPETIR"};
			this._ID = 30;
			this._Name = "REPT";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Repeats text a given number of times.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[1]);
			double iRepet = 0;
			string res = "";
			// A non-numeric count or a negative count is rejected. A fractional count is
			// truncated, so 2.9 repeats twice and 0 returns "".
			if (Functions.IsDouble(Values[0]))
				iRepet = Convert.ToDouble(Values[0]);
			else
				throw new Exception("Incorrect value.");
			if (iRepet < 0)
				throw new Exception("Incorrect value.");
			iRepet = Math.Truncate(iRepet);
			for (int i = 0; i < iRepet; i++)
				res += s;
			return res;
		}
	}
	/// <summary>
	/// Returns the right-most characters from a text value.
	/// </summary>
	class FunctionRIGHT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionRIGHT(int locationId)
		{
			string[] words =
			{"RIGHT", "HØYRE", "RECHTS-", "DERECHA",
			 "DROITE", "DESTRA", "DIREITA"};
			this._ID = 116;
			this._Name = "RIGHT";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Returns the right-most characters from a text value.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			int count = Values.Length;
			int count_symbols = 1;
			string text;
			// With two arguments, index 1 is the text and index 0 the count. With one argument,
			// the count defaults to 1.
			if (count == 2)
			{
				text = Convert.ToString(Values[1]);
				count_symbols = Convert.ToInt32(Values[0]);
			}
			else
				text = Convert.ToString(Values[0]);
			// A count longer than the text returns the whole text, so "abc" with count 5 gives
			// "abc".
			if (count_symbols > text.Length)
				count_symbols = text.Length;
			return text.Substring(text.Length - count_symbols, count_symbols);
		}
	}
	/// <summary>
	/// Rounds up a number to a specified number of digits.
	/// </summary>
	class FunctionROUND : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionROUND(int locationId)
		{
			string[] words =
			{"ROUND", "AVRUND", "RUNDEN", "REDONDEAR",
			 "ARRONDI", "Funzione ARROTONDA", "ARRED"};
			this._ID = 27;
			this._Name = "ROUND";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Rounds up a number to a specified number of digits.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 1 is the number and index 0 the digit count, so the overload receives them in
			// natural order.
			return this.Calculate(dblValues[1], dblValues[0]);
		}
		/// <summary>
		/// Rounds up a number to a specified number of digits.
		/// </summary>
		public object Calculate(double value1, double value2)
		{
			int sign = Math.Sign(value2);
			double number = 0;
			// Negative digits round to the left of the point. The number is truncated first,
			// scaled by 10^-|digits|, rounded half away from zero and scaled back. For 1234.5 with
			// -2, the value 1234 times 0.01 is 12.34, which rounds to 12 and gives 1200.
			if (sign < 0)
			{
				double factor = 0.1;
				value1 = Math.Truncate(value1);
				value2 = Math.Abs(value2);
				// The factor begins at 0.1 for one digit, and each further digit multiplies it by
				// 0.1 again.
				for (byte i = 1; i < value2; i++)
					factor*=0.1;
				double s1 = value1 * factor;
				double s2 = Math.Round(s1, MidpointRounding.AwayFromZero);
				number = Math.Round(s2 / factor);
			}
			if (sign == 0)
			{
				number = Math.Round(value1, MidpointRounding.AwayFromZero);
			}
			if (sign > 0)
			{
				// The scaled value and the result are taken to 15 significant digits, as a
				// spreadsheet holds them, so 1.005 with 2 digits, scaled to 100.49999999999999,
				// rounds as 100.5 to 101 and gives 1.01. Convert.ToInt32 rounds a fractional digit
				// count to the nearest integer, with ties going to even.
				double scale = Math.Pow(10, Convert.ToInt32(value2));
				number = Convert.ToDouble((Math.Round(Convert.ToDouble((value1 * scale).ToString("G15")),
					MidpointRounding.AwayFromZero) / scale).ToString("G15"));
			}
			return number;
		}
	}
	/// <summary>
	/// Rounds a number down, toward zero.
	/// </summary>
	class FunctionROUNDDOWN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionROUNDDOWN(int locationId)
		{
			string[] words =
			{"ROUNDDOWN", "AVRUND.NED", "ABRUNDEN", "REDONDEAR.MENOS",
			 "ARRONDI.INF", "ARROTONDA.PER.DIF", "ARRED.PARA.BAIXO"};
			this._ID = 213;
			this._Name = "ROUNDDOWN";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Rounds a number down, toward zero.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 0 is the digit count and index 1 the number. The factor is 10^digits, or
			// 10^-|digits| for negative counts, so scaling, truncating toward zero and unscaling
			// drops the unwanted digits.
			int sign = Math.Sign(dblValues[0]);
			double number = 0;
			double factor = 0;
			if (sign < 0)
			{
				factor = 0.1;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=0.1;
			}
			if (sign == 0)
			{
				return Math.Truncate(dblValues[1]);
			}
			if (sign > 0)
			{
				factor = 10;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=10;
			}
			// For 3.789 with 2 digits, 378.9 truncates to 378, giving 3.78. For -1234 with -2,
			// -12.34 truncates to -12, giving -1200. The scaled value and the result are taken to
			// 15 significant digits, as a spreadsheet holds them, so 0.29 * 100, which is
			// 28.999999999999996, truncates as 29.
			double s1 = Convert.ToDouble((dblValues[1] * factor).ToString("G15"));
			double s2 = Math.Truncate(s1);
			number = Convert.ToDouble((s2 / factor).ToString("G15"));
			return number;
		}
	}
	/// <summary>
	/// Rounds a number up, away from zero.
	/// </summary>
	class FunctionROUNDUP : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionROUNDUP(int locationId)
		{
			string[] words =
			{"ROUNDUP", "AVRUND.OPP", "AUFRUNDEN", "REDONDEAR.MAS",
			 "ARRONDI.SUP", "ARROTONDA.PER.ECC", "ARRED.PARA.CIMA"};
			this._ID = 212;
			this._Name = "ROUNDUP";
			this.LocalName = words[locationId];
			this._MinPar = 2;
			this._MaxPar = 2;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
			this._ParamClass[1] = 'V';
		}
		/// <summary>
		/// Rounds a number up, away from zero.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			int sign = Math.Sign(dblValues[0]);
			double number = 0;
			double factor = 0;
			// The factor here is the reciprocal of the one in ROUNDDOWN, because the number is
			// divided by it rather than multiplied.
			if (sign > 0)
			{
				factor = 0.1;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=0.1;
			}
			if (sign == 0)
			{
				factor = 1;
			}
			if (sign < 0)
			{
				factor = 10;
				dblValues[0] = Math.Abs(dblValues[0]);
				for (byte i = 1; i < dblValues[0]; i++)
					factor*=10;
			}
			// Any leftover fraction after truncation moves the scaled value one away from zero.
			// For 3.21 with 1 digit, 32.1 becomes 33, giving 3.3. With zero digits, 2.1
			// gives 3 and -2.1 gives -3. The scaled value and the result are taken to 15
			// significant digits, as in ROUNDDOWN, so 3.3 is not 3.3000000000000003.
			double s1 = Convert.ToDouble((dblValues[1] / factor).ToString("G15"));
			double s2 = Math.Truncate(s1);
			if (s1 - s2 != 0)
				s2 += Math.Sign(s1);
			number = Convert.ToDouble((s2 * factor).ToString("G15"));
			return number;
		}
	}
	/// <summary>
	/// Returns the second of the minute.
	/// </summary>
	class FunctionSECOND : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSECOND(int locationId)
		{
			string[] words =
			{"SECOND", "SEKUND", "SEKUNDE", "SEGUNDO",
			 "SECONDE", "SECONDI", "SEGUNDO"};
			this._ID = 73;
			this._Name = "SECOND";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the second of the minute.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			DateTime dt = Functions.ExcelDateToCSharp(Values);
			return Convert.ToDouble(dt.Second);
		}
	}
	/// <summary>
	/// Determines the sign of a number. 
	/// </summary>
	class FunctionSIGN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSIGN(int locationId)
		{
			string[] words =
			{"SIGN", "FORTEGN", "VORZEICHEN", "SIGNO",
			 "SIGNE", "SEGNO", "SINAL"};
			this._ID = 26;
			this._Name = "SIGN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Determines the sign of a number.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			// Math.Sign returns an int, so this result is a boxed int rather than the double the
			// other numeric functions return.
			return Math.Sign(dblValues[0]);
		}
	}
	/// <summary>
	/// Returns the sine of an angle.
	/// </summary>
	class FunctionSIN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSIN(int locationId)
		{
			string[] words =
			{"SIN", "SIN", "SIN", "SENO", "SIN",
             "SEN", "SEN"};
			this._ID = 15;
			this._Name = "SIN";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the sine of an angle.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Sin(dblValues[0]);
		}
	}
	/// <summary>
	/// Returns the hyperbolic sine of a number.
	/// </summary>
	class FunctionSINH : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSINH(int locationId)
		{
			string[] words =
			{"SINH", "SINH", "SINHYP", "SENOH", "SINH", "SENH", "SENH"};
			this._ID = 229;
			this._Name = "SINH";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns the hyperbolic sine of a number.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			return Math.Sinh(dblValues[0]);
		}
	}
	/// <summary>
	/// Returns the straight-line depreciation of an asset for one period.
	/// </summary>
	class FunctionSLN : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSLN(int locationId)
		{
			string[] words =
			{"SLN", "LINAVS", "LIA", "SLN", "AMORLIN",
             "AMMORT.COST", "AMORT"};
			this._ID = 142;
			this._Name = "SLN";
			this.LocalName = words[locationId];
			this._MinPar = 3;
			this._MaxPar = 3;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'V';
		}
		/// <summary>
		/// Returns the straight-line depreciation of an asset for one period.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// Index 2 is the cost, 1 the salvage and 0 the life. Cost 1000, salvage 100 and life 9
			// give 100. A life of zero yields infinity or NaN from double division rather than an
			// exception.
			return (dblValues[2] - dblValues[1]) / dblValues[0];
		}
	}
	/// <summary>
	/// Returns a positive square root.
	/// </summary>
	class FunctionSQRT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSQRT(int locationId)
		{
			string[] words =
			{"SQRT", "ROT", "WURZEL", "RAIZ", "RACINE",
             "RADQ", "RAIZQ"};
			this._ID = 20;
			this._Name = "SQRT";
			this.LocalName = words[locationId];
			this._MinPar = 1;
			this._MaxPar = 1;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			this._ParamClass[0] = 'V';
		}
		/// <summary>
		/// Returns a positive square root.
		/// </summary>
		public override object Calculate(object[] values)
		{
			double[] dblValues = Functions.ObjectToDouble(values);
			return Math.Sqrt(dblValues[0]);
		}
	}
	/// <summary>
	/// Substitutes new text for old text in a text string.
	/// </summary>
	class FunctionSUBSTITUTE : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionSUBSTITUTE(int locationId)
		{
			string[] words =
			{"SUBSTITUTE", "BYTT.UT", "WECHSELN", "SUSTITUIR",
             "SUBSTITUE", "SOSTITUISCI", "SUBST"};
			this._ID = 120;
			this._Name = "SUBSTITUTE";
			this.LocalName = words[locationId];
			this._MinPar = 3;
			this._MaxPar = 4;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'V';
		}
		/// <summary>
		/// Substitutes new text for old text in a text string.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			int count = Values.Length;
			// Arguments arrive last-first: the source is the last element, followed by the old
			// text and then the new text. The optional instance number, when present, is at index
			// 0.
			string sourse = Convert.ToString(Values[count - 1]);
			string oldCharacter = Convert.ToString(Values[count - 2]);
			string newCharacter = Convert.ToString(Values[count - 3]);
			int oldCharacterLength = oldCharacter.Length;
			int sourseLength = sourse.Length;
			double instance_num = -1;
			int CountNum = 0;
			if (count == 4)
				instance_num = Convert.ToDouble(Values[0]);
			// Without an instance number, every occurrence is replaced.
			if (instance_num == -1)
			{
				sourse = sourse.Replace(oldCharacter, newCharacter);
			}
			else
			{
				// Matches are counted at every position, so overlapping occurrences each count.
				// For "aaaa" with old text "aa" and instance 2, the match at index 1 is replaced.
				for (int i = 0; i <= sourseLength - oldCharacterLength; i++)
				{
					if (sourse.Substring(i, oldCharacterLength) == oldCharacter)
						CountNum++;
					// Only the requested occurrence is replaced. If there are fewer matches than
					// the instance number, the source is returned unchanged.
					if (CountNum == instance_num)
					{
						sourse = sourse.Remove(i, oldCharacterLength);
						sourse = sourse.Insert(i, newCharacter);
						break;
					}
				}
			}
			return sourse;
		}
	}
}
