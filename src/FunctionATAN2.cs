using System;


namespace Docs.Excel
{
   class FunctionATAN2:Function
    {
        public FunctionATAN2(int locationId)
        {
            string[] LocalizedNames = { "ATAN2", "ARCTAN2", "ARCTAN2", "ATAN2", "ATAN2", "ARCTAN2", "ATAN2" };
            _ID = 97;
            _Name = "ATAN2";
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
            double[] theValues=Functions.ObjectToDouble(Values);
            // Values holds arguments last first, so theValues[1] is the formula's first argument;
            // it goes in as Math.Atan2's first parameter.
            return Math.Atan2(theValues[1], theValues[0]);
        }
    }
}
