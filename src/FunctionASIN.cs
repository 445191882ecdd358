/*
 * Implements ASIN with one value argument; Calculate converts it to double and returns Math.Asin
 * in radians, from -π/2 to π/2, or NaN when the argument lies outside -1 to 1.
 */
using System;

namespace Docs.Excel
{
    class FunctionASIN:Function
    {
        public FunctionASIN(int locationId)
        {
            string[] LocalizedNames = { "ASIN", "ARCSIN", "ARCSIN", "ASENO", "ASIN", "ARCSEN", "ASEN" };
            _ID = 98;
            _Name = "ASIN";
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
            return Math.Asin(theValues[0]);
        }
    }
}
