/*
 * Carries a set of string values: ID, EmpNo, EffectiveDate, geEffectiveDate, leEffectiveDate and
 * LeaveScheme, plus ViewTable and OrderBy. Even ID and the dates are held as text.
 */
namespace Lorrerex.eSolution.eLeave.Class
{
    public class PromoteItem
    {
        /// <summary>
        /// ViewTable starts as "*" while every other value starts empty; the fields are protected
        /// so derived classes can reach them directly.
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

        protected string sEffectiveDate = "";
        public string EffectiveDate
        {
            get { return sEffectiveDate; }
            set { sEffectiveDate = value; }
        }

        protected string sgeEffectiveDate = "";
        public string geEffectiveDate
        {
            get { return sgeEffectiveDate; }
            set { sgeEffectiveDate = value; }
        }

        protected string sleEffectiveDate = "";
        public string leEffectiveDate
        {
            get { return sleEffectiveDate; }
            set { sleEffectiveDate = value; }
        }

        protected string sLeaveScheme = "";
        public string LeaveScheme
        {
            get { return sLeaveScheme; }
            set { sLeaveScheme = value; }
        }
    }
}
