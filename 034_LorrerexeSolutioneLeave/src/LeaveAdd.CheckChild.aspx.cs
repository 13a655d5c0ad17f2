/*
 * Checks a child-related leave request on the leave entry page against several limits and returns
 * whether it may proceed. The checks run one after another: a child must be chosen when the
 * relation row is shown, then yearly and lifetime totals, then the combined limits for CHILDLVE
 * and ECHILD, then per-child totals, then a cap on the number of children. Each check reads form
 * controls, session settings and the shared DbConn, and shows a prompt through MsgBox before
 * returning false. The period and budget dates from adpLeave.GetAnnYearMonth bound the later
 * queries, so objLeaveClass is filled before that call.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Adapter;
using FamilyItem = Lorrerex.eSolution.Class.FamilyItem;
using Lorrerex.DataUtil;
using Ajax = AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using System.Web.UI;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        #region for leave not more than certain

        /// <summary>
        /// The checks run in order and stop at the first failure, which shows its message and
        /// returns false; true is returned only when every check that applies has passed or been
        /// skipped.
        /// </summary>
        private bool CheckChild()
        {
            // A child must be picked only when the relation row is visible; an empty selection
            // with the row hidden skips this check.
            if (ddlChild.SelectedValue.Trim() == "" && trRelation.Visible == true)
            {
                string mstRed = string.Empty;

                // A custom message from the session takes precedence over the built message.
                if (ELeaveSession.NoChildMsg != "")
                    mstRed = ELeaveSession.NoChildMsg;
                else
                {
                    // With no nationality restriction the sentence just ends with "!".
                    string mstNat = "!";
                    if (this.lblChildNationality.Text != "")
                    {
                        string natName = string.Empty;
                        // Each code in the comma-separated list is looked up as an "NAT"
                        // description; codes whose lookup fails are skipped, and the names found
                        // are joined with ", ".
                        foreach (var nat in this.lblChildNationality.Text.Split(','))
                        {
                            string natName2 = string.Empty;
                            if (!adpLeave.GetCodeDescription(ref DbConn, nat, "NAT", "", out natName2))
                                continue;
                            natName = natName == "" ? natName2 : natName + ", " + natName2;
                        }
                        mstNat = " and in nationality " + natName + ".";
                    }

                    // The wording is plural only when the age limit is above 1, e.g. "5 years old"
                    // but "1 year old".
                    if (this.lblChildYear.Text.ToDouble() > 1)
                        mstRed = "You have no child under " + this.lblChildYear.Text + " years old" + mstNat;
                    else
                        mstRed = "You have no child under " + this.lblChildYear.Text + " year old" + mstNat;
                }

                MsgBox.MsgPrompt(this, mstRed);
                return false;
            }

            string sPeriod = LoginSession.Year;
            string sPeriodMonth = LoginSession.Month;
            
            string sBudgetStart = LoginSession.Year + "-01-01";
            string sBudgetEnd = LoginSession.Year + "-12-31";
            string sField = string.Empty;

            // This effective hired date is later used as the earliest leave date counted in the
            // yearly total.
            DateTime indexDate = adpLeave.GetEffectiveHiredDate(ddlLeaveCode.SelectedValue, this.lblOldScheme.Text, this.lblHiredDate.Text, this.lblChangeDate.Text);

            // These objLeaveClass fields are set before GetAnnYearMonth, which takes the object as
            // its last argument.
            objLeaveClass.lblVarBudget = lblVarBudget.Text;
            objLeaveClass.lblHiredDate = indexDate.ToShortDateString();
            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
            objLeaveClass.lblChangeDate = lblChangeDate.Text;
            objLeaveClass.Page = "";

            // The out values replace the login year, month and calendar-year budget dates with the
            // period and budget range for this leave code and start date.
            if (!adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), wdcStartDate.Text.Trim(), out sPeriod, out sPeriodMonth, out sBudgetStart, out sBudgetEnd, objLeaveClass))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return false;
            }

            // Days are summed for methods W and C, and hours for method H.
            if (this.lblMethod.Text == "W" || lblMethod.Text == "C")
                sField = "sum(DAY)";
            else if (this.lblMethod.Text == "H")
                sField = "sum(HOUR)";

            // The child-leave limits apply only when a child age limit is configured.
            if (lblChildYear.Text != "")
            {
                #region Child Leave

                #region Number of leave taken
                double takenTotal = 0;
                // Counts approved transactions for this code and employee in the period year,
                // dated on or after the effective hired date.
                string strSQL = "select " + sField + " as UNITS from LEAV_TRX where LEAVE_CODE = '" + SqlText(ddlLeaveCode.SelectedValue.Trim()) + "' and APPROVED = 'Y' and EMPCODE = '" + SqlText(Selected_Emp) + "' and [YEAR]=" + sPeriod + " and [DATE] >='" + indexDate.ToString("yyyy-MM-dd") + "'";

                // OpenTable fills the named table dtEmpLeave in DbConn.dbDataSet, which is read
                // back by name.
                bool bOk = DbConn.OpenTable(strSQL, "dtEmpLeave");
                DataTable dt = DbConn.dbDataSet.Tables["dtEmpLeave"];

                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return false;
                }
                else
                {
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        // An aggregate over no matching rows gives one row with an empty value, so
                        // the total stays 0.
                        if (dr["UNITS"].ToString().Trim() != "")
                            takenTotal = Convert.ToDouble(dr["UNITS"].ToString());
                    }
                }
                #endregion

                #region Num of leave taken(PENDING)
                double takenTotalPend = 0;
                // Counts EMPLEAVE rows for this code that are approved, blank or null and start
                // before the budget period, so leave from earlier periods is included.
                strSQL = "select " + sField + " as UNITS from EMPLEAVE where LEAVE_CODE = '" + SqlText(ddlLeaveCode.SelectedValue.Trim()) + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + SqlText(Selected_Emp) + "' and START_DATE < '" + sBudgetStart + "'";
                // Clears the rows left by the previous query from the shared table before it is
                // filled again.
                dt.Clear();

                bOk = DbConn.OpenTable(strSQL, "dtEmpLeave");
                dt = DbConn.dbDataSet.Tables["dtEmpLeave"];

                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return false;
                }
                else
                {
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        if (dr["UNITS"].ToString().Trim() != "")
                            takenTotalPend = Convert.ToDouble(dr["UNITS"].ToString());
                    }
                }
                #endregion

                #region Get Days
                double newRequest = 0;

                // The request is taken in the same unit as the totals: days for W or C, hours from
                // ddlHour for H, and 0 for any other method.
                if (this.lblMethod.Text == "W" || lblMethod.Text == "C")
                    newRequest = Convert.ToDouble(valNoOfDay.Text.Trim());
                else if (this.lblMethod.Text == "H")
                    newRequest = Convert.ToDouble(this.ddlHour.SelectedValue.Trim());
                #endregion

                // The entitlement limits are checked only when a current entitlement is shown.
                if (this.txtCurrentEntitle.Text != "")
                {
                    double ltEntitle = Convert.ToDouble(this.txtCurrentEntitle.Text);
                    // The yearly limit counts approved taken leave plus this request but not
                    // pending leave; e.g. entitlement 6, taken 5, request 2 gives 7 > 6 and is
                    // rejected.
                    if ((takenTotal + newRequest) > ltEntitle)
                    {
                        MsgBox.MsgPrompt(this, ddlLeaveCode.SelectedValue.Trim() + " taken has exceeded the limit. (" + ltEntitle.ToString() + " days/year).");
                        return false;
                    }

                    // A setting of "1" turns off the age-based check for all codes; otherwise it
                    // is a comma-separated list of codes, tested with Str.Contains, that skip it.
                    if (ELeaveSession.NoChkChildAge != "1" && !Str.Contains(ELeaveSession.NoChkChildAge, this.ddlLeaveCode.SelectedValue, ','))
                    {
                        if (this.lblChildYear.Text != "")
                        {
                            DataTable dtFamily = new DataTable();
                            Family objFamily = new Family();
                            FamilyItem modFamily = new FamilyItem();
                            modFamily.ViewTable = "BIRTH_DATE";
                            modFamily.OrderBy = " BIRTH_DATE";
                            modFamily.Relationship = "CHILD";
                            modFamily.EmpNo = this.Selected_Emp;

                            if (!objFamily.Open(ref DbConn, modFamily, ref dtFamily))
                            {
                                MsgBox.MsgPrompt(this, objFamily.ErrMsg);
                                return false;
                            }

                            // curYear holds the year the current eligibility window ends, and
                            // newAge totals the window years covered across the children.
                            int curYear = 0;
                            int ageChk = Convert.ToInt16(this.lblChildYear.Text);
                            int newAge = 0;

                            foreach (DataRow drFamily in dtFamily.Rows)
                            {
                                if (curYear == 0)
                                {
                                    // The first child opens a window lasting ageChk years from its
                                    // birth year.
                                    curYear = drFamily["BIRTH_DATE"].ToDateTime().Year + ageChk;
                                    newAge = ageChk;
                                }
                                else
                                {
                                    // A birth after the current window ends starts a new window
                                    // that is counted in full.
                                    if (drFamily["BIRTH_DATE"].ToDateTime().Year > curYear)
                                    {
                                        curYear = drFamily["BIRTH_DATE"].ToDateTime().Year + ageChk;
                                        newAge += ageChk;
                                    }
                                    else if (drFamily["BIRTH_DATE"].ToDateTime().Year <= curYear)
                                    {
                                        // An overlapping birth adds only the years that go past
                                        // the current window. With ageChk 7 and birth years 2010,
                                        // 2012, 2020: the first gives 2017 and 7, the second adds
                                        // 2 for 9 and 2019, and the third adds 7 for 16 and 2027.
                                        newAge += drFamily["BIRTH_DATE"].ToDateTime().Year + ageChk - curYear;
                                        curYear = drFamily["BIRTH_DATE"].ToDateTime().Year + ageChk;
                                    }
                                }
                            }

                            // The lifetime cap is the yearly entitlement times the covered years,
                            // e.g. 6 × 16 = 96.
                            double totalChildDay = ltEntitle * newAge;

                            // Unlike the yearly check, the lifetime check also counts pending and
                            // earlier-period leave.
                            if ((takenTotalPend + takenTotal + newRequest) > totalChildDay)
                            {
                                MsgBox.MsgPrompt(this, ddlLeaveCode.SelectedValue.Trim() + " taken has exceeded the limit. (" + totalChildDay.ToString() + " days)");
                                return false;
                            }
                        }
                    }

                    #region Check if all leaves have taken
                    // The combined checks run only for codes CHILDLVE and ECHILD, when StdChkChild
                    // is "1" and the Enterprise setting is not "1".
                    if (ELeaveSession.StdChkChild == "1" && LoginSession.Enterprise != "1" && (ddlLeaveCode.SelectedValue == "CHILDLVE" || ddlLeaveCode.SelectedValue == "ECHILD"))
                    {
                        DataTable dtFamily = new DataTable();

                        Family objFamily = new Family();

                        // Children are ordered newest first, so row 0 is the youngest child, whose
                        // birth date starts the history.
                        FamilyItem modFamily = new FamilyItem()
                        {
                            OrderBy = " BIRTH_DATE DESC",
                            Relationship = "CHILD",
                            EmpNo = this.Selected_Emp
                        };

                        if (!objFamily.Open(ref DbConn, modFamily, ref dtFamily))
                        {
                            MsgBox.MsgPrompt(this, objFamily.ErrMsg);
                            return false;
                        }

                        if (dtFamily.Rows.Count > 0)
                        {
                            // Without a valid birth date for the youngest child the combined
                            // checks are skipped.
                            if (dtFamily.Rows[0]["BIRTH_DATE"].IsDateTime())
                            {
                                // History covers both codes since that birth, counting rows that
                                // are approved, marked 'c', blank or null.
                                strSQL = "select * from LEAV_TRX where LEAVE_CODE IN ('CHILDLVE','ECHILD') and (APPROVED = 'Y' or APPROVED = 'c' or APPROVED = '' or APPROVED is null) and EMPCODE = '" + SqlText(Selected_Emp) + "' and [DATE] >= '" + dtFamily.Rows[0]["BIRTH_DATE"].ToDateTime().ToString("yyyy-MM-dd") + "' ORDER BY DATE";

                                DataTable dtLeaveHistL = new DataTable();

                                if (!DbConn.OpenTable(strSQL, ref dtLeaveHistL))
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    return false;
                                }

                                if (dtLeaveHistL != null)
                                {
                                    if (dtLeaveHistL.Rows.Count > 0)
                                    {
                                        // The DAY column is summed whatever the unit method is.
                                        double takenLeaves = dtLeaveHistL.AsEnumerable().Select(a => a["DAY"].ToDouble()).Sum();
                                        // The combined total of both codes is tested before the
                                        // per-code limits. The test is strictly greater than, so
                                        // reaching exactly 54 with the new request passes.
                                        if ((takenLeaves + newRequest) > 54)
                                        {
                                            MsgBox.MsgPrompt(this, "Child care & enhanced child care leave taken has exceeded the limit. (54 days)");
                                            return false;
                                        }
                                        else
                                        {
                                            // takenLeaves is reused to hold only the selected
                                            // code's days for the per-code limits.
                                            takenLeaves = dtLeaveHistL.AsEnumerable().Where(c => c["LEAVE_CODE"].ToTrim() == ddlLeaveCode.SelectedValue).Select(a => a["DAY"].ToDouble()).Sum();

                                            if (ddlLeaveCode.SelectedValue == "CHILDLVE" && (takenLeaves + newRequest) > 14)
                                            {
                                                MsgBox.MsgPrompt(this, ddlLeaveCode.SelectedItem.Text + " taken has exceeded the limit. (14 days)");
                                                return false;
                                            }

                                            // The 28-day limit for ECHILD applies only when the
                                            // youngest child's CITIZENSHIP is "SING" and the
                                            // current entitlement is exactly 4.
                                            if (dtFamily.Rows[0]["CITIZENSHIP"].ToTrim().ToUpper() == "SING")
                                            {
                                                if (ddlLeaveCode.SelectedValue == "ECHILD" && this.txtCurrentEntitle.Text.ToDouble() == 4 && (takenLeaves + newRequest) > 28)
                                                {
                                                    MsgBox.MsgPrompt(this, ddlLeaveCode.SelectedItem.Text + " taken has exceeded the limit. (28 days)");
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion
            }

            // The per-child limit applies when either maximum label is set.
            if (this.lblChildMaxByEmp.Text != "" || lblChildMaxNo.Text != "")
            {
                #region child taken maximum no of leave(by employee)

                int numDayPerCh = 0;

                if (this.lblChildMaxNo.Text != "")
                    numDayPerCh = Convert.ToInt16(this.lblChildMaxNo.Text);

                // When both labels are set, the by-employee value replaces the general maximum.
                if (this.lblChildMaxByEmp.Text != "")
                    numDayPerCh = Convert.ToInt16(this.lblChildMaxByEmp.Text);

                double leaveTaken = 0;
                // Sums days already booked in this period against the selected child, which is
                // stored in the MATE column.
                string strSQL = "select sum(DAY) as UNITS from EMPLEAVE where LEAVE_CODE = '" + SqlText(ddlLeaveCode.SelectedValue.Trim()) + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + SqlText(Selected_Emp) + "' and PERIOD = '" + SqlText(sPeriod) + "' and MATE = '" + SqlText(this.ddlChild.SelectedValue.Trim()) + "'";

                bool bOk = DbConn.OpenTable(strSQL, "dtEmpLeave");
                DataTable dt = DbConn.dbDataSet.Tables["dtEmpLeave"];

                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return false;
                }
                else
                {
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        if (dr["UNITS"].ToString().Trim() != "")
                            leaveTaken = Convert.ToDouble(dr["UNITS"].ToString());
                    }
                }

                // The request is always read as days here, even for the hour method.
                double newRequest = Convert.ToDouble(this.valNoOfDay.Text.Trim());
                #endregion

                #region child taken maximum no of leave(by employee)
                // Example: a maximum of 6 with 4 days taken and a request of 3 gives 7 > 6, so it
                // is rejected.
                if ((leaveTaken + newRequest) > numDayPerCh)
                {
                    MsgBox.MsgPrompt(this, "Days taken exceed maximum no of day (per child).");
                    return false;
                }
                #endregion
            }

            // The child-count cap applies only when the maximum label holds an integer.
            if (this.lblChildMax.Text != "" && this.lblChildMax.Text.IsInteger())
            {
                #region Child Leave
                DataTable dtFamily = new DataTable();

                Family objFamily = new Family();

                FamilyItem modFamily = new FamilyItem()
                {
                    ViewTable = "BIRTH_DATE",
                    Relationship = "CHILD",
                    EmpNo = this.Selected_Emp
                };

                if (!objFamily.Open(ref DbConn, modFamily, ref dtFamily))
                {
                    MsgBox.MsgPrompt(this, objFamily.ErrMsg);
                    return false;
                }

                // Only a count above the maximum is rejected: with a maximum of 3, three children
                // pass and four fail.
                if (dtFamily.Rows.Count > this.lblChildMax.Text.ToInt())
                {
                    MsgBox.MsgPrompt(this, "Maximum number (" + this.lblChildMax.Text + ") of child reached.");
                    return false;
                }
                #endregion
            }

            // All checks that apply have passed.
            return true;
        }
        #endregion
    }
}
