/*
 * Implements LEN: Calculate returns the number of UTF-16 chars in the argument's string form as an
 * int; a null argument becomes an empty string through Convert.ToString and gives 0.
 */
using System;

namespace Docs.Excel
{
    class FunctionLEN:Function
    {
        public FunctionLEN(int locationId)
        {
            string[] LocalizedNames = { "LEN", "LENGDE", "LÄNGE", "LARGO", "NBCAR", "LUNGHEZZA",
                                          "NÚM.CARACT" };
            _ID = 32;
            _Name = "LEN";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            string value=Convert.ToString(Values[0]);
           return value.Length;
        }
    }
}
