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
            // Values holds arguments last first, so theValues[1] is x_num and theValues[0] is
            // y_num; ATAN2(x_num; y_num) is the angle of the point (x, y), Math.Atan2(y, x).
            return Math.Atan2(theValues[0], theValues[1]);
        }
    }
}
