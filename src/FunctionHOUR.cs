/*
 * Implements HOUR: Calculate converts the argument to a DateTime through
 * Functions.ExcelDateToCSharp and returns its hour, from 0 to 23, as a double.
 */
using System;

namespace Docs.Excel
{
    class FunctionHOUR:Function
    {
        public FunctionHOUR(int locationId)
        {
            string[] LocalizedNames = { "HOUR", "TIME", "STUNDE", "HORA", "HEURE", "ORA", "HORA" };
            _ID = 71;
            _Name = "HOUR";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            return Convert.ToDouble(Functions.ExcelDateToCSharp(Values).Hour);
        }
    }
}
