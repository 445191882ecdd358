/*
 * Implements CODE: Calculate encodes the first character of the argument's text with the system
 * default encoding and returns the first resulting byte as a double.
 */
using System;
using System.Text;

namespace Docs.Excel
{
    class FunctionCODE:Function
    {
        public FunctionCODE(int locationId)
        {
            string[] LocalizedNames = { "CODE", "KODE", "CODE", "CODIGO", "CODE", "CODICE",
                                          "CÓDIGO" };
            _ID = 121;
            _Name = "CODE";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            string strValue = Convert.ToString(Values[0]);
            char[] strChars=strValue.ToCharArray();
            double value;
            byte[] bytes = new byte[1];
            int charsUsed;
            int bytesUsed;
            bool isComplete;
            Encoding encoding = Encoding.Default;
            Encoder encoder = encoding.GetEncoder();
            // Exactly one char is converted into a one-byte buffer with flush set; a null or empty
            // argument becomes an empty array, and asking for one char from it throws.
            encoder.Convert(strChars, 0, 1, bytes, 0, 1, true, out charsUsed, out bytesUsed, out isComplete);

            value = Convert.ToDouble(bytes[0]);

            return value;
        }
    }
}
