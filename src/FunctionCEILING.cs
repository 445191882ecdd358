using System;

namespace Docs.Excel
{
    class FunctionCEILING:Function
    {
        public FunctionCEILING(int locationId)
        {
            string[] LocalizedNames = { "CEILING", "AVRUND.GJELDENDE.MULTIPLUM",
                                          "OBERGRENZE", "MULTIPLO.SUPERIOR", "PLAFOND", 
                                          "ARROTONDA.ECCESSO", "ARRED.EXCESSO" };
            _ID = 288;
            _Name = "CEILING";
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
            double[] theValues = Functions.ObjectToDouble(Values);
            // Values holds arguments last first, so theValues[1] is the number and theValues[0]
            // the significance.
            return this.Calculate(theValues[1], theValues[0]);
        }
        /// <summary>
        /// Rounds number up to a multiple of significance when the quotient has a fraction: 7 and 3 give
        /// 9, -7 and 3 give -6, -7 and -3 give -9.
        /// </summary>
        public object Calculate(double number, double significance)
        {
            // A zero significance makes the result NaN. The quotient and the result are taken to 15
            // significant digits, as a spreadsheet holds them, so 1.1 and 0.1 give 11, not
            // 11.000000000000002.
            double valueAfter = Convert.ToDouble((number / significance).ToString("G15"));
            double valueIntegerPart = Math.Truncate(valueAfter);
            // Truncation already rounds a negative quotient up; a positive one goes one further.
            if (valueAfter-valueIntegerPart>0)
            {
                valueIntegerPart++;
            }
            return Convert.ToDouble((valueIntegerPart*significance).ToString("G15"));
            
        }
    }
}
