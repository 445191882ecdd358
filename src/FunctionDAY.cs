/*
 * Implements DAY: Calculate turns a spreadsheet serial number into a date counted from 31 December
 * 1899 and returns its day of the month.
 */
using System;

namespace Docs.Excel
{
    class FunctionDAY:Function
    {
        public FunctionDAY(int locationId)
        {
            string[] LocalizedNames = { "DAY", "DAG", "TAG", "DIA", "JOUR", "GIORNO","DIA"};
            _ID = 67;
            _Name = "DAY";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            double[] theValues=Functions.ObjectToDouble(Values);
            DateTime excelBase=new DateTime(1899, 12, 31, 0, 0, 0);
			// From 59 on the serial is lowered by one before the days are added, so 61 lands on 1
			// March 1900 and DAY returns 1.
			if (theValues[0]>=59)
			{
				theValues[0]--;
			}
			excelBase=excelBase.AddDays(theValues[0]);
			return excelBase.Day;		
        }
    }
}
