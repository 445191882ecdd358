/*
 * Implements COUNT over zero to thirty arguments; unlike the other functions here the constructor
 * takes no locale index and assigns no LocalName.
 */
namespace Docs.Excel
{
    class FunctionCOUNT:Function
    {
        public FunctionCOUNT()
        {
            _ID = 0;
            _Name = "COUNT";
            _MinPar = 0;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (byte i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }
        public override object Calculate(object[] values)
        {
            double cnt = 0;
            for(int i=0;i<values.Length;i++)
            {
                // Only arguments that Functions.IsDouble accepts are counted; the total is
                // returned as a double.
                if(Functions.IsDouble(values[i]))
                {
                    cnt++;
                }
            }
            return cnt;
        }
    }
}
