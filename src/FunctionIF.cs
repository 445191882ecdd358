/*
 * Implements IF with a condition and one or two result arguments; arguments arrive last first, so
 * the condition is the final element of the array and the value for true comes just before it.
 */
using System;

namespace Docs.Excel
{
    class FunctionIF:Function
    {
        public FunctionIF(int locationId)
        {
            string[] LocalizedNames = { "IF", "HVIS", "WENN", "SI", "SI", "SE", "SE" };
            _ID = 1;
            _Name = "IF";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 2;
            _MaxPar = 3;
            _RetClass = 'R';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'R';
            _ParamClass[2] = 'R';
        }
        public override object Calculate(object[] values)
        {
            if(values.Length==3)
            {
                // The condition is true when its string form is exactly "true" or it is a non-zero
                // number; otherwise values[0], the third argument written, is returned.
                if (Convert.ToString(values[2]) == "true" ||
                    (Functions.IsDouble(values[2]) && Convert.ToDouble(values[2]) != 0))
                {
                    return values[1];
                }
                return values[0];
            }
            // With two arguments a false condition gives false; the string "true" or a number
            // other than zero selects the value.
            if (Convert.ToString(values[1]) == "true" ||
                (Functions.IsDouble(values[1]) && Convert.ToDouble(values[1]) != 0))
            {
                return values[0];
            }
            return false;
        }
    }
}
