namespace Docs.Excel
{
    /// <summary>
    /// Sum of its arguments (BIFF function id 4). A single argument is written as tAttrSum by the
    /// parser; with more arguments it is a tFuncVar call.
    /// </summary>
    class FunctionSUM:Function
    {
        public FunctionSUM(int locationId)
        {
            string[] LocalizedNames = { "SUM", "SUMMER", "SUMME", "SUMA", "SOMME", "SOMMA", "SOMA" };
            _ID = 4;
            _Name = "SUM";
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
        /// <summary>
        /// Adds the numbers among the values: 2, 4 and 9 give 15. Blanks and text, which
        /// Functions.ObjectToDouble leaves out, add nothing, and no values give 0.
        /// </summary>
        public override object Calculate(object[] values)
        {
            double[] parameters = Functions.ObjectToDouble(values);
            double sum = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                sum = sum + parameters[i];
            }
            return sum;
        }
    }
}
