/*
 * Implements EXP: Calculate converts its one argument to double and returns e raised to it with
 * Math.Exp, so 1 gives about 2.71828 and large arguments give positive infinity.
 */
using System;

namespace Docs.Excel
{
    class FunctionEXP:Function
    {
        public FunctionEXP(int locationId)
        {
            string[] LocalizedNames = { "EXP", "EKSP", "EXP", "EXP", "EXP", "EXP", "EXP" };
            _ID = 21;
            _Name = "EXP";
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
            return Math.Exp(theValues[0]);
        }
    }
}
