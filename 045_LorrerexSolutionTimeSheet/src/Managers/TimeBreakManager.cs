/*
 * Builds the query for break records over a date range and fetches them through TimeBreakHandler.
 * GetParam selects the columns from the role's "timesheetBreak" layout. It caps the end date by
 * the cut-off day setting, applies an employee filter, and adds a role restriction for the entry
 * role only. The Get overloads wrap their arguments in a QueryItem and all go through GetParam.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class TimeBreakManager : BaseManager
    {
        #region Constructors
        public TimeBreakManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        public TimeBreakManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }
        #endregion Constructors

        /// <summary>
        /// The column list starts with ID and adds each layout field that does not begin with "$".
        /// </summary>
        public TimeBreakParam GetParam(QueryItem itm)
        {
            var lh = new LayoutHandler(this.CredentialToken);
            var lyt = lh.Get("", "", "", "timesheetBreak", CredentialToken.Role);
            var csfs = new List<string> { "ID" };

            foreach (DataRow drw in lyt.Rows)
            {
                var fld = drw["FIELD_NAME"].ToTrim();

                if (fld.StartsWith("$"))
                {
                    continue;
                }
                csfs.Add(fld);
            }

            var prm = new TimeBreakParam
            {
                Emp = this.GetEmpItem(itm),
                Base = { EmpNo = this.CredentialToken.UserId, Module = "TimeSheet", FlowType = "timesheet" },
                CustomField = { TimeSheetBreak = csfs },
                Field = TimeBreakParam.Fields.TimeSheetBreak,
                Query = {
                    GreaterEqualDate = itm.StartDate, 
                }                
            };

            if (!string.IsNullOrEmpty(TimeSheetToken.CutOffDay))    //-- #641 filter only past and cur date + cut off day
            {
                var curDate = DateTime.Now;
                var curDateCutoff = curDate.AddDays(Convert.ToDouble(TimeSheetToken.CutOffDay.Trim()));
                prm.Query.LesserEqualDate = (itm.EndDate > curDateCutoff ? curDateCutoff : itm.EndDate);
            }
            else
            {
                prm.Query.LesserEqualDate = itm.EndDate;
            }

            // A comma-separated list uses IN ordered by date then employee. A single number uses
            // equality ordered by employee then date.
            if (!String.IsNullOrEmpty(itm.Employees))
            {
                if (itm.Employees.Split(new[] { ',' }).Length > 1)
                {
                    prm.Query.InEmpNo = new List<String>(itm.Employees.Split(new[] { ',' }));
                    prm.OrderBy = TimeBreakParam.OrderBys.Date_EmpNo;
                }
                else { 
                    prm.Query.EmpNo = itm.Employees;
                    prm.OrderBy = TimeBreakParam.OrderBys.EmpNo_Date;
                }
            }

            string roleSql = TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");
            // The role subquery is attached only for the "entry" role and only when the role code
            // is non-empty.
            if (this.CredentialToken.Role == "entry" && !string.IsNullOrEmpty(roleSql))
            {
                prm.Base.SubQuery = new QueryManager(this.CredentialToken).GetExpression(roleSql, "E");
            }

            return prm;
        }

        /// <summary>
        /// No employee filter is set, so only the range and any role restriction limit the rows.
        /// </summary>
        public DataTable Get(DateTime startDate, DateTime endDate)
        {                        
            var itm = new QueryItem { StartDate = startDate, EndDate = endDate };
            return Get(itm);            
        }

        /// <summary>
        /// empNos must not be null, because Contains is called on it.
        /// </summary>
        public DataTable Get(DateTime startDate, DateTime endDate, string empNos)
        {
            var itm = new QueryItem { StartDate = startDate, EndDate = endDate, Employees = empNos, Emp = (empNos.Contains(",") ? new EmpItem() : null) };
            return Get(itm);
        }

        public DataTable Get(QueryItem itm)
        {
            TimeBreakParam prm = GetParam(itm);        
            var brirenex = new TimeBreakHandler(this.CredentialToken);
            var dtbl = brirenex.Get(prm);            
            return dtbl;
        }
    }
}
