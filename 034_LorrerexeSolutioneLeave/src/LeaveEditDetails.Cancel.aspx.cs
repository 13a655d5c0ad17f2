/*
 * Handles the Cancel button of the leave edit page and sums leave days for an employee, year and
 * leave code. When the page was not opened with a "new" query parameter, cancelling only redirects
 * back to the leave view. For a new entry it either returns to the add page or first deletes the
 * rows held under lblID from LEAV_TRX, EMPLEAVE and, when travel data is in use, LEAVETRAVELINFO.
 * All queries go through the inherited DbConn, with quotes in values doubled by EscapeSql.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveEditDetails : ELeaveBasePage
    {
        /// <summary>
        /// Chooses the target page from the query string and labels; only the branch with no "new"
        /// parameter and an empty lblOID changes the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (Request.QueryString["new"] == null)
            {
                // Users whose ELeaveAccess is "sup" get trans=Approve in the view URL; everyone
                // else gets the plain view.
                if (LoginSession.ELeaveAccess == "sup")
                {
                    LoginSession.Page = "Check/Approve Leave";
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?trans=Approve&emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + txtLeaveCode.Text.Trim());
                }
                else
                {
                    LoginSession.Page = "View Leave";
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + txtLeaveCode.Text.Trim());
                }
            }
            else
            {
                // A non-empty lblOID sends the user back to LeaveAdd with that id and leaves the
                // stored rows untouched.
                if (lblOID.Text != "")
                {
                    LoginSession.Page = "Apply Leave";
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?leave_code=" + txtLeaveCode.Text.Trim() + "&id=" + lblOID.Text);
                }
                else
                {
                    base.OpenDB();

                    // Rows are matched on either their own ID or CANNUID, so rows linked through
                    // CANNUID to the same value go too.
                    string strSql = "delete from LEAV_TRX where ID = '" + EscapeSql(lblID.Text) + "' or CANNUID = '" + EscapeSql(lblID.Text) + "'";
                    bool bRet = DbConn.ExecuteNonQuery(strSql, false);
                    // On failure the error is shown and the connection closed; the nested else
                    // skips the later deletes and the redirect, so the user stays on this page.
                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        base.CloseDB();
                    }
                    else
                    {
                        strSql = "delete from EMPLEAVE where AUTOINC = '" + EscapeSql(lblID.Text) + "' or CANNUID = '" + EscapeSql(lblID.Text) + "'";
                        bRet = DbConn.ExecuteNonQuery(strSql, false);
                        if (!bRet)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            base.CloseDB();
                        }
                        else
                        {
                            // The travel rows are deleted only when ELeaveSession.TravelSubSql is
                            // non-empty; a failure here returns before the redirect.
                            if (ELeaveSession.TravelSubSql != "")
                            {
                                strSql = "delete from LEAVETRAVELINFO where ID = '" + EscapeSql(lblID.Text) + "'";
                                bRet = DbConn.ExecuteNonQuery(strSql, false);
                                if (!bRet)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    base.CloseDB();
                                    return;
                                }
                            }  
                          
                            // The connection is closed before redirecting.
                            base.CloseDB();

                            LoginSession.Page = "Apply Leave";
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + txtLeaveCode.Text.Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums DAY over LEAV_TRX rows with APPROVED = 'c' for the given year, employee and leave
        /// code, e.g. rows of 1.5 and 2 days give 3.5.
        /// </summary>
        private double GetNoOfDayInPending(string sYear, string sEmpNo, string sLeaveCode, string sId)
        {
            string strSql = "select sum(DAY) as DAY from LEAV_TRX where APPROVED = 'c' and YEAR = '" + EscapeSql(sYear) + "' and EMPCODE = '" + EscapeSql(sEmpNo) + "' and LEAVE_CODE = '" + EscapeSql(sLeaveCode) + "'";
            // A non-empty sId leaves that transaction out of the sum.
            if (sId != "") strSql += " and ID <> '" + EscapeSql(sId) + "'";
            bool bSuccess = DbConn.OpenTable(strSql, "dtLeavTrx");
            DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
            if (!bSuccess)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }
            double dbCount = 0;
            if (dtLeavTrx.Rows.Count > 0)
            {
                DataRow dr_LeavTrx = dtLeavTrx.Rows[0];
                // SUM over no matching rows yields NULL, whose string form is empty, so the result
                // stays 0.
                if (dr_LeavTrx["DAY"].ToString().Trim() != "")
                {
                    dbCount = Convert.ToDouble(dr_LeavTrx["DAY"].ToString().Trim());
                }
            }
            return dbCount;
        }

        /// <summary>
        /// Works like GetNoOfDayInPending but sums rows with APPROVED = 'Y'.
        /// </summary>
        private double GetNoOfDayInApproved(string sYear, string sEmpNo, string sLeaveCode, string sId)
        {
            string strSql = "select sum(DAY) as DAY from LEAV_TRX where APPROVED = 'Y' and YEAR = '" + EscapeSql(sYear) + "' and EMPCODE = '" + EscapeSql(sEmpNo) + "' and LEAVE_CODE = '" + EscapeSql(sLeaveCode) + "'";
            if (sId != "") strSql += " and ID <> '" + EscapeSql(sId) + "'";
            bool bSuccess = DbConn.OpenTable(strSql, "dtLeavTrx");
            DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
            if (!bSuccess)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }
            double dbCount = 0;
            if (dtLeavTrx.Rows.Count > 0)
            {
                DataRow dr_LeavTrx = dtLeavTrx.Rows[0];
                if (dr_LeavTrx["DAY"].ToString().Trim() != "")
                {
                    dbCount = Convert.ToDouble(dr_LeavTrx["DAY"].ToString().Trim());
                }
            }
            return dbCount;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }
    }
}
