/*
 * Holds a flat set of string values for a query: employee and leave code, a start date and an end
 * date each with four companion fields, reason, day, hour, period, year, month, several IDs and
 * flags, and an array of five approver slots. Each property reads and writes its protected field
 * with no conversion or validation. EmpLeaveItem creates a new Query for each of its instances, so
 * values set on one item's Query never show up in another's.
 */
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave.Class
{
    public class Query
    {
        /// <summary>
        /// Every string field starts as an empty string, so a getter returns empty rather than null
        /// until null is assigned.
        /// </summary>
        protected  string sEmpCode = "";
        protected string sLeaveCode = "";
        protected string sStartDate ="";
        /// <summary>
        /// StartDate and its four variants, gtStartDate, getStartDate, ltStartDate and
        /// letStartDate, are separate fields. Setting one leaves the others unchanged, and nothing
        /// checks that they agree with each other.
        /// </summary>
        protected string sgtStartDate = "";
        protected string  sgetStartDate = "";
        protected string sltStartDate = "";
        protected string  sletStartDate = "";
        protected string sEndDate = "";
        /// <summary>
        /// The end-date variants work the same way as the start-date ones: five independent
        /// strings, with no ordering check against the start dates.
        /// </summary>
        protected string sgtEndDate = "";
        protected string sgetEndDate = "";
        protected string sltEndDate = "";
        protected string sletEndDate = "";
        protected  string sReason ="";
        protected  string sDay ="";
        protected  string sHour ="";
        protected  string sAMPM ="";
        protected  string sApproved ="";
        protected  string sPeriod ="";
        protected  string sYear ="";
        protected  string sMonth ="";
        protected  string sModifiedDate ="";
        protected  string sID ="";
        protected  string sAutoInc ="";
        protected  string sEtcLink ="";
        /// <summary>
        /// The array has five slots that start as null, not as empty strings, unlike every other
        /// field here. Code that reads Approver[i] must allow for null.
        /// </summary>
        protected string[] sApprover = new string[5];
        protected  string sHrRec ="";
        protected string sCancelFlag = "";

        
        public string EmpCode
        {
          get { return sEmpCode; }
          set { sEmpCode = value; }
        }
        public string LeaveCode
        {
          get { return sLeaveCode; }
          set { sLeaveCode = value; }
        }
        public string StartDate
        {
          get { return sStartDate; }
          set { sStartDate = value; }
        }
        public string gtStartDate
        {
          get { return sgtStartDate; }
          set { sgtStartDate = value; }
        }
        /// <summary>
        /// Despite its prefix, getStartDate is a property, read and assigned like any other, not a
        /// method to call.
        /// </summary>
        public string getStartDate
        {
          get { return sgetStartDate; }
          set { sgetStartDate = value; }
        }
        public string ltStartDate
        {
          get { return sltStartDate; }
          set { sltStartDate = value; }
        }
        public string letStartDate
        {
          get { return sletStartDate; }
          set { sletStartDate = value; }
        }
       public string EndDate
        {
          get { return sEndDate; }
          set { sEndDate = value; }
        }
        public string gtEndDate
        {
          get { return sgtEndDate; }
          set { sgtEndDate = value; }
        }
        public string getEndDate
        {
          get { return sgetEndDate; }
          set { sgetEndDate = value; }
        }
        public string ltEndDate
        {
          get { return sltEndDate; }
          set { sltEndDate = value; }
        }
        public string letEndDate
        {
          get { return sletEndDate; }
          set { sletEndDate = value; }
        }
        public  string Reason
        {
          get { return sReason; }
          set { sReason = value; }
        }
        public  string Day
        {
          get { return sDay; }
          set { sDay = value; }
        }
        public  string Hour
        {
          get { return sHour; }
          set { sHour = value; }
        }
        public  string AMPM
        {
          get { return sAMPM; }
          set { sAMPM = value; }
        }
        public  string Approved
        {
          get { return sApproved; }
          set { sApproved = value; }
        }
        public  string Period
        {
          get { return sPeriod; }
          set { sPeriod = value; }
        }
        public  string Year
        {
          get { return sYear; }
          set { sYear = value; }
        }
        public  string Month
        {
          get { return sMonth; }
          set { sMonth = value; }
        }
        public  string ModifiedDate
        {
          get { return sModifiedDate; }
          set { sModifiedDate = value; }
        }
        public  string ID
        {
          get { return sID; }
          set { sID = value; }
        }
        public  string AutoInc
        {
          get { return sAutoInc; }
          set { sAutoInc = value; }
        }
        public  string EtcLink
        {
          get { return sEtcLink; }
          set { sEtcLink = value; }
        }
        /// <summary>
        /// The getter hands out the same array instance, so writing to Approver[0] changes this
        /// Query's state directly. The setter replaces the whole array, which can change its length
        /// from five or make it null.
        /// </summary>
        public  string[] Approver
        {
          get { return sApprover; }
          set { sApprover = value; }
        }
        public  string HrRec
        {
          get { return sHrRec; }
          set { sHrRec = value; }
        }
        /// <summary>
        /// CancelFlag is a free-form string that starts empty; it is not a bool.
        /// </summary>
        public  string CancelFlag
        {
          get { return sCancelFlag; }
          set { sCancelFlag = value; }
        } 


    }
}
