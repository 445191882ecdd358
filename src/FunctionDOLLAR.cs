/*
 * Implements DOLLAR: Calculate rounds a number with FunctionROUND and formats it as currency text
 * in the current culture; the decimals argument is optional and defaults to 2.
 */
using System;

namespace Docs.Excel
{
    class FunctionDOLLAR:Function
    {
        /// <summary>
        /// Passed on to the FunctionROUND helper.
        /// </summary>
        int locationId;
        public FunctionDOLLAR(int locationId)
        {
            this.locationId = locationId;
            string[] LocalizedNames = { "DOLLAR", "VALUTA", "DM", "MONEDA", "EURO", "VALUTA",
                                          "MOEDA" };
            _ID = 13;
            _Name = "DOLLAR";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            double[] theValues = Functions.ObjectToDouble(Values);
            double value;
            double numberOfDigits;
            System.Globalization.CultureInfo ci;
            string resultString="";
            // Arguments arrive last first, so with two arguments theValues[1] is the number and
            // theValues[0] the decimals; with one, 1234.5 becomes 1234.50 in currency form; any
            // other count throws.
            if(theValues.Length==1)
			{
				value=theValues[0];
				numberOfDigits=2;
			}
			else if(theValues.Length==2)
			{
				value=theValues[1];
				numberOfDigits=theValues[0];
			}
			else
			{
				throw new Exception("Incorrect of number of values.");
			}
            ci = System.Globalization.CultureInfo.CurrentCulture;
            double result=Convert.ToDouble(new FunctionROUND(locationId).Calculate(value, numberOfDigits), ci);
            // The number is written in the current culture's currency format, with its symbol,
            // group separator and the digit count's decimals (none for a negative count).
            resultString = result.ToString("C" + Math.Max(Convert.ToInt32(numberOfDigits), 0), ci);
			return resultString;
        }
    }
}
