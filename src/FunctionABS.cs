/*
 * Implements ABS: the constructor picks the name for the locale index and declares one value
 * argument, and Calculate converts that argument to double and returns its absolute value.
 */
using System;

namespace Docs.Excel
{
    class FunctionABS:Function
    {
        public FunctionABS(int locationId)
        {
            string[] LocalizedNames = { "ABS", "ABS", "ABS", "ABS", "ABS", "ASS", "ABS" };
            _ID = 24;
            _Name = "ABS";
            // locationId must be 0 to 6, the indexes of LocalizedNames; any other value throws
            // here.
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] values)
        {
            double[] parameters = Functions.ObjectToDouble(values);
            return Math.Abs(parameters[0]);    
        }
    }
}
