/*
 * Implements COS with one value argument; Calculate converts the argument to double and returns
 * Math.Cos of it, taking the argument as an angle in radians.
 */
using System;

namespace Docs.Excel
{
    class FunctionCOS:Function
    {
        public FunctionCOS(int locationId)
        {
            string[] LocalizedNames = { "COS", "COS", "COS", "COS", "COS", "COS", "COS" };
            _ID = 16;
            _Name = "COS";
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
            return Math.Cos(theValues[0]);
        }
    }
}
