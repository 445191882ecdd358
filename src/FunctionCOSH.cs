/*
 * Implements COSH, the hyperbolic cosine; Calculate converts its one argument to double and
 * returns Math.Cosh, which is at least 1 and becomes positive infinity for large arguments.
 */
using System;

namespace Docs.Excel
{
    class FunctionCOSH:Function
    {
        public FunctionCOSH(int locationId)
        {
            string[] LocalizedNames = { "COSH", "COSH", "COSH", "COSH", "COSH", "COSH", "COSH" };
            _ID = 230;
            _Name = "COSH";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            double[] theValues = Functions.ObjectToDouble(Values);
            return Math.Cosh(theValues[0]);
        }
    }
}
