/*
 * Implements EVEN: Calculate rounds the magnitude of the number up to the next even integer, using
 * FunctionCEILING with significance 1, and then restores the sign.
 */
using System;

namespace Docs.Excel
{
    class FunctionEVEN:Function
    {
        int locationId;
        public FunctionEVEN(int locationId)
        {
            this.locationId = locationId;
            string[] LocalizedNames = { "EVEN", "AVRUND.TIL.PARTALL", "GERADE", "REDONDEA.PAR", "PAIR", "PARI",
                                          "PAR" };
            _ID = 279;
            _Name = "EVEN";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            double[] theValue=Functions.ObjectToDouble(Values);
            int sign = Math.Sign(theValue[0]);
            double value = Math.Abs(theValue[0]);
            // Working on the absolute value makes negatives round away from zero: -2.5 becomes
            // 2.5, its ceiling 3 is odd so it becomes 4, and the result is -4; zero stays 0.
            double result = Convert.ToDouble(new FunctionCEILING(locationId).Calculate(value, 1d));
            if(result%2!=0)
            {
                result++;
            }
            if (sign<0)
            {
                result = -result;
            }
            return result;         
                      
        }
    }
}
