/*
 * Implements COMBIN: Calculate takes number and chosen from the argument array, which holds the
 * last argument first, and divides factorials computed by FunctionFACT.
 */
using System;

namespace Docs.Excel
{
    class FunctionCOMBIN:Function
    {
        /// <summary>
        /// Kept so the FunctionFACT helpers are built with the same locale index.
        /// </summary>
        int locationId;
        public FunctionCOMBIN(int locationId)
        {
            this.locationId = locationId;
            string[] LocalizedNames = { "COMBIN", "KOMBINASJON", "KOMBINATIONEN", "COMBINAT", 
                                         "COMBIN", "COMBINAZIONE", "COMBIN" };
            _ID = 276;
            _Name = "COMBIN";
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
            int number = Convert.ToInt32(Values[1]);
            int chosen = Convert.ToInt32(Values[0]);
            double numberFactorial = Convert.ToDouble(new FunctionFACT(locationId).Calculate(Values[1]));
            double chosenFactorial= Convert.ToDouble(new FunctionFACT(locationId).Calculate(Values[0]));
            double differenceFactorial=Convert.ToDouble(new FunctionFACT(locationId).Calculate(number-chosen));
            // Computes n! / (k! · (n-k)!): number 5 and chosen 2 give 120 / (2 · 6) = 10.
            return numberFactorial / (chosenFactorial * differenceFactorial);
        }
    }
}
