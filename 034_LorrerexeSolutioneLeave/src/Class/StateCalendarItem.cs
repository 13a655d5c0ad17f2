/*
 * Holds one calendar entry made of an ID, a state code, a date, a work code and a race code; until
 * they are set, ID is 0, the codes are empty and Date is DateTime.MinValue.
 */
using System;

namespace Lorrerex.eSolution.eLeave.Class
{
    public class StateCalendarItem
    {
        int iId = new int();
        public int ID
        {
            get { return iId; }
            set { iId = value; }
        }

        string sStateCode = string.Empty;
        public string StateCode
        {
            get { return sStateCode; }
            set { sStateCode = value; }
        }

        DateTime dtDate = new DateTime();
        public DateTime Date
        {
            get { return dtDate; }
            set { dtDate = value; }
        }

        string sWorkCode = string.Empty;
        public string WorkCode
        {
            get { return sWorkCode; }
            set { sWorkCode = value; }
        }

        string sRaceCode = string.Empty;
        public string RaceCode
        {
            get { return sRaceCode; }
            set { sRaceCode = value; }
        }
    }
}
