/*
 * Implements FALSE, which takes no arguments; its parameter class array is empty and Calculate
 * ignores its input and always returns the boolean false.
 */
namespace Docs.Excel
{
    class FunctionFALSE:Function
    {
        public FunctionFALSE(int locationId)
        {
            string[] LocalizedNames = { "FALSE", "USANN", "FALSCH", "FALSO", "FAUX", "FALSO", "FALSO" };
            _ID = 35;
            _Name = "FALSE";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
        }
        public override object Calculate(object[] Values)
        {
            return false;
        }
    }
}
