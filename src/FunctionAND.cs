namespace Docs.Excel
{
    class FunctionAND:Function
    {
        public FunctionAND(int locationId)
        {
            string[] LocalizedNames = { "AND", "OG", "UND", "Y", "ET", "E", "E"};
            _ID = 36;
            _Name = "AND";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'R';
            }
        }
        public override object Calculate(object[] Values)
        {
            foreach (object val in Values)
            {
                // The strings "false" or "FALSE" and the number zero make the result false, so an
                // empty list gives true; a null value makes ToString throw.
                if ( (val.ToString() == "false") || (val.ToString()=="FALSE") ||
                    (Functions.IsDouble(val) && System.Convert.ToDouble(val) == 0) )
                {
                   return false;
                }
            }
            return true;
        }
    }
}
