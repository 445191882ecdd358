/*
 * Implements ACOS with one value argument; Calculate converts it to double and returns Math.Acos
 * of it in radians, which is NaN for an argument outside -1 to 1.
 */
using System;

namespace Docs.Excel
{
    class FunctionACOS:Function
    {
        public FunctionACOS(int locationId)
        {
            string[] LocalizedNames = { "ACOS", "ARCCOS", "ARCCOS", "ACOS", "ACOS", "ARCCOS", "ACOS" };
            _ID = 99;
            _Name = "ACOS";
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
            return Math.Acos(theValues[0]);
        }

    }
}
