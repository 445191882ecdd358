/*
 * Implements DEGREES: Calculate converts its one argument from radians to degrees by multiplying
 * by 180 and dividing by π, so π gives 180 and 1 gives about 57.2958.
 */
using System;

namespace Docs.Excel
{
    class FunctionDEGREES:Function
    {
        public FunctionDEGREES(int locationId)
        {
            string[] LocalizedNames = { "DEGREES", "GRADER", "GRAD", "GRADOS", "DEGRES", "GRADI",
                                          "GRAUS" };
            _ID = 343;
            _Name = "DEGREES";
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
            return theValues[0] * 180/Math.PI;
        }
    }
}
