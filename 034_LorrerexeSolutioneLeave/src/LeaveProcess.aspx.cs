/*
 * Applies one leave operation to many employees in a single run: adding or deleting leave records,
 * or adding or deleting leave adjustments, for a chosen leave code and start date. On the first
 * request, and again when the company or scheme changes, the page fills its lists in a chain:
 * company, then scheme, then leave code, then employees. Each selection becomes an input to the
 * next query through the shared objLeaveClass. The process button validates the form once and then
 * walks the selected employees. Employees whose leave code or dates do not fit are skipped, and
 * the rest go to the branch chosen in ddlOperation. An audit row is written only after the whole
 * loop finishes.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave 
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveProcess : ELeaveBasePage 
    {
        private LeaveAdapter adpLeave = new LeaveAdapter();
        private EmpAdapter adpEmp = new EmpAdapter();
        private EmpLeaveAdapter adpEmpLeave = new EmpLeaveAdapter();
        /// <summary>
        /// Parameter object shared by every adapter call on the page. Handlers overwrite the
        /// members each call needs, and a value set for one call stays in place for the next call
        /// that receives the object, such as Field set to "ShowAll" at 59 while BindDDLLeaveCode
        /// runs.
        /// </summary>
        private LeaveClass objLeaveClass = new LeaveClass();
        private LeaveInfoAdapter adpLeaveInfo = new LeaveInfoAdapter();
        private AdjustmentAdapter adpAdjustment = new AdjustmentAdapter();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The lists are built only on the first request. On postbacks this handler leaves them
            // as they are, and the change handlers and BindData rebuild them.
            if (!IsPostBack)
            {
                // The setup rows, labels and lists are passed by reference before anything is
                // bound. The visibility and enabled state this call leaves on ddlCompany decides
                // whether the company list is filled below.
                adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblComp, ref lblScheme, ref ddlCompany, ref ddlScheme);
                OpenDB();

                if (ddlCompany.Visible == true)
                {
                    ddlCompany.Items.Clear();

                    if (ddlCompany.Enabled == true)
                    {
                        // On failure the adapter's message goes into ErrMsg and loading stops, so
                        // the scheme, leave-code and employee lists are not bound on this request.
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }


                        // Requests the entry whose value is empty before that selection is read
                        // into Company at 58.
                        ddlCompany.SelectedValue = "";
                    }
                }

                objLeaveClass.Company = ddlCompany.SelectedValue;
                objLeaveClass.Field = "ShowAll";
                if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                // The scheme chosen by the binding above feeds the leave-code and employee
                // queries, so each list depends on the one bound before it.
                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
                if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                DataTable Dt = new DataTable();
                if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref Dt))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                // The control is fed straight from the table: EMP_NO becomes each item's value and
                // EMP_NAME its displayed text.
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = Dt;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";


                // ExcludeList receives every trimmed EMP_NO from the same table that is the
                // control's source; its capacity is preset to the row count. The private BindData
                // method further down sets no ExcludeList.
                ArrayList ExcludeList = new ArrayList(Dt.Rows.Count);
                foreach (DataRow dr in Dt.Rows)
                    ExcludeList.Add(dr["EMP_NO"].ToString().Trim());
                MultiSelectListBox1.ExcludeList = ExcludeList;
                MultiSelectListBox1.BindData();

                Dt.Clear();
                Dt.Dispose();
                CloseDB();
            }
        }

        /// <summary>
        /// Rebinds only the employee list from the current company and scheme selections. The
        /// process handler uses it after a run or an error so the list shows again. It expects
        /// DbConn to be open already. On a failed query it sets ErrMsg, closes the connection
        /// itself and returns false, but every caller ignores that result.
        /// </summary>
        private Boolean BindData()
        {
            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
            DataTable Dt = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref Dt))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }

            MultiSelectListBox1.ByTableSource = true;
            MultiSelectListBox1.TableSource = Dt;
            MultiSelectListBox1.ColValue = "EMP_NO";
            MultiSelectListBox1.ColText = "EMP_NAME";

            MultiSelectListBox1.BindData();

            Dt.Clear();
            Dt.Dispose();
            return true;
        }

        /// <summary>
        /// Processes the selected employees in list order and stops the whole run at the first
        /// failing step. Employees handled before that failure keep their changes, since nothing
        /// here undoes them. ErrMsg ends up holding the message of the last employee that reached
        /// an operation branch; employees passed over by continue do not change it.
        /// </summary>
        protected void btnProcess_Click(object sender, System.EventArgs e)
        {
            OpenDB();
            // Employee selection and start date are checked once for the whole run, before any
            // employee is touched.
            if (!ValidateGeneral())
            {
                BindData();
                CloseDB();
                return;
            }

            for (int iCount = 0; iCount < MultiSelectListBox1.SelectedList.Count; iCount++)
            {
                // These values are reset for each employee and stay empty when GetEmpData returns
                // no row, so the checks below then run with empty company, scheme and dates.
                string vLeaveScheme = "", vCompCode = "", vHireDate = "", vChangeDate = "", trmnDate = "";
                DataTable dt = new DataTable();
                // The employee's record is read through both DbConn and CrossDbConn, asking for
                // only the five listed columns.
                if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, MultiSelectListBox1.SelectedList[iCount].ToString().Trim(), "COMPANY_CODE,LEAVE_SCHEME,HIRED_DATE,CHANGE_DATE,TERMINATION_DATE", out dt))
                {
                    BindData();
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                if (dt.Rows.Count > 0)
                {
                    vCompCode = dt.Rows[0]["COMPANY_CODE"].ToTrim();
                    vLeaveScheme = dt.Rows[0]["LEAVE_SCHEME"].ToTrim();
                    vHireDate = dt.Rows[0]["HIRED_DATE"].ToTrim();
                    vChangeDate = dt.Rows[0]["CHANGE_DATE"].ToTrim();
                    trmnDate = dt.Rows[0]["TERMINATION_DATE"].ToTrim();
                }

                // An employee is skipped silently when the leave code is not valid for that
                // employee's own company and scheme; no message is set.
                if (!adpLeave.IsValidLvCode(ref DbConn, ddlLeaveCode.SelectedValue, vCompCode, vLeaveScheme)) continue;
                // Skips employees hired after the start date. The comparison runs only when both
                // strings parse as dates.
                if ( Misc.IsDateTime(vHireDate) && Misc.IsDateTime(wdcStartDate.Text) && vHireDate.ToDateTime() > wdcStartDate.Text.ToDateTime()) continue;
                // Skips employees whose termination date is before the start date, again only when
                // both values parse.
                if (Misc.IsDateTime(trmnDate) && Misc.IsDateTime(wdcStartDate.Text) && trmnDate.ToDateTime() < wdcStartDate.Text.ToDateTime()) continue;


                // Add leave: the existing-leave lookup decides whether anything is written, then
                // the end date is found by walking work days, one leave record is inserted, and
                // one transaction row is written per counted day.
                if (ddlOperation.SelectedValue == "1")          // Add
                {
                    // Validated per employee and after the skip checks, so a run in which every
                    // employee is skipped never checks the days field.
                    if (!ValidateForAddLeave())
                    {
                        BindData();
                        CloseDB();
                        return;
                    }
                    EmpLeaveItem objItem = new EmpLeaveItem();
                    objItem.Query.StartDate = DateUtil.GetAdsDate(wdcStartDate.Text);
                    // LeaveCode is left empty for the existing-leave lookup at 212; it is filled
                    // with the real code only at 225, just before the insert.
                    objItem.Query.LeaveCode = "";
                    objItem.Query.EmpCode = MultiSelectListBox1.SelectedList[iCount].ToString().Trim();

                    DataTable dt1 = new DataTable();
                    int intTotalRoles = 0;

                    // The profile lookup uses the employee's own company and scheme, not the
                    // dropdown selections. Field names the three columns read from the first
                    // returned row.
                    objLeaveClass.Company = vCompCode;
                    objLeaveClass.LeaveScheme = vLeaveScheme;
                    objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue.Trim();

                    objLeaveClass.Field = " METHOD,SELECTED,VAR_BUDGET ";
                    if (!adpLeave.GetDRCode(ref DbConn, ref dt1, objLeaveClass, ref intTotalRoles))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        BindData();
                        CloseDB();
                        return;
                    }

                    // Only the first row is used. With no row the whole run stops with the profile
                    // message, even if earlier employees were already processed.
                    if (dt1.Rows.Count > 0)
                    {
                        DataRow row = dt1.Rows[0];
                        objLeaveClass.lblMethod = row["METHOD"].ToString().Trim();
                        objLeaveClass.lblSelected = row["SELECTED"].ToString().Trim();
                        objLeaveClass.lblVarBudget = row["VAR_BUDGET"].ToString().Trim();
                    }
                    else
                    {
                        dt1.Dispose();
                        ErrMsg = "Please set leave profile for default.";
                        BindData();
                        CloseDB();
                        return;
                    }

                    dt1.Dispose();

                    // Approved and HrRec are added to the lookup item before it is passed to Open.
                    // Approved is changed to "Y" later, before the insert.
                    objItem.Query.Approved = "APPROVED";
                    objItem.Query.HrRec = "0";
                    DataTable dt2 = new DataTable();

                    if (!adpEmpLeave.Open(ref DbConn, objItem, ref dt2))
                    {
                        ErrMsg = adpEmpLeave.ErrMsg;
                        BindData();
                        CloseDB();
                        return;
                    }

                    // Leave is inserted only when the lookup finds no rows. Otherwise this
                    // employee is passed over, yet "Leave Added." is still set at 379.
                    if (dt2.Rows.Count == 0)
                    {
                        objItem.Query.Day = txtDays.Text.Trim();
                        // txtDays already passed IsDouble in ValidateForAddLeave. A zero or
                        // negative value inserts nothing but still reports the leave as added.
                        if (Convert.ToDouble(objItem.Query.Day) > 0)
                        {
                            objItem.Query.LeaveCode = ddlLeaveCode.SelectedValue.Trim();
                            objItem.Query.AMPM = ddlAMPM.SelectedValue;
                            objItem.Query.Reason = txtReason.Text.Trim();
                            DateTime vStartDate = DateUtil.GetDate(wdcStartDate.Text);
                            double vTotalDay = 0;

                            // Walks forward one calendar date at a time from the start date,
                            // adding the day value CheckWorkDay gives for each date, until the
                            // total reaches the requested amount. Example: requested 2 with
                            // returns 1, 0, 1 visits three dates, giving a total of 2, and leaves
                            // vStartDate one date past the third.
                            while (vTotalDay < Convert.ToDouble(objItem.Query.Day))
                            {
                                // The same lblDay and leave-code values are written before every
                                // CheckWorkDay call.
                                objLeaveClass.lblDay = "Saturday";
                                objLeaveClass.ddlLeaveCode = ddlLeaveCode.SelectedValue.Trim();
                                double intDay = 0;

                                if (!adpLeave.CheckWorkDay(ref DbConn, vStartDate.ToShortDateString(), objItem.Query.EmpCode, objLeaveClass, out intDay))
                                {
                                    ErrMsg = adpLeave.ErrMsg;
                                    dt2.Dispose();
                                    BindData();
                                    CloseDB();
                                    return;
                                }
                                vTotalDay += intDay;
                                vStartDate = vStartDate.AddDays(1);
                            }

                            // Steps back one date, because the loop advanced once more after
                            // counting the last date; the result becomes EndDate at 280.
                            vStartDate = vStartDate.AddDays(-1);

                            string vNewYear;
                            string vNewMonth;
                            string vNewStart;
                            string vNewEnd;

                            vNewYear = LoginSession.Year;
                            vNewMonth = LoginSession.Month;
                            vNewStart = LoginSession.Year + "-01-01";
                            vNewEnd = LoginSession.Year + "-12-31";

                            // GetAnnYearMonth receives the hire date, scheme and change date
                            // through objLeaveClass, together with the leave code and the start
                            // date text, and returns the year and month that the leave is booked
                            // under.
                            objLeaveClass.lblHiredDate = vHireDate;
                            objLeaveClass.lblLeaveScheme = vLeaveScheme;
                            objLeaveClass.lblChangeDate = vChangeDate;
                            objLeaveClass.Page = "";

                            if (!adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), wdcStartDate.Text.Trim(), out vNewYear, out vNewMonth, out vNewStart, out vNewEnd, objLeaveClass))
                            {
                                ErrMsg = adpLeave.ErrMsg;
                                BindData();
                                CloseDB();
                                return;
                            }

                            // Only the first four characters of GetPeriod's result are stored on
                            // the leave record, so that result must be at least four characters
                            // long or Substring throws. The transaction rows at 331 keep the full
                            // period.
                            objItem.Query.Period = DateUtil.GetPeriod(vNewYear, vNewMonth);
                            objItem.Query.Period = objItem.Query.Period.Substring(0, 4);
                            objItem.Query.Year = vNewYear;
                            objItem.Query.Month = vNewMonth;
                            objItem.Query.Approved = "Y";
                            objItem.Query.EtcLink = "2";
                            // EndDate is the last date counted in the walk above; ModifiedDate is
                            // today's date. Both use the yyyy-MM-dd form.
                            objItem.Query.EndDate = vStartDate.ToString("yyyy-MM-dd");
                            objItem.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            if (!adpEmpLeave.Insert(ref DbConn, objItem))
                            {
                                ErrMsg = adpEmpLeave.ErrMsg;
                                BindData();
                                CloseDB();
                                return;
                            }

                            // After the insert the same item is reused to find the new record:
                            // Field asks for AUTOINC, the period, modified date, reason, year and
                            // month are blanked, and the other members keep the values just
                            // inserted.
                            objItem.Field = "AUTOINC";
                            objItem.Query.Period = "";
                            objItem.Query.ModifiedDate = "";
                            objItem.Query.Reason = "";
                            objItem.Query.Year = "";
                            objItem.Query.Month = "";

                            if (!adpEmpLeave.Open(ref DbConn, objItem, ref dt2))
                            {
                                ErrMsg = adpEmpLeave.ErrMsg;
                                BindData();
                                CloseDB();
                                return;
                            }

                            if (dt2.Rows.Count > 0)
                            {
                                string AutoInc = "";
                                // When several rows come back, AutoInc ends as the value from the
                                // last one.
                                foreach (DataRow dr in dt2.Rows)
                                {
                                    AutoInc = dr["AUTOINC"].ToString().Trim();
                                };

                                // A fresh item carrying only ID and AutoInc, both set to the value
                                // just found, is passed to Update.
                                EmpLeaveItem Item = new EmpLeaveItem();
                                Item.Query.ID = AutoInc;
                                Item.Query.AutoInc = AutoInc;
                                if (!adpEmpLeave.Update(ref DbConn, Item))
                                {
                                    ErrMsg = adpEmpLeave.ErrMsg;
                                    BindData();
                                    CloseDB();
                                    return;
                                }
                                Item = null;

                                // Each transaction row carries ID = AutoInc, which ties it to the
                                // leave record. The delete branch relies on that link at 417.
                                LeaveInfoItem objLinfoItem = new LeaveInfoItem();
                                objLinfoItem.EmpCode = objItem.Query.EmpCode;
                                objLinfoItem.LeaveCode = objItem.Query.LeaveCode;
                                objLinfoItem.Year = vNewYear;
                                objLinfoItem.Month = vNewMonth;
                                objLinfoItem.AMPM = ddlAMPM.SelectedValue;
                                objLinfoItem.Period = DateUtil.GetPeriod(vNewYear, vNewMonth);
                                objLinfoItem.ID = AutoInc;
                                // The second walk restarts at the start date and repeats the same
                                // stepping, this time writing one row for each date whose value is
                                // positive.
                                vStartDate = DateUtil.GetDate(wdcStartDate.Text);
                                vTotalDay = 0;

                                while (vTotalDay < Convert.ToDouble(objItem.Query.Day))
                                {
                                    objLeaveClass.lblDay = "Saturday";
                                    objLeaveClass.ddlLeaveCode = ddlLeaveCode.SelectedValue.Trim();
                                    double vDay = 0;

                                    if (!adpLeave.CheckWorkDay(ref DbConn, vStartDate.ToShortDateString(), objItem.Query.EmpCode, objLeaveClass, out vDay))
                                    {
                                        ErrMsg = adpLeave.ErrMsg;
                                        dt2.Dispose();
                                        BindData();
                                        CloseDB();
                                        return;
                                    }

                                    if (vDay > 0)
                                    {
                                        objLinfoItem.Day = vDay.ToString();

                                        // Caps the last row so the rows add up to the requested
                                        // amount. Example: requested 2.5, each date returns 1.
                                        // After two dates the total is 2, and the third would
                                        // reach 3, so its row gets 2.5 − 2 = 0.5.
                                        if (vTotalDay + vDay > System.Convert.ToDouble(objItem.Query.Day))
                                            objLinfoItem.Day = Convert.ToString(System.Convert.ToDouble(objItem.Query.Day) - vTotalDay);

                                        objLinfoItem.Date = DateUtil.GetAdsDate(vStartDate.ToShortDateString());
                                        objLinfoItem.Approved = "Y";

                                        if (!adpLeaveInfo.InsertLeavTrxTable(ref DbConn, objLinfoItem))
                                        {
                                            ErrMsg = adpLeaveInfo.ErrMsg;
                                            BindData();
                                            CloseDB();
                                            return;
                                        }
                                    }
                                    // The total grows by the full vDay, not by the capped amount,
                                    // and the loop ends once it reaches the requested value.
                                    vTotalDay += vDay;
                                    vStartDate = vStartDate.AddDays(1);

                                }
                                objLinfoItem = null;
                            }

                        }
                    }
                    dt2.Dispose();
                    ErrMsg = "Leave Added.";

                }
                else if (ddlOperation.SelectedValue == "2")     //Delete
                {
                    // Delete leave: finds records matching start date, employee and leave code,
                    // then removes each record with a non-empty AUTOINC along with the transaction
                    // rows sharing that ID. The days, reason and AM/PM fields are not needed here.
                    EmpLeaveItem objItem = new EmpLeaveItem();
                    objItem.Query.StartDate = DateUtil.GetAdsDate(wdcStartDate.Text);
                    objItem.Query.EmpCode = MultiSelectListBox1.SelectedList[iCount].ToString().Trim();
                    objItem.Query.LeaveCode = ddlLeaveCode.SelectedValue.Trim();

                    DataTable dtLeave = new DataTable();
                    if (!adpEmpLeave.Open(ref DbConn, objItem, ref dtLeave))
                    {
                        ErrMsg = adpEmp.ErrMsg;
                        BindData();
                        CloseDB();
                        return;
                    }

                    if (dtLeave.Rows.Count > 0)
                    {
                        string autoInc = "";
                        foreach (DataRow dr in dtLeave.Rows)
                        {
                            autoInc = dr["AUTOINC"].ToString().Trim();
                            if (autoInc != "")
                            {
                                objItem = new EmpLeaveItem();
                                objItem.Query.ID = autoInc;
                                // The leave record is deleted before its transaction rows. A
                                // failure between the two calls stops the run with the record gone
                                // and its rows still present.
                                if (!adpEmpLeave.Delete(ref DbConn, objItem))
                                {
                                    ErrMsg = adpEmpLeave.ErrMsg;
                                    BindData();
                                    CloseDB();
                                    return;
                                }

                                LeaveInfoItem itemInfo1 = new LeaveInfoItem();
                                itemInfo1.ID = autoInc;

                                if (!adpLeaveInfo.DeleteLeavTrxTable(ref DbConn, itemInfo1))
                                {
                                    ErrMsg = adpEmpLeave.ErrMsg;
                                    BindData();
                                    CloseDB();
                                    return;
                                }

                            }

                        }
                    }
                    // Set even when no matching record was found.
                    ErrMsg = "Leave Deleted.";

                }
                else if (ddlOperation.SelectedValue == "3")     //Adjustment add
                {
                    if (!ValidateForAddLeave())
                    {
                        BindData();
                        CloseDB();
                        return;
                    }
                    // Adjustment add writes one adjustment per employee. Its balance starts equal
                    // to the entered days, and it carries the type, reason and approval flag.
                    AdjustmentItem objItemx = new AdjustmentItem();
                    bool ret = true;
                    objItemx.EmpNo = MultiSelectListBox1.SelectedList[iCount].ToString().Trim();
                    objItemx.LeaveCode = ddlLeaveCode.SelectedValue;
                    objItemx.LeaveDate = DateUtil.GetDate(wdcStartDate.Text);
                    objItemx.LvDay = Convert.ToDouble(txtDays.Text.Trim());
                    objItemx.Type = "";

                    objItemx.Balance = objItemx.LvDay;
                    objItemx.Remarks = txtReason.Text.Trim();
                    objItemx.Type = ddlType.SelectedValue;
                    objItemx.Approval = "Y";
                    objItemx.EtcLink = "2";

                    // ExpiredDate is set only when the expiry text parses as a date; otherwise it
                    // keeps AdjustmentItem's default.
                    if (Misc.IsDateTime(wdcExpiredDate.Text)) objItemx.ExpiredDate = DateUtil.GetDate(wdcExpiredDate.Text);

                    ret = adpAdjustment.InsertAdjustmentItem(ref DbConn, false, objItemx);
                    if (ret == false)
                    {
                        ErrMsg = "Failed to save data." + adpAdjustment.ErrMsg;
                        BindData();
                        CloseDB();
                        return;
                    }
                    ErrMsg = "Adjustment Added.";

                }
                else if (ddlOperation.SelectedValue == "4")     //Adjustment delete
                {
                    // Adjustment delete: finds adjustments by employee, leave code, type and leave
                    // date, then deletes each by its ID column.
                    AdjustmentItem objItemx = new AdjustmentItem();
                    objItemx.EmpNo = MultiSelectListBox1.SelectedList[iCount].ToString().Trim();
                    objItemx.LeaveCode = ddlLeaveCode.SelectedValue;
                    objItemx.LeaveDate = DateUtil.GetDate(wdcStartDate.Text);
                    objItemx.Type = ddlType.SelectedValue;
                    objItemx.EtcLink = "2";
                    string sErrMsg = string.Empty;
                    DataTable tbl = GetAdjustmentTable
                    (
                        ref sErrMsg
                        , objItemx.EmpNo
                        , objItemx.LeaveCode
                        , objItemx.Type
                        , objItemx.LeaveDate
                    );

                    // tbl is null when the adapter left no table of that name in the data set, and
                    // that case is treated the same as finding no rows.
                    if (tbl != null && tbl.Rows.Count > 0)
                    {
                        string autoInc = "";
                        foreach (DataRow dr in tbl.Rows)
                        {
                            autoInc = dr["ID"].ToString().Trim();
                            if (autoInc != "")
                            {
                                bool ret = true;
                                // The ID text must be an integer, or Convert.ToInt32 throws.
                                ret = adpAdjustment.DeleteAdjustmentItem(ref DbConn, Convert.ToInt32(autoInc));
                                if (ret == false)
                                {
                                    ErrMsg = "Failed to delete data." + adpAdjustment.ErrMsg;
                                    BindData();
                                    CloseDB();
                                    return;
                                }
                            }

                        }
                    }
                    ErrMsg = "Adjustment Deleted.";

                }

            }

            // One audit row per click, written only when the loop ran to the end without returning
            // early.
            SaveAudit(ref DbConn);
            // Clears the selection before the employee list is rebound.
            MultiSelectListBox1.SelectedList = null;
            BindData();
            CloseDB();

        }

        /// <summary>
        /// Requires at least one selected employee and a start date that Misc.IsDateTime accepts.
        /// ErrMsg gets the message of the first check that fails.
        /// </summary>
        protected Boolean ValidateGeneral()
        {
            if (MultiSelectListBox1.SelectedList == null || MultiSelectListBox1.SelectedList.Count == 0)
            {
                ErrMsg = "Please select Employee.";
                return false;
            }

            if (wdcStartDate.Text == null)
            {
                ErrMsg = "Please select Date.";
                return false;
            }

            if (!Misc.IsDateTime(wdcStartDate.Text))
            {
                ErrMsg = "Please input Date correctly.";
                return false;
            }

            return true;
        }

        protected Boolean ValidateForAddLeave()
        {
            if (txtDays.Text.Trim() == "")
            {
                ErrMsg = "Please input Day/Hours.";
                return false;
            }

            if (!Misc.IsDouble(txtDays.Text.Trim()))
            {
                ErrMsg = "Please input Day/Hours correctly(must numeric).";
                return false;
            }

            if (!Misc.IsDateTime(wdcStartDate.Text.Trim()))
            {
                ErrMsg = "Please input start date.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The adapter fills a table named "AdjustmentTable" into DbConn.dbDataSet, and this method
        /// returns that table by name. On failure sErrorMsg gets the adapter message, but the
        /// lookup still runs; a missing table yields null from the DataSet indexer.
        /// </summary>
        private DataTable GetAdjustmentTable(ref string sErrorMsg, string sEmpNo, string sLeaveCode, string sType, DateTime LeaveDate)
        {
            bool ret = adpAdjustment.GetAdjustmentTable(ref DbConn, "AdjustmentTable", sEmpNo, sLeaveCode, sType, "", LeaveDate);
            DataSet dstObject = DbConn.dbDataSet;

            if (ret != true)
            {
                sErrorMsg = adpAdjustment.ErrMsg;
            }

            return dstObject.Tables["AdjustmentTable"];
        }

        /// <summary>
        /// Shows which inputs each operation uses. Add leave uses days, reason and AM/PM. Delete
        /// leave uses none of them. Adjustment add uses days, reason, expiry and type. Adjustment
        /// delete uses only type. Any other value leaves the controls unchanged.
        /// </summary>
        protected void ddlOperation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ddlOperation.SelectedValue == "1")
            {
                txtDays.Enabled = true;
                txtReason.Enabled = true;
                ddlAMPM.Enabled = true;
                trExpired.Visible = false;
                trType.Visible = false;
            }
            else if (ddlOperation.SelectedValue == "2")
            {
                txtDays.Enabled = false;
                txtReason.Enabled = false;
                ddlAMPM.Enabled = false;
                trExpired.Visible = false;
                trType.Visible = false;
            }
            else if (ddlOperation.SelectedValue == "3")
            {
                txtDays.Enabled = true;
                txtReason.Enabled = true;
                ddlAMPM.Enabled = false;
                trExpired.Visible = true;
                trType.Visible = true;
            }
            else if (ddlOperation.SelectedValue == "4")
            {
                txtDays.Enabled = false;
                txtReason.Enabled = false;
                ddlAMPM.Enabled = false;
                trExpired.Visible = false;
                trType.Visible = true;
            }
        }

        /// <summary>
        /// Rebinds the scheme, leave-code and employee lists for the new company, following the
        /// same chain and exclude-list handling as the first load.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            DataTable Dt = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref Dt))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            MultiSelectListBox1.ByTableSource = true;
            MultiSelectListBox1.TableSource = Dt;
            MultiSelectListBox1.ColValue = "EMP_NO";
            MultiSelectListBox1.ColText = "EMP_NAME";


            ArrayList ExcludeList = new ArrayList(Dt.Rows.Count);
            foreach (DataRow dr in Dt.Rows)
                ExcludeList.Add(dr["EMP_NO"].ToString().Trim());
            MultiSelectListBox1.ExcludeList = ExcludeList;
            MultiSelectListBox1.BindData();

            Dt.Clear();
            Dt.Dispose();
            CloseDB();

        }

        /// <summary>
        /// Rebinds the leave-code and employee lists for the chosen company and scheme, leaving the
        /// scheme list itself alone.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            DataTable Dt = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref Dt))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            MultiSelectListBox1.ByTableSource = true;
            MultiSelectListBox1.TableSource = Dt;
            MultiSelectListBox1.ColValue = "EMP_NO";
            MultiSelectListBox1.ColText = "EMP_NAME";


            ArrayList ExcludeList = new ArrayList(Dt.Rows.Count);
            foreach (DataRow dr in Dt.Rows)
                ExcludeList.Add(dr["EMP_NO"].ToString().Trim());
            MultiSelectListBox1.ExcludeList = ExcludeList;
            MultiSelectListBox1.BindData();

            Dt.Clear();
            Dt.Dispose();
            CloseDB();

        }

        /// <summary>
        /// Writes one audit row for the run. EmpNo is the logged-in user, not the processed
        /// employees. TheAction is the operation value, Period carries the type selection, and IP
        /// is the request's REMOTE_ADDR. On failure it shows the adapter message, closes the
        /// connection and returns false, and the caller ignores that result.
        /// </summary>
        public bool SaveAudit(ref DbConnect dbConn)
        {
            AuditItem itemAudit1 = new AuditItem();

            itemAudit1.EmpNo = LoginSession.EmpNo;
            itemAudit1.StartDate = DateUtil.GetAdsDate(wdcStartDate.Text);
            itemAudit1.LeaveCode = ddlLeaveCode.SelectedValue;
            itemAudit1.Category = "eLeave";
            itemAudit1.Trans = "Leave Process";
            itemAudit1.TheAction = ddlOperation.SelectedValue;
            itemAudit1.Period = ddlType.SelectedValue;
            itemAudit1.IP = Request.ServerVariables["REMOTE_ADDR"];

            AuditAdapter adpAudit1 = new AuditAdapter();
            if (!adpAudit1.Insert(ref DbConn, false, itemAudit1))
            {
                MsgBox.MsgPrompt(this, adpAudit1.ErrMsg);
                CloseDB();
                return false;
            }

            return true;
        }


    }
}
