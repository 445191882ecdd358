/*
 * Implements the arctangent, named ATAN in some locales and ARCTAN in others; Calculate returns
 * Math.Atan of the single argument, in radians between -π/2 and π/2.
 */
using System;

namespace Docs.Excel
{
    class FunctionARCTAN:Function
    {
        public FunctionARCTAN(int locationId)
        {
            string[] LocalizedNames = { "ATAN", "ARCTAN", "ARCTAN", "ATAN", "ATAN", "ARCTAN", "ATAN" };
            _ID = 18;
            _Name = "ATAN";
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
            return Math.Atan(theValues[0]);
        }
    }
}
