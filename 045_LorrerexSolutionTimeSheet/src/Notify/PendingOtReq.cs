/*
 * Builds the view data for a pending overtime-requisition email whose subject carries the
 * supervisor number. GetViewBag loads the requests still in BlankPending status for the employees
 * and date range carried by the DataItem. It joins shift start and end times, employee name and
 * department onto each row, then renders one HTML table row per request into Tables. The template
 * file is PendingOTReq.aspx and GetTo returns an empty string.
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
using System.Data;
using System.Linq;
using System.Net;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Notify
{
    public class PendingOtReq : Notify
    {
        public PendingOtReq(CredentialToken credential)
            :base(credential)
        {

        }

        public PendingOtReq(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {

        }

        public override string TemplateName
        {
            get { return "PendingOTReq.aspx";  }
        }

        public override string GetSubject(IItem iitem)
        {
            var item = (DataItem)iitem;
            return string.Format("Pending OT Requisition ({0})", item.SupNo);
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

            OtReqManager manager = new OtReqManager(CredentialToken);
            DataTable shifts = new ShiftHandler(CredentialToken).Get(string.Empty);
            // EmpList is a comma-separated list of employee numbers, split here without trimming;
            // StartDate and EndDate are passed as the lower and upper date bounds.
            DataTable dt = manager.Get(new OtReqParam() { Query = { InEmpNo = item.EmpList.Split(',').ToList(), Status = "BlankPending", GreaterEqualDate = item.StartDate.ToDateTime(), LesserEqualDate = item.EndDate.ToDateTime() } });
            // These columns must exist before the loop below writes into them; a row with no match
            // keeps them without a value.
            dt.Columns.Add("EMP_NAME");
            dt.Columns.Add("DEPARTMENT_CODE");
            dt.Columns.Add("SHIFT_IN");
            dt.Columns.Add("SHIFT_OUT");

            #region Get EmpOT Datas
            QueryItem query = new QueryItem() { Employees = item.EmpList };
            DataTable emps = new EmpManager(CredentialToken).Get(query);
            foreach (DataRow dr in dt.Rows)
            {
                DataView dv = shifts.AsDataView();
                // Finds the shift by the row's work group and shift code; only the first match is
                // used, and a row with no match keeps no shift times.
                dv.RowFilter = string.Format("WORKGROUP='{0}' AND SHIFT='{1}'", dr["WORKGROUP"].ToTrim(), dr["SHIFT"].ToTrim());
                DataTable temp = dv.ToTable();
                if (temp.Rows.Count > 0)
                {
                    dr["SHIFT_IN"] = temp.Rows[0]["TIMEIN"].ToTrim();
                    dr["SHIFT_OUT"] = temp.Rows[0]["TIMEOUT"].ToTrim();
                }
                DataView dv2 = emps.AsDataView();
                // Same lookup for the employee by EMP_NO, filling name and department from the
                // first matching row.
                dv2.RowFilter = string.Format("EMP_NO='{0}'", dr["EMP_NO"].ToTrim());
                DataTable emp = dv2.ToTable();
                if (emp.Rows.Count > 0)
                {
                    dr["EMP_NAME"] = emp.Rows[0]["EMP_NAME"].ToTrim();
                    dr["DEPARTMENT_CODE"] = emp.Rows[0]["DEPARTMENT_CODE"].ToTrim();
                }
            }

            #endregion
            
            #region Build Message

            var stringBuilder0 = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // One row per request, in query order, with every cell HTML-encoded so data text
                // cannot add markup. The cells run: status, department, name, date, SHIFT_IN,
                // SHIFT_OUT, TIMEIN, TIMEOUT, REQ_TI_HRS, REQ_HRS, submitter. With no requests the
                // string stays empty.
                stringBuilder0 += "<tr>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["STATUS"].ToTrim()) +  "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["DEPARTMENT_CODE"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["EMP_NAME"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["DATE"].ToTrim().ToShortDateString()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["SHIFT_IN"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["SHIFT_OUT"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["TIMEIN"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["TIMEOUT"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["REQ_TI_HRS"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["REQ_HRS"].ToTrim()) + "</td>" +
                                        "<td>" + WebUtility.HtmlEncode(dr["SUBMITTED_BY"].ToTrim()) + "</td>" +
                                    "</tr>";
            }

            #endregion

            // Tables holds only tr elements, with no enclosing table tag.
            ret.Title = "";
            ret.Tables = stringBuilder0;

            #endregion

            return ret;
        }
    }
}
