/*
 * Part of the leave edit page: it sets up the day or hour choices in each row of the leave grid
 * and runs the checks on a leave request. For each row it reads the date from cell 2 and uses it
 * to ask the leave adapter for a shift-mapped day value and a Saturday pay group, and to look the
 * date up in the public holiday table. The checks look at other leave already booked on the same
 * date, at limits tied to children, and at day and hour totals of pending or approved
 * transactions. All methods share the page's DbConn, adpLeave, objLeaveClass and labels such as
 * lblMethod, where "W" or "C" means the leave is counted in days and "H" in hours. Checks show a
 * message box on failure; most return false then, but CheckDupOnDiffLeave returns true when it
 * finds a conflict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveEditDetails : ELeaveBasePage
    {
        public LeaveEditDetails()
        {
        }

        /// <summary>
        /// Parameter adapter; among the methods shown, only GetLastPeriodEntitlement uses it, to
        /// read an eLeave parameter row into the E_SETUP0 table.
        /// </summary>
        ParameterAdapter adpParameter = new ParameterAdapter();

        /// <summary>
        /// Single quotes are doubled so the text can sit inside a quoted SQL literal.
        /// </summary>
        /// <summary>
        /// A value that fails to parse becomes "0", so the SQL always gets a number written with
        /// invariant formatting.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            // NumberStyles.Number accepts signs, a decimal point and thousand separators, so
            // "1,234.50" is written back as "1234.50" and "abc" becomes "0"; the result is safe to
            // append unquoted, as the ID filters below do.
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : "0";
        }

        /// <summary>
        /// Row-bound handler for the leave day grid: rebuilds the day, hour and AM/PM lists of one
        /// row from the shift map, session settings, Saturday pay group and public holidays, and
        /// preselects the stored values.
        /// </summary>
        private void DataGrid1_ItemDataBound(Object sender
                                             , DataGridItemEventArgs e)
        {
            // Header and footer items have ItemIndex -1, so only data rows, which contain the
            // named controls, get here.
            if (e.Item.ItemIndex > -1)  // You know that this is a DataRow 
            {
                // The date in cell 2 is reformatted in place, and every later Convert.ToDateTime
                // reads this reformatted text, so the format must parse under the current culture.
                e.Item.Cells[2].Text = DateUtil.GetDateStr(e.Item.Cells[2].Text.Trim());
                TextBox txtPeriod = e.Item.FindControl("txtPeriod") as TextBox;
                TextBox txtCycle = e.Item.FindControl("txtCycle") as TextBox;
                TextBox txtCLType = e.Item.FindControl("txtCLType") as TextBox;
                DropDownList ddlDay = e.Item.FindControl("ddlDay") as DropDownList;
                DropDownList ddlHour = e.Item.FindControl("ddlHour") as DropDownList;
                DropDownList ddlAMPM = e.Item.FindControl("ddlAMPM") as DropDownList;
                Label valAMPM = e.Item.FindControl("valAMPM") as Label;
                Label valHour = e.Item.FindControl("valHour") as Label;

                String sSessionText = String.Empty;
                String sItemValue = String.Empty;
                Double dHalfDay = 0;
                Double dOneDay = 1;
                Double dHalfDay1 = 0.5;

                objLeaveClass.lblMethod = lblMethod.Text;

                txtPeriod.Text = txtPeriod.Text.Trim();
                txtCycle.Text = txtCycle.Text.Trim();
                txtCLType.Text = txtCLType.Text.Trim();

                Double dSftMapDay;
                // A failed lookup shows the adapter error and returns, leaving the rest of this
                // row's controls unconfigured.
                if (!adpLeave.CheckSftMapDay(ref DbConn, txtEmpNo.Text.Trim(), txtLeaveCode.Text.Trim(), Convert.ToDateTime(e.Item.Cells[2].Text), objLeaveClass, out dSftMapDay))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg); return;
                }
                // A positive shift-mapped value replaces the full day and half day: for 0.8 the
                // list becomes "0.8" and "0.4"; for 0 the list is emptied; a negative value keeps
                // the markup's options.
                if (dSftMapDay > 0)
                {
                    dOneDay = dSftMapDay;
                    dHalfDay1 = Math.Round(dSftMapDay / 2, 2);

                    ddlDay.Items.Clear();
                    ddlDay.Items.Add(dOneDay.ToString());
                    ddlDay.Items.Add(dHalfDay1.ToString());
                }
                else if (dSftMapDay == 0)
                    ddlDay.Items.Clear();

                if (lblMethod.Text == "W" || lblMethod.Text == "C")
                {
                    ddlHour.Items.Clear();
                    // Session labels replace the text of items 1 and 2, so ddlAMPM must hold at
                    // least three items; the values stay unchanged.
                    if (ELeaveSession.AmText != "")
                        ddlAMPM.Items[1].Text = ELeaveSession.AmText;
                    if (ELeaveSession.PmText != "")
                        ddlAMPM.Items[2].Text = ELeaveSession.PmText;
                    if (ELeaveSession.ZeroDayInDtl == "1")
                        ddlDay.Items.Add("0");

                    // A configured DDLHrList replaces every day option, including the shift-mapped
                    // ones, and in that case the client-side change handlers are not attached.
                    if (ELeaveSession.DDLHrList != "")
                    {
                        ddlDay.Items.Clear();
                        String[] DDLHrList = ELeaveSession.DDLHrList.Split(',');
                        for (int dr1 = 0; dr1 < DDLHrList.Length; dr1++)
                        {
                            ddlDay.Items.Add(DDLHrList[dr1]);
                        }
                    }
                    else
                    {
                        // Both scripts receive the two client IDs so the browser can keep the day
                        // amount and the session consistent when either list changes.
                        if (ddlDay != null) ddlDay.Attributes.Add("onChange", "dropDownddlDayChanged('" + ddlDay.ClientID + "', '" + ddlAMPM.ClientID + "')");
                        if (ddlAMPM != null) ddlAMPM.Attributes.Add("onChange", "dropDownddlAMPMChanged('" + ddlDay.ClientID + "', '" + ddlAMPM.ClientID + "')");
                    }

                    double dSatPayGrp;
                    // Unlike the shift map failure above, this failure also closes the connection
                    // before returning.
                    if (!adpLeave.CheckSatPayGrp(ref DbConn, txtEmpNo.Text.Trim(), txtLeaveCode.Text.Trim(), sEntpSubSql,
                        Convert.ToDateTime(e.Item.Cells[2].Text), objLeaveClass, out dSatPayGrp))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg); this.CloseDB(); return;
                    }

                    if (dSatPayGrp > 0)
                    {
                        // A Saturday pay group equal to a full day forces a full day: options
                        // strictly between 0 and the full day are removed (1, 0.5, 0 leaves 1 and
                        // 0) and the session is cleared and locked. SelectedValue must match an
                        // existing option.
                        if (dSatPayGrp == dOneDay)
                        {
                            ddlDay.SelectedValue = dOneDay.ToString();
                            ddlDay.Items.Cast<ListItem>().Where(i => i.Value.ToDouble() > 0 && i.Value.ToDouble() < dOneDay).ToList().ForEach(i => ddlDay.Items.Remove(i));
                            ddlAMPM.SelectedValue = "";
                            ddlAMPM.Enabled = false;
                        }
                        else if (dSatPayGrp == dHalfDay1)
                        {
                            // A half-day pay group selects the half value and defaults the session
                            // to AM only if none was chosen.
                            ddlDay.SelectedValue = dHalfDay1.ToString();
                            if (ddlAMPM.SelectedValue.Trim() == "")
                                ddlAMPM.SelectedValue = "AM";
                        }
                    }

                    // PHInclude holds a comma list of leave codes; "3" or empty turns the holiday
                    // rule off.
                    if (ELeaveSession.PHInclude != "" && ELeaveSession.PHInclude != "3")
                    {
                        if (Str.Contains(ELeaveSession.PHInclude, txtLeaveCode.Text.Trim(), ','))
                        {
                            // Only holidays whose STATE is empty, null or NONE count; a match
                            // forces a full day and locks both the day and session lists.
                            string sSql3 = "select [DATE] from [PUBLIC] where [DATE] = '" + Convert.ToDateTime(e.Item.Cells[2].Text).ToString(@"yyyy-MM-dd") + "'  and (STATE = '' or STATE is null or STATE = 'NONE') order by [DATE]";
                            DataTable dt3 = new DataTable();
                            if (!DbConn.OpenTable(sSql3, ref dt3))
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg); this.CloseDB(); return;
                            }

                            if (dt3.Rows.Count > 0)
                            {
                                ddlDay.SelectedValue = dOneDay.ToString();
                                ddlDay.Enabled = false;
                                ddlAMPM.SelectedValue = "";
                                ddlAMPM.Enabled = false;
                            }
                        }
                    }
                }
                else if (lblMethod.Text == "H")
                {
                    // Hour-based leave uses only the hour list, so the day list is emptied.
                    ddlDay.Items.Clear();
                    ddlHour.Items.Clear();

                    if (ELeaveSession.ZeroHrInDtl == "1")
                        ddlHour.Items.Add("0");
                    // Each option is a fresh ListItem copied from arrList, so no ListItem object
                    // is shared between rows; arrList must hold only ListItem objects or the cast
                    // fails.
                    for (int i = 0; i < arrList.Count; i++)
                    {
                        ListItem opt = new ListItem();
                        opt.Value = ((ListItem)arrList[i]).Value;
                        opt.Text = ((ListItem)arrList[i]).Text;
                        ddlHour.Items.Add(opt);
                    }
                    // Option values have the form "hours,session": "3.5,PM" gives 3.5 and "PM",
                    // while "2" gives 2 and an empty session. The first option whose parts equal
                    // valHour and valAMPM is selected; the hours are compared as text, so "2.0"
                    // would not match "2".
                    for (int i = 0; i < ddlHour.Items.Count; i++)
                    {
                        sItemValue = ddlHour.Items[i].Value;
                        sSessionText = string.Empty;
                        dHalfDay = 0;
                        string[] sSessionValue = sItemValue.Split(',');
                        for (int j = 0; j < sSessionValue.Length; j++)
                        {
                            if (j == 0 && !string.IsNullOrEmpty(sSessionValue[j]))
                                dHalfDay = Convert.ToDouble(sSessionValue[j]);
                            else if (j == 1 && !string.IsNullOrEmpty(sSessionValue[j]))
                                sSessionText = sSessionValue[j];
                        }

                        if (valHour.Text.Trim() == dHalfDay.ToString() && valAMPM.Text.Trim() == sSessionText)
                        {
                            ddlHour.SelectedIndex = i;
                            break;
                        }
                    }

                }
            }
        }

        private void SendSMSWithSMPP(bool bUnicode, string sRecipient, string sMessage)
        {
        }

        private void SendSMSWithGSM(bool bUnicode, string sRecipient, String sMessage)
        {
        }

        /// <summary>
        /// Returns true when the requested amount on sDate conflicts with other leave of this
        /// employee on that date, false when it does not or when a lookup fails. dDay1, dHour1 and
        /// sAmPm1 describe the new request, and sId excludes the record being edited.
        /// </summary>
        private bool CheckDupOnDiffLeave(String sDate, String sId, Double dDay1, Double dHour1, String sAmPm1)
        {
            // Only LEA codes with no company and no scheme are joined, and only transactions
            // approved as Y, c, blank or null are counted as existing leave.
            string sSql = "select LEAV_TRX.LEAVE_CODE,CODE.[DESC],LEAV_TRX.DAY,LEAV_TRX.HOUR,LEAV_TRX.AM_PM,CODE.METHOD from LEAV_TRX,CODE where CODE.CATEGORY = 'LEA' and CODE.CODE = LEAV_TRX.LEAVE_CODE AND (CODE.COMPANY_CODE IS NULL OR CODE.COMPANY_CODE ='') AND (CODE.LEAVE_SCHEME IS NULL OR CODE.LEAVE_SCHEME ='') and EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAV_TRX.DATE = '" + DateUtil.GetAdsDate(sDate) + "' AND (LEAV_TRX.APPROVED IN ('Y','c','') or LEAV_TRX.APPROVED is null) ";

            if (sId != "")
                sSql = sSql + " and LEAV_TRX.ID <> " + SqlNumber(sId);

            // The named table is read before isOk is checked, and nothing is read from it when the
            // query fails.
            Boolean isOk = DbConn.OpenTable(sSql, "dtLeavTrx_Code");

            DataTable dt = DbConn.dbDataSet.Tables["dtLeavTrx_Code"];

            if (!isOk)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg); return false;
            }

            Double dDay = 0;
            Double dHour = 0;
            String LeavCode = "";
            String sExistingLeave = string.Empty;
            String AmPm = "";
            String Method = "";

            // Only the first row supplies the code, description, session and method used in the
            // messages and rules, while DAY and HOUR are summed over all rows below.
            if (dt.Rows.Count > 0)
            {
                DataRow dtRow = dt.Rows[0];
                LeavCode = dtRow["LEAVE_CODE"].ToString().Trim();
                sExistingLeave = dtRow["LEAVE_CODE"].ToString().Trim();
                if (dtRow["DESC"].ToString().Trim() != "")
                    sExistingLeave = dtRow["DESC"].ToString().Trim();
                AmPm = dtRow["AM_PM"].ToString().Trim();
                Method = dtRow["METHOD"].ToString().Trim();
            }

            Double dOneDay = 1;
            Double dHalfDay = 0.5;

            objLeaveClass.lblMethod = lblMethod.Text;

            Double dSftMapDay;
            // The shift map day is looked up with the existing leave's code when there is one,
            // otherwise with the page's code, so full and half day follow the existing booking.
            if (LeavCode != "")
                isOk = adpLeave.CheckSftMapDay(ref DbConn, txtEmpNo.Text.Trim(), LeavCode.Trim(), Convert.ToDateTime(sDate), objLeaveClass, out dSftMapDay);
            else
                isOk = adpLeave.CheckSftMapDay(ref DbConn, txtEmpNo.Text.Trim(), txtLeaveCode.Text.Trim(), Convert.ToDateTime(sDate), objLeaveClass, out dSftMapDay);

            if (!isOk)
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg); return false;
            }

            if (dSftMapDay > 0)
            {
                dOneDay = dSftMapDay;
                dHalfDay = Math.Round(dSftMapDay / 2, 2);
            }

            foreach (DataRow dtRow in dt.Rows)
            {
                if (dtRow["HOUR"].ToString().Trim() != "")
                    dHour += Convert.ToDouble(dtRow["HOUR"].ToString().Trim());
                if (dtRow["DAY"].ToString().Trim() != "")
                    dDay += Convert.ToDouble(dtRow["DAY"].ToString().Trim());
            }

            // With HrDayConflict set, any mix of hour-based and day-based leave on the same date
            // is rejected outright.
            if (ELeaveSession.HrDayConflict == "1"
                && ((Method == "H" && (lblMethod.Text == "W" || lblMethod.Text == "C"))
                || ((Method == "W" || Method == "C") && lblMethod.Text == "H")))
            {
                MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate);
                return true;
            }

            // With LinkPGrpSft set, a day-based request against existing hour leave is blocked
            // when it is a full day over any hours, when the existing entry has no session, or
            // when the sessions match.
            if (ELeaveSession.LinkPGrpSft == "1")
            {
                if (Method == "H" && (lblMethod.Text == "W" || lblMethod.Text == "C"))
                {
                    if (dHour > 0 && dDay1 == dOneDay)
                    {
                        MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate + ".");
                        return true;
                    }

                    if (AmPm == "" && dDay > 0 && dDay1 > 0)
                    {
                        MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate + ".");
                        return true;
                    }

                    if (AmPm != "" && dDay1 == dHalfDay)
                    {
                        if (sAmPm1 == AmPm)
                        {
                            MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate + ".");
                            return true;
                        }
                    }

                    if (AmPm != "" && dSftMapDay > 0)
                    {
                        if (sAmPm1 == AmPm)
                        {
                            MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate + ".");
                            return true;
                        }
                    }
                }

                // An hour-based request against existing day leave is blocked by an existing full
                // day without session or a half day in the same session; dDay1 is then set to 0 so
                // the day total below counts only the existing days.
                if (lblMethod.Text == "H" && (Method == "W" || Method == "C"))
                {
                    if (dDay == dOneDay && sAmPm1 == "")
                    {
                        MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate + ".");
                        return true;
                    }

                    if (dDay == 0.5 && sAmPm1 != "")
                    {
                        if (sAmPm1 == AmPm)
                        {
                            MsgBox.MsgPrompt(this, "You already have " + sExistingLeave + " on date " + sDate + ".");
                            return true;
                        }
                    }

                    dDay1 = 0;
                }
            }

            // Both branches show the same message, so any day total above a full day is rejected
            // whatever the sessions: existing 0.5 AM plus a new 1 gives 1.5 > 1.
            if ((dDay1 + dDay) > dOneDay && ((sAmPm1 == "" && AmPm == "") || (sAmPm1 != "" && AmPm == "") || (sAmPm1 == "" && AmPm != "")))
            {
                MsgBox.MsgPrompt(this, "You have already applied for " + sExistingLeave + " on " + sDate + ".");
                return true;
            }
            else if ((dDay1 + dDay) > dOneDay)
            {
                MsgBox.MsgPrompt(this, "You have already applied for " + sExistingLeave + " on " + sDate + ".");
                return true;
            }

            // Two half days pass only in different sessions: 0.5 AM plus 0.5 PM totals 1, not
            // above 1, and is allowed, but 0.5 AM twice is rejected.
            if (dDay1 == dHalfDay && dDay == dHalfDay)
            {
                if (sAmPm1 == AmPm)
                {
                    MsgBox.MsgPrompt(this, "You have already applied for " + sExistingLeave + " on " + sDate + ".");
                    return true;
                }
            }

            if (AmPm != "" && dSftMapDay > 0)
            {
                if (sAmPm1 == AmPm)
                {
                    MsgBox.MsgPrompt(this, "You have already applied for " + sExistingLeave + " on " + sDate + ".");
                    return true;
                }
            }

            // For hour-based leave with MaxHrPerDay set, existing 5 plus new 4 against a maximum
            // of 8 gives 9 and is rejected; exactly 8 passes.
            if (lblMethod.Text == "H" && ELeaveSession.MaxHrPerDay != "")
            {
                if (dHour1 + dHour <= Convert.ToDouble(ELeaveSession.MaxHrPerDay))
                {
                    return false;
                }
                else
                {
                    MsgBox.MsgPrompt(this, "The total hours applied on date " + sDate + " exceed " + ELeaveSession.MaxHrPerDay + " hours.");
                    return true;

                }
            }

            return false;
        }

        /// <summary>
        /// True only when the eLeave parameter named leave code plus "_decytd" exists and its VALUE
        /// is "1"; a failed read or a missing row gives false.
        /// </summary>
        protected Boolean GetLastPeriodEntitlement(String sLeaveCode)
        {
            Boolean isDecYtdPeriod = false;
            String sValue = String.Empty;

            if (adpParameter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", "eLeave", sLeaveCode + "_decytd") && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                sValue = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["VALUE"].ToString().Trim();

            if (sValue == "1")
                isDecYtdPeriod = true;

            return isDecYtdPeriod;
        }

        /// <summary>
        /// Runs the child-related limits for the current leave code and returns true only when all
        /// configured checks pass; each failure shows a message and returns false.
        /// </summary>
        protected Boolean CheckChild(LeaveClass objLeaveClass)
        {
            // These defaults are always replaced, because GetAnnYearMonth assigns them as out
            // parameters.
            String sPeriod = LoginSession.Year;
            String sCycle = LoginSession.Month;
            string sStartDate = LoginSession.Year + "-01-01";
            string sEndDate = LoginSession.Year + "-12-31";
            String sUnits = string.Empty;

            objLeaveClass.lblVarBudget = lblVarBudget.Text;
            // The hired date passed on is the effective one worked out from the old scheme and
            // change date, not the raw label.
            objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(txtLeaveCode.Text, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
            objLeaveClass.lblChangeDate = lblChangeDate.Text;
            objLeaveClass.Page = "";

            if (!adpLeave.GetAnnYearMonth(ref DbConn, txtLeaveCode.Text, txtStartDate.Text, out sPeriod, out sCycle, out sStartDate, out sEndDate, objLeaveClass))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                this.CloseDB();
                return false;
            }

            #region Child age limit and times taken

            // Totals are summed from DAY for day-based methods and HOUR for "H"; any other method
            // leaves sUnits empty.
            if (lblMethod.Text == "W" || lblMethod.Text == "C")
                sUnits = "sum(DAY)";
            else if (lblMethod.Text == "H")
                sUnits = "sum(HOUR)";

            if (lblChildYear.Text != "")
            {
                Double sTotal = 0;
                // First total: approved units in the current leave period only.
                String sSql = "select " + sUnits + " as UNITS from EMPLEAVE where LEAVE_CODE = '" + SqlText(txtLeaveCode.Text) + "' and APRROVED = 'Y' and EMPCODE = '" + SqlText(txtEmpNo.Text) + "' and PERIOD = '" + SqlText(sPeriod) + "'";
                bool isOpen = DbConn.OpenTable(sSql, "dtEmpLeave");
                DataTable dt = DbConn.dbDataSet.Tables["dtEmpLeave"];

                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg); return false;
                }

                if (dt.Rows.Count > 0)
                {
                    DataRow dtRow3 = dt.Rows[0];
                    if (dtRow3["UNITS"].ToString().Trim() != "")
                        sTotal = Convert.ToDouble(dtRow3["UNITS"].ToString());
                }
                Double sTotalLast = 0;
                // Second total: approved or unapproved units in all earlier periods, compared as
                // text against the period string.
                sSql = "select " + sUnits + " as UNITS from EMPLEAVE where LEAVE_CODE = '" + SqlText(txtLeaveCode.Text) + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + SqlText(txtEmpNo.Text) + "' and PERIOD < '" + SqlText(sPeriod) + "'";
                // Both queries fill the same named table, so the rows of the first result are
                // cleared before it is reused.
                dt.Clear();
                isOpen = DbConn.OpenTable(sSql, "dtEmpLeave");
                dt = DbConn.dbDataSet.Tables["dtEmpLeave"];
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg); return false;
                }

                if (dt.Rows.Count > 0)
                {
                    DataRow dtRow3 = dt.Rows[0];
                    if (dtRow3["UNITS"].ToString().Trim() != "")
                        sTotalLast = Convert.ToDouble(dtRow3["UNITS"].ToString());
                }

                // The amount held in objLeaveClass.lblDay or lblHour is added to the taken totals
                // as the requested units.
                Double sBalance = 0;
                if (lblMethod.Text == "W" || lblMethod.Text == "C")
                    sBalance = Convert.ToDouble(objLeaveClass.lblDay);
                else if (lblMethod.Text == "H")
                    sBalance = Convert.ToDouble(objLeaveClass.lblHour);

                if (txtCurrentEntitle.Text != "")
                {
                    Double sEntitle = Convert.ToDouble(txtCurrentEntitle.Text);
                    // Yearly limit: units taken this period plus this request may not exceed the
                    // current entitlement.
                    if ((sTotal + sBalance) > sEntitle)
                    {
                        MsgBox.MsgPrompt(this, txtLeaveCode.Text + " taken has exceeded the limit. (" + sEntitle.ToString() + " days/year).");
                        return false;
                    }

                    // NoChkChildAge "1" turns the age check off for all codes; otherwise it lists
                    // the codes excluded from it.
                    if (ELeaveSession.NoChkChildAge != "1" && !Str.Contains(ELeaveSession.NoChkChildAge, txtLeaveCode.Text, ','))
                    {
                        if (lblChildYear.Text != "")
                        {
                            DataTable dtChild = new DataTable();
                            Family adpFamily = new Family();
                            FamilyItem itmFamily = new FamilyItem();
                            itmFamily.ViewTable = "BIRTH_DATE";
                            itmFamily.OrderBy = " BIRTH_DATE";
                            itmFamily.Relationship = "CHILD";
                            itmFamily.EmpNo = txtEmpNo.Text;

                            if (!adpFamily.Open(ref DbConn, itmFamily, ref dtChild))
                            {
                                MsgBox.MsgPrompt(this, adpFamily.ErrMsg); return false;
                            }
                            Int32 intYear = 0;
                            Int32 intYear1 = lblChildYear.Text.ToInt();
                            Int32 intTotYear = 0;
                            // Children come sorted by birth date, and each covers intYear1 years
                            // from its birth year; an overlapping child adds only the extra years.
                            // With 7 years and births in Y, Y+2 and Y+10 the covered total is 7,
                            // then 9, then 16.
                            foreach (DataRow dtRow1 in dtChild.Rows)
                            {
                                if (intYear == 0)
                                {
                                    intYear = dtRow1["BIRTH_DATE"].ToDateTime().Year + intYear1;
                                    intTotYear = intYear1;
                                }
                                else
                                {
                                    if (dtRow1["BIRTH_DATE"].ToDateTime().Year > intYear)
                                    {
                                        intYear = dtRow1["BIRTH_DATE"].ToDateTime().Year + intYear1;
                                        intTotYear = intTotYear + intYear1;
                                    }
                                    else if (dtRow1["BIRTH_DATE"].ToDateTime().Year <= intYear)
                                    {
                                        intTotYear = intTotYear + dtRow1["BIRTH_DATE"].ToDateTime().Year + intYear1 - intYear;
                                        intYear = dtRow1["BIRTH_DATE"].ToDateTime().Year + intYear1;
                                    }
                                }
                            }

                            // The yearly entitlement times the covered years gives the lifetime
                            // limit compared against all periods plus this request.
                            sEntitle = sEntitle * intTotYear;

                            if ((sTotalLast + sTotal + sBalance) > sEntitle)
                            {
                                MsgBox.MsgPrompt(this, txtLeaveCode.Text + " taken has exceeded the limit. (" + sEntitle.ToTrim() + " days)");
                                return false;
                            }
                        }
                    }
                }
            }

            // When both labels are set, lblChildMaxDay overrides lblChildMaxNo; Convert.ToInt16
            // throws for values outside the Int16 range.
            if (lblChildMaxDay.Text != "" || lblChildMaxNo.Text != "")
            {
                //Number of days limitation only
                Int32 sMaxDay = 0;

                if (lblChildMaxNo.Text != "")
                    sMaxDay = Convert.ToInt16(lblChildMaxNo.Text);
                if (lblChildMaxDay.Text != "")
                    sMaxDay = Convert.ToInt16(lblChildMaxDay.Text);

                Double sTotalDay = 0;
                // Days for this child are matched through MATE equal to lblMate within the current
                // period, counting approved and unapproved records.
                string sSql1 = "select sum(DAY) as UNITS from EMPLEAVE where LEAVE_CODE = '" + SqlText(txtLeaveCode.Text) + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + SqlText(txtEmpNo.Text) + "' and PERIOD = '" + SqlText(sPeriod) + "' and MATE = '" + SqlText(lblMate.Text) + "'";

                bool isOpen1 = DbConn.OpenTable(sSql1, "dtEmpLeave");
                DataTable dt4 = DbConn.dbDataSet.Tables["dtEmpLeave"];

                if (!isOpen1)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg); return false;
                }

                if (dt4.Rows.Count > 0)
                {
                    DataRow dtRow2 = dt4.Rows[0];
                    if (dtRow2["UNITS"].ToString().Trim() != "")
                        sTotalDay = Convert.ToDouble(dtRow2["UNITS"].ToString());
                }

                Double sBalance1 = Convert.ToDouble(objLeaveClass.lblDay);


                if ((sTotalDay + sBalance1) > sMaxDay)
                {
                    MsgBox.MsgPrompt(this, "Days taken exceed maximum no of day (per child).");
                    return false;
                }
            }

            // Fails only when the number of children is strictly greater than the limit, so a
            // limit of 2 rejects 3 children.
            if (lblChildMax.Text != "" && Misc.IsInteger(lblChildMax.Text))
            {
                DataTable dtChild = new DataTable();
                Family adpFamily = new Family();
                FamilyItem itmFamily = new FamilyItem();
                itmFamily.ViewTable = "BIRTH_DATE";
                itmFamily.Relationship = "CHILD";
                itmFamily.EmpNo = txtEmpNo.Text;

                if (!adpFamily.Open(ref DbConn, itmFamily, ref dtChild))
                {
                    MsgBox.MsgPrompt(this, adpFamily.ErrMsg); return false;
                }

                if (dtChild.Rows.Count > lblChildMax.Text.ToInt())
                {
                    dtChild.Clear();
                    dtChild.Dispose();
                    MsgBox.MsgPrompt(this, "Maximum number (" + lblChildMax.Text + ") of child reached."); return false;
                }

                dtChild.Clear();
                dtChild.Dispose();
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Returns EMPCOM from the first setup row found for sSupCode; on a failed read it shows
        /// the error and closes the connection, and both that and no rows give an empty string.
        /// </summary>
        private string GetCompany(string sSupCode)
        {
            DataTable dt = new DataTable();
            string sEmpCom = string.Empty;

            if (!adpLeave.OpenTableSetup(ref DbConn, sSupCode, ref dt, 2))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg); this.CloseDB(); return string.Empty;
            }
            else if (dt.Rows.Count > 0)
            {
                DataRow dtRow = dt.Rows[0];
                return dtRow["EMPCOM"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads VAR_BUDGET for the code under the page's company and scheme. The four fields set
        /// on the shared objLeaveClass stay set after the call. On failure only ErrMsg is set, with
        /// no message box, so callers must check ErrMsg to tell failure from an empty budget.
        /// </summary>
        private string GetVarBudget(string sLeaveCode)
        {
            DataTable dtDR = new DataTable();
            int iCount = 0;

            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = sLeaveCode;
            objLeaveClass.Field = " VAR_BUDGET ";
            if (!adpLeave.GetDRCode(ref DbConn, ref dtDR, objLeaveClass, ref iCount))
            {
                ErrMsg = adpLeave.ErrMsg;
                this.CloseDB(); return string.Empty;
            }
            else if (dtDR.Rows.Count > 0)
            {
                DataRow dtRow = dtDR.Rows[0];
                return dtRow["VAR_BUDGET"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes an Update audit entry pairing the old row with the new transaction item; on
        /// failure ErrMsg is taken from dbConn, not from the code adapter.
        /// </summary>
        private Boolean SaveAudit(ref DbConnect dbConn, LeavTrxItem itmLeavTrx, DataRow drOldTimeSheet)
        {
            Boolean isOk = true;
            CodeAdapter adpCode = new CodeAdapter();

            isOk = adpCode.SaveAudit(ref dbConn, AuditAction.Update, "Update LeavTrx", drOldTimeSheet, itmLeavTrx);
            if (!isOk)
                ErrMsg = dbConn.ErrMsg;
            return isOk;
        }

        /// <summary>
        /// Sums the days or hours of transactions in status 'c' for one employee and code,
        /// excluding record sId.
        /// </summary>
        private Double GetNoOfDayHourInPending(String sYear, String sEmpNo, String sLeaveCode, String sId, String sUnitType)
        {
            String sYear1 = " and YEAR = " + SqlNumber(sYear);

            // Codes listed in CalYearLv are filtered by the calendar-year date range of
            // LoginSession.Year instead of the YEAR column; membership is tested with
            // txtLeaveCode, not sLeaveCode.
            if (Str.Contains(ELeaveSession.CalYearLv, txtLeaveCode.Text.Trim(), ','))
                sYear1 = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            string sSql = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = 'c' and EMPCODE = '" + SqlText(sEmpNo) + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "'" + sYear1;
            if (sId != "")
                sSql = sSql + " and ID <> " + SqlNumber(sId);

            bool isOpen = DbConn.OpenTable(sSql, "dtLeavTrx");
            DataTable dt = DbConn.dbDataSet.Tables["dtLeavTrx"];

            // A failed query shows the error but does not return, so the rows of the named table
            // are still read.
            if (!isOpen)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }

            Double sDay = 0;
            Double sHour = 0;
            if (dt.Rows.Count > 0)
            {
                DataRow dtRow3 = dt.Rows[0];

                // SUM returns null when nothing matches, so both totals stay 0; hours are read
                // only when the day total is present.
                if (dtRow3["DAY"].ToString().Trim() != "")
                {
                    sDay = Convert.ToDouble(dtRow3["DAY"].ToString().Trim());
                    if (!String.IsNullOrEmpty(dtRow3["HOUR"].ToString().Trim()))
                        sHour = Convert.ToDouble(dtRow3["HOUR"].ToString().Trim());
                }
            }

            // "H" returns hours; any other unit type returns days.
            if (sUnitType == "H")
                return sHour;
            else
                return sDay;
        }

        /// <summary>
        /// Same as the pending sum but counts only approved 'Y' transactions, with the same year
        /// and ID filters.
        /// </summary>
        private Double GetNoOfDayHourInApproved(String sYear, String sEmpNo, String sLeaveCode, String sId, String sUnitType)
        {
            String sYear1 = " and YEAR = " + SqlNumber(sYear);

            if (Str.Contains(ELeaveSession.CalYearLv, txtLeaveCode.Text.Trim(), ','))
                sYear1 = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            string sSql = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = 'Y' and EMPCODE = '" + SqlText(sEmpNo) + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "'" + sYear1;
            if (sId != "")
                sSql = sSql + " and ID <> " + SqlNumber(sId);

            bool isOpen = DbConn.OpenTable(sSql, "dtLeavTrx");
            DataTable dt = DbConn.dbDataSet.Tables["dtLeavTrx"];

            if (!isOpen)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }

            Double sDay = 0;
            Double sHour = 0;
            if (dt.Rows.Count > 0)
            {
                DataRow dtRow3 = dt.Rows[0];

                if (!String.IsNullOrEmpty(dtRow3["DAY"].ToString().Trim()))
                {
                    sDay = Convert.ToDouble(dtRow3["DAY"].ToString().Trim());
                    if (!String.IsNullOrEmpty(dtRow3["HOUR"].ToString().Trim()))
                        sHour = Convert.ToDouble(dtRow3["HOUR"].ToString().Trim());
                }
            }

            if (sUnitType == "H")
                return sHour;
            else
                return sDay;
        }

        /// <summary>
        /// ListItem entries copied into each row's hour list when the method is "H".
        /// </summary>
        ArrayList arrList = new ArrayList();
        /// <summary>
        /// Leave adapter shared by all methods; its ErrMsg is read right after a call fails.
        /// </summary>
        LeaveAdapter adpLeave = new LeaveAdapter();
        /// <summary>
        /// Shared leave object: each method writes its own fields, and those values stay set for
        /// later calls.
        /// </summary>
        LeaveClass objLeaveClass = new LeaveClass();
    }
}
