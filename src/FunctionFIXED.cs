/*
 * Implements FIXED: Calculate rounds a number with FunctionROUND and returns it as en-US text,
 * with comma grouping unless the optional third argument turns it off; the decimal count defaults
 * to 2.
 */
using System;

namespace Docs.Excel
{
    class FunctionFIXED:Function
    {
        /// <summary>
        /// Passed on to the FunctionROUND helper.
        /// </summary>
        int locationId;
        public FunctionFIXED(int locationId)
        {
            this.locationId = locationId;
            string[] LocalizedNames = { "FIXED", "FASTSATT", "FEST", "DECIMAL", "CTXT", "FISSO",
                                          "FIXO" };
            _ID = 14;
            _Name = "FIXED";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            int valuesLength=Values.Length;
            double value;
            int numberOfDecimals=2;
            bool noCommas = false;
            string resultString = "";
            // en-US is used both to read the arguments and to format the result, so the text has a
            // period for decimals whatever the current culture.
            System.Globalization.CultureInfo ci =new System.Globalization.CultureInfo("en-US",false);
            // Arguments arrive last first, so the decimal count sits second from the end; when
            // Values[1] is not numeric the count becomes 1 instead.
            if (valuesLength>1)
            {
                if(Functions.IsDouble(Values[1]))//to recognize order of function's arguments
                {
                    numberOfDecimals = Convert.ToInt32(Values[valuesLength - 2],ci);
                }
                else
                {
                    numberOfDecimals = 1;
                }      
            }
            if(Values.Length==3)
            {
                // Only a three-argument call reads the no-commas flag, from Values[0], the third
                // argument written.
                noCommas = Convert.ToBoolean(Values[0]);
            }
            if(!Functions.IsDouble(Values[valuesLength-1]))//to recognize order of function's arguments
            {
                throw new Exception("Incorrect value.");
            }
            value = Convert.ToDouble(Values[valuesLength - 1], ci);
            value = Convert.ToDouble(new FunctionROUND(locationId).Calculate(value, numberOfDecimals),ci);
            if(!noCommas)
            {
                // Thousands are grouped with commas, and exactly numberOfDecimals decimals are
                // shown (none for a negative count), in en-US form: 1234.567 with 2 gives 1,234.57.
                resultString = value.ToString("N" + Math.Max(numberOfDecimals, 0), ci);
            }
            else
            {
                // The F format leaves out group separators: 1234.567 with 2 gives 1234.57.
                resultString = value.ToString("F" + Math.Max(numberOfDecimals, 0), ci);
            }
            return resultString;
        }
    }
}
