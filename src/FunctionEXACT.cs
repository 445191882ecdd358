/*
 * Implements EXACT: Calculate compares the string forms of its two arguments with ordinal,
 * case-sensitive equality and returns true only when they match.
 */
using System;

namespace Docs.Excel
{
   class FunctionEXACT:Function
    {
        public FunctionEXACT(int locationId)
        {
            string[] LocalizedNames = { "EXACT", "EKSAKT", "IDENTISCH", "IGUAL", "EXACT", "ESATTO",
                                          "EXACTO" };
            _ID = 117;
            _Name = "EXACT";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            // Values holds the second argument first, which does not change the result;
            // Convert.ToString turns null into an empty string, so null equals empty text.
            string text1=Convert.ToString(Values[1]);
            string text2=Convert.ToString(Values[0]);
            if(text1==text2)
            {
                return true;
            }
            return false;
        }
    }
}
