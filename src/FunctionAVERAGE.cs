/*
 * Implements AVERAGE over one to thirty arguments; Calculate converts them to doubles, sums them
 * and divides by how many there are.
 */
namespace Docs.Excel
{
    class FunctionAVERAGE:Function
    {
        public FunctionAVERAGE(int locationId)
        {
            string[] LocalizedNames = { "AVERAGE", "GJENNOMSNITT", "MITTELWERT", "PROMEDIO", "MOYENNE", "MEDIA", "MÉDIA" };
            _ID = 5;
            _Name = "AVERAGE";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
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
            double[] parameters = Functions.ObjectToDouble(values);
            double tmpVal = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                tmpVal = tmpVal + parameters[i];
            }
            // The divisor is the length of the converted array, so 2, 4 and 9 give 15 / 3 = 5, and
            // an empty array gives 0 / 0, which is NaN.
            tmpVal = tmpVal / parameters.Length;
            return tmpVal;
        }
    }
}
