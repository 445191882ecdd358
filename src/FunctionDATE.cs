/*
 * Implements DATE, turning year, month and day into a spreadsheet serial day number;
 * Calculate(object[]) reads them from the reversed argument array, and the three-int overload does
 * the counting and also serves DATEVALUE.
 */
using System;

namespace Docs.Excel
{
    class FunctionDATE:Function
    {
        public FunctionDATE(int locationId)
        {
            string[] LocalizedNames = { "DATE", "DATO", "DATUM", "FECHA", "DATE", "DATA","DATA" };
            _ID = 65;
            _Name = "DATE";
            this.LocalName = LocalizedNames[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
            {
                _ParamClass[i] = 'V';
            }
        }
        public override object Calculate(object[] Values)
        {
            double[] theValues = Functions.ObjectToDouble(Values);
            int year = Convert.ToInt32(theValues[2]);
            int month = Convert.ToInt32(theValues[1]);
            int day = Convert.ToInt32(theValues[0]);
            return this.Calculate(year, month, day);
        }
        //for inner function
        public double Calculate(int Year, int Month, int Day)
        {
            long DayCount = 0;
            DateTime DateForFeb = new DateTime(1900,2,28);
                   
            // Years 1 to 1899 are offsets from 1900, so 99 means 1999; year 0 passes both checks
            // and then fails in the DateTime constructor.
            if(Year>0 & Year<=1899)
            {
                Year += 1900;
            }
            if (Year<0 | Year>9999)
            {
                throw new Exception("Incorrect value of year.");
            }
            DateTime TempDate = new DateTime(Year,1,1);
            // Months and days out of range roll over: month 13 of 2000 becomes January 2001, and
            // day 0 becomes the last day of the previous month.
            TempDate = TempDate.AddMonths(Month-1);
            TempDate = TempDate.AddDays(Day-1);
            Year=TempDate.Year;
            Month=TempDate.Month;
            Day=TempDate.Day;
            for(int yr=1900;yr<Year;yr++)
            {
                for(int m=1;m<=12;m++)
                {
                    DayCount+=DateTime.DaysInMonth(yr, m);
                }
            }
            for (int m= 1; m< Month; m++)
            {
                DayCount += DateTime.DaysInMonth(Year, m);
            }
            DayCount += Day;
            // Every date after 28 February 1900 gets one more day, as spreadsheet serials give 60
            // to 29 February 1900; so 1 March 1900 gives 31 + 28 + 1 + 1 = 61.
            if(TempDate>DateForFeb)
            {
                DayCount++;
            }
            return Convert.ToDouble(DayCount);
        }
    }
}
