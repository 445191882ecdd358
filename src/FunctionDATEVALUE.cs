/*
 * Implements DATEVALUE: Calculate parses the argument's text as a date in the current culture and
 * returns the serial number FunctionDATE computes for its year, month and day, so any time part is
 * dropped.
 */
using System;

namespace Docs.Excel
{
    class FunctionDATEVALUE:Function
    {
        int locationId;
        public FunctionDATEVALUE(int locationId)
        {
            this.locationId = locationId;
            string[] LocalizedNames = { "DATEVALUE", "DATOVERDI", "DATWERT", "FECHANUMERO", "DATEVAL", "DATA.VALORE",
                                          "DATA.VALOR" };
            _ID = 140;
            _Name = "DATEVALUE";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            string dateString = Convert.ToString(Values[0],System.Globalization.CultureInfo.CurrentCulture);
            // DateTime.Parse throws FormatException for text it cannot read as a date.
            DateTime date = DateTime.Parse(dateString);
            return new FunctionDATE(locationId).Calculate(date.Year, date.Month, date.Day);
        }
    }
}
