/*
 * Implements FACT by multiplying 1 through n in a long; the object[] overload serves formulas, and
 * the single-object overload lets COMBIN compute factorials directly.
 */
using System;

namespace Docs.Excel
{
   class FunctionFACT:Function
    {
        public FunctionFACT(int locationId)
        {
            string[] LocalizedNames = { "FACT", "FAKULTET", "FAKULTÄT", "FACT", "FACT", "FATTORIALE",
                                          "FACTORIAL" };
            _ID = 184;
            _Name = "FACT";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            // Convert.ToInt32 rounds a fractional argument to the nearest integer, ties to even,
            // and zero or a negative value leaves the loop empty and gives 1.
            int value = Convert.ToInt32(Values[0]);
            long result = 1;
            for (int i = 1; i <= value; i++)
            {
                result *= i;
            }
            return result;
        }
        public object Calculate(object Value)
        {
            int value = Convert.ToInt32(Value);
            long result = 1;
            for (int i = 1; i <= value; i++)
            {
                result *= i;
            }
            return result;
        }
    }
}
