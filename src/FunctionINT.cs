/*
 * Implements INT, rounding toward negative infinity: Calculate truncates the value and lowers
 * negative non-integers by one.
 */
using System;

namespace Docs.Excel
{
    class FunctionINT:Function
    {
        public FunctionINT(int locationId)
        {
            string[] LocalizedNames = { "INT", "HELTALL", "GANZZAHL", "ENTERO", "ENT", "INT", "INT" };
            _ID = 25;
            _Name = "INT";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] values)
        {
            double[] theValues = Functions.ObjectToDouble(values);
            double signOfIntPart=Math.Sign(theValues[0]);
            double returnedInt=Math.Truncate(theValues[0]);
            // Truncation moves negatives toward zero, so -2.5 truncates to -2 and is lowered to
            // -3, while -2 stays -2 and 2.7 gives 2.
            if (signOfIntPart < 0 && returnedInt != theValues[0])
            {
                returnedInt--;
            }
            return returnedInt;
        }
    }
}
