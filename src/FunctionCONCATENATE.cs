/*
 * Implements CONCATENATE for one to thirty arguments, joining the string form of each argument in
 * the order written.
 */
using System;

namespace Docs.Excel
{
    class FunctionCONCATENATE:Function
    {
        public FunctionCONCATENATE(int locationId)
        {
            string[] LocalizedNames = { "CONCATENATE", "KJEDE.SAMMEN", "VERKETTEN", "CONCATENAR", "CONCATENER", 
                                         "CONCATENA", "CONCATENAR" };
            _ID = 336;
            _Name = "CONCATENATE";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (byte i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }
        public override object Calculate(object[] Values)
        {
            
            string concVal = "";
            // The argument array holds the last argument first, so it is copied in reverse into
            // revVal: for A, B, C written in that order Values holds C, B, A and the result is
            // ABC.
            string[] revVal = new string[Values.Length];
            int j = Values.Length - 1;
            for (int i = 0; i < Values.Length; i++)
            { revVal[i] = Convert.ToString(Values[j]);
              j--;
            }
            foreach(string value in revVal)
            {
                concVal = concVal + value;
            }
            return concVal;
        }
    }
}
