/*
 * Holds a set of strings, each readable and writable through a property over a protected field
 * with no conversion or check. ViewTable starts as "*" and every other field starts as an empty
 * string, so no getter returns null unless null is assigned.
 */
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.eLeave.Class
{
    public class LeaveInfoItem
    {
        /// <summary>
        /// ViewTable is the only field with a non-empty default, so a caller that never sets it
        /// reads "*".
        /// </summary>
        protected string sViewTable = "*";
        protected string sOrderBy = "";
        protected string sEmpCode = "";
        /// <summary>
        /// EmpCode and inEmpCode are stored apart, as are LeaveCode and inLeaveCode. Setting one
        /// leaves its partner empty.
        /// </summary>
        protected string sinEmpCode = "";
        protected string sLeaveCode = "";
        protected string sinLeaveCode = "";
        protected string sDate = "";
        /// <summary>
        /// Date, meDate and leDate are three independent strings, and nothing here parses or orders
        /// them.
        /// </summary>
        protected string smeDate = "";
        protected string sleDate = "";
        /// <summary>
        /// Day, Hour and AMPM are free-form strings with no range check, so any numeric reading of
        /// them is left to the caller.
        /// </summary>
        protected string sDay = "";
        protected string sHour = "";
        protected string sAMPM = "";
        protected string sApproved = "";
        protected string sPeriod = "";
        protected string sYear = "";
        protected string sMonth = "";
        protected string sID = "";

        public string ViewTable { get { return sViewTable; } set{ sViewTable = value; }}
        public string OrderBy { get { return sOrderBy; } set { sOrderBy = value; } }
        public string EmpCode { get { return sEmpCode; } set { sEmpCode = value; } }
        public string inEmpCode { get { return sinEmpCode; } set { sinEmpCode = value; } }
        public string LeaveCode { get { return sLeaveCode; } set { sLeaveCode = value; } }
        public string inLeaveCode { get { return sinLeaveCode; } set { sinLeaveCode = value; } }
        public string Date { get { return sDate; } set { sDate = value; } }
        public string meDate { get { return smeDate; } set { smeDate = value; } }
        public string leDate { get { return sleDate; } set { sleDate = value; } }
        public string Day { get { return sDay; } set { sDay = value; } }
        public string Hour { get { return sHour; } set { sHour = value; } }
        public string AMPM { get { return sAMPM; } set { sAMPM = value; } }
        public string Approved { get { return sApproved; } set { sApproved = value; } }
        public string Period { get { return sPeriod; } set { sPeriod = value; } }
        public string Year { get { return sYear; } set { sYear = value; } }
        public string Month { get { return sMonth; } set { sMonth = value; } }
        public string ID { get { return sID; } set { sID = value; } }
    }
}
