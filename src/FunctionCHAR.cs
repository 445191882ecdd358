/*
 * Implements CHAR: Calculate turns a numeric code into a single character.
 */
using System;

namespace Docs.Excel
{
    class FunctionCHAR:Function
    {
        public FunctionCHAR(int locationId)
        {
            string[] LocalizedNames = { "CHAR", "TEGNKODE", "ZEICHEN", "CARACTER","CAR","CODICE.CARATT",
                                          "CARÁCT" };
            _ID = 111;
            _Name = "CHAR";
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
            // Codes above 255 are rejected here; Convert.ToByte then rounds the double to the
            // nearest integer and throws for a code that rounds below zero.
            if (theValues[0] > 255)
            {
                throw new Exception("Incorrect value of char");
            }
            Byte code = Convert.ToByte(theValues[0]);
            // The byte is cast straight to char, so 65 gives 'A' as a Unicode code point.
            return (char)code;
        }
    }
}
