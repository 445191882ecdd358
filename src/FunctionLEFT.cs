/*
 * Implements LEFT: Calculate returns the first characters of the text, one by default or the
 * requested count when a second argument is given.
 */
using System;


namespace Docs.Excel
{
    class FunctionLEFT:Function
  {
      public FunctionLEFT(int locationId)
      {
          string[] LocalizedNames = { "LEFT", "VENSTRE", "LINKS-", "IZQUIERDA", "GAUCHE", "SINISTRA",
                                        "ESQUERDA" };
          _ID = 115;
          _Name = "LEFT";
          this.LocalName = LocalizedNames[locationId];
          _MinPar = 1;
          _MaxPar = 2;
          _RetClass = 'V';
          _ParamClass = new char[_MaxPar];
          _ParamClass[0] = 'V';
          _ParamClass[1] = 'V';
      }
      public override object Calculate(object[] Values)
        {
            int lengthOfValues=Values.Length;
            int numberOfChars=1;
            string finalString;
            // With two arguments the count comes first in the array and the text second, as
            // arguments arrive last first.
            if(lengthOfValues==2)
            {
                finalString=Convert.ToString(Values[1]);
                numberOfChars=Convert.ToInt32(Values[0]);
            }
            else
            {
                finalString=Convert.ToString(Values[0]);
            }
            // If the string is not longer than the requested length, the whole string is returned.
            if (numberOfChars > finalString.Length)
            {
                numberOfChars = finalString.Length;
            }
            // A negative count makes Substring throw ArgumentOutOfRangeException, and a count of 0
            // gives an empty string.
            return finalString.Substring(0, numberOfChars);
        }
    }

}
