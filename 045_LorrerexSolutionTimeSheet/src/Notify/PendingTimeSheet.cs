/*
 * Builds the view data for a pending-timesheet email whose subject carries the supervisor number.
 * GetViewBag loads BlankPending timesheet rows for the DataItem's employee list and date range. It
 * then writes one HTML row per listed employee with the employee's name and the totals of seven
 * hours columns. The template file is PendingTimesheet.aspx.
 */
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Notify
{
    public class PendingTimeSheet : Notify
    {
        public PendingTimeSheet(CredentialToken credential)
            :base(credential)
        {

        }

        public PendingTimeSheet(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {

        }

        public override string TemplateName
        {
            get { return "PendingTimesheet.aspx";  }
        }

        public override string GetSubject(IItem iitem)
        {
            var item = (DataItem)iitem;
            return string.Format("Pending Timesheet ({0})", item.SupNo);
        }

        public override string GetTo(IItem iitem)
        {
            return string.Empty;
        }

        public override object GetViewBag(IItem iitem)
        {
            var item = (DataItem)iitem;
            dynamic ret = base.GetViewBag(iitem);

            #region Get Data

            TimeSheetManager ts = new TimeSheetManager(CredentialToken);
            DataTable dt = ts.Get(new QueryItem() { Employees = item.EmpList, Status = "BlankPending", StartDate = item.StartDate.ToDateTime(), EndDate = item.EndDate.ToDateTime() });
            string stringBuilder0 = string.Empty;
            #region Get EmpOT Datas
            // EmpList entries are trimmed for the employee lookup and for the loop, so "E1, E2"
            // still finds E2.
            EmpParam empParam= new EmpParam() {Query = { InEmpNo = item.EmpList.Split(',').Select(e => e.Trim()).ToList() } };
            IEnumerable<EmpEntity> emps = new EmpHandler(CredentialToken).Get(empParam).ToCollection<EmpEntity>(false, true, false);
            // Rows follow the order of EmpList, not of the timesheet data; an employee with no
            // rows in range still gets a row of zeros, and a repeated entry gives a repeated row.
            foreach (string empNoRaw in item.EmpList.Split(',').Select(e=> e.Trim()))
            {
                string empNo = empNoRaw;

                DataView dv = dt.AsDataView();
                dv.RowFilter = "EMP_NO ='" + empNo.ToTrim() + "'";
                // A listed employee that is not found here leaves emp null, and the name cell is
                // left empty.
                EmpEntity emp = emps.Where(x => x.EmpNo.Equals(empNo.ToTrim())).FirstOrDefault();
                DataTable dr = dv.ToTable();
                // Each total sums one column over that employee's rows; Field<double> throws if a
                // cell is null or not a double. Example: WK_HRS of 8 and 7.5 gives 15.5.
                double ord = dr.AsEnumerable().Sum(x => x.Field<double>("WK_HRS"));
                double nd = dr.AsEnumerable().Sum(x => x.Field<double>("NM_HRS"));
                double ld = dr.AsEnumerable().Sum(x => x.Field<double>("LT_HRS"));
                double ud = dr.AsEnumerable().Sum(x => x.Field<double>("UT_HRS"));
                double ot1 = dr.AsEnumerable().Sum(x => x.Field<double>("_OT1"));
                double ot2 = dr.AsEnumerable().Sum(x => x.Field<double>("_OT2"));
                double ot3 = dr.AsEnumerable().Sum(x => x.Field<double>("_OT3"));

                // Only the number and name are HTML-encoded; the totals are written with
                // double.ToString under the current culture.
                stringBuilder0 += "<tr><td>" + WebUtility.HtmlEncode(empNo.ToTrim()) + "</td><td>" + WebUtility.HtmlEncode(emp == null ? string.Empty : emp.EmpName) + "</td><td>" + ord.ToString() + "</td><td>" + nd.ToString() + "</td><td>" + ld.ToString() + "</td><td>" + ud.ToString() + "</td><td>" + ot1.ToString() + "</td><td>" + ot2.ToString() + "</td><td>" + ot3.ToString() + "</td></tr>";
            }

            #endregion

            ret.Title = "";
            ret.Tables = stringBuilder0;

            #endregion

            return ret;
        }
    }
}
