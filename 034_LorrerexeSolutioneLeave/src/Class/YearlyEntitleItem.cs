/*
 * Carries string values for an employee, a year and a leave code, together with Full, BF, Current,
 * Avail and ForfeitInit, plus ViewTable and OrderBy. Every value, ID and Year included, is kept as
 * text. Empty string is the default for all of them except ViewTable.
 */
namespace Lorrerex.eSolution.eLeave.Class
{
    public class YearlyEntitleItem
    {
        /// <summary>
        /// Defaults to "*" while OrderBy starts empty; the fields are protected so derived classes
        /// can reach them directly.
        /// </summary>
        protected string sViewTable = "*";
        public string ViewTable
        {
            get { return sViewTable; }
            set { sViewTable = value; }
        }

        protected string sOrderBy = "";
        public string OrderBy
        {
            get { return sOrderBy; }
            set { sOrderBy = value; }
        }

        protected string sID = "";
        public string ID
        {
            get { return sID; }
            set { sID = value; }
        }

        protected string sEmpNo = "";
        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }

        protected string sYear = "";
        public string Year
        {
            get { return sYear; }
            set { sYear = value; }
        }

        protected string sLeaveCode = "";
        public string LeaveCode
        {
            get { return sLeaveCode; }
            set { sLeaveCode = value; }
        }

        /// <summary>
        /// Full, BF, Current, Avail and ForfeitInit are strings, so any arithmetic on them needs
        /// the caller to convert them first.
        /// </summary>
        protected string sFull = "";
        public string Full
        {
            get { return sFull; }
            set { sFull = value; }
        }

        protected string sBF = "";
        public string BF
        {
            get { return sBF; }
            set { sBF = value; }
        }

        protected string sCurrent = "";
        public string Current
        {
            get { return sCurrent; }
            set { sCurrent = value; }
        }

        protected string sAvail = "";
        public string Avail
        {
            get { return sAvail; }
            set { sAvail = value; }
        }

        protected string sForfeitInit = "";
        public string ForfeitInit
        {
            get { return sForfeitInit; }
            set { sForfeitInit = value; }
        }
    }
}
