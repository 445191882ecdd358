using System;

namespace Docs.Excel
{
    class FunctionFLOOR:Function
    {
        public FunctionFLOOR(int locationId)
        {
            string[] LocalizedNames = { "FLOOR", "AVRUND.GJELDENDE.MULTIPLUM.NED",
                                          "UNTERGRENZE", "MULTIPLO.INFERIOR", "PLANCHER", 
                                          "ARROTONDA.DIFETTO", "ARRED.DEFEITO" };
            _ID = 285;
            _Name = "FLOOR";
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
            double[] theValues=Functions.ObjectToDouble(Values);
            // theValues[1] is the number and theValues[0] the significance; the quotient is rounded
            // down, so 7 and 3 give 6, -7 and 3 give -9, -7 and -3 give -6, and zero significance
            // gives NaN. The quotient and the result are taken to 15 significant digits, as a
            // spreadsheet holds them, so 0.3 and 0.1 give 3, not 2.9999999999999996.
            double valueAfter = Convert.ToDouble((theValues[1] / theValues[0]).ToString("G15"));
            double valueIntegerPart = Math.Floor(valueAfter);
            return Convert.ToDouble((valueIntegerPart * theValues[0]).ToString("G15"));
            
        }
    }
}
