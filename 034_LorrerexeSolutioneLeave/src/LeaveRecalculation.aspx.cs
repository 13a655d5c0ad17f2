/*
 * Runs the adapter's LeaveRecalculation for chosen employees and leave codes and logs each
 * attempt. The company and scheme dropdowns narrow two MultiSelectListBox controls:
 * MultiSelectListBox1 lists employees by EMP_NO and MultiSelectListBox2 lists leave codes by CODE.
 * Both are reloaded through LeaveAdapter using the filters held in objLeaveClass. Changing the
 * company reloads schemes, then codes and employees, while changing the scheme reloads codes and
 * employees. On save, each selected employee is paired with each selected code that IsValidLvCode
 * accepts for that employee's own company and scheme, and a MAILLOG row records the outcome of
 * each pair.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeaveRecalculation : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected System.Web.UI.WebControls.Label lblComp;
        protected System.Web.UI.WebControls.DropDownList ddlCompany;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected System.Web.UI.WebControls.Label lblScheme;
        protected System.Web.UI.WebControls.DropDownList ddlScheme;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEmployee;
        protected System.Web.UI.WebControls.Label lblEmployee;
        protected Lorrerex.eSolution.Controls.MultiSelectListBox MultiSelectListBox1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveCode;
        protected System.Web.UI.WebControls.Label lblLeaveCode;
        protected Lorrerex.eSolution.Controls.MultiSelectListBox MultiSelectListBox2;
        protected System.Web.UI.HtmlControls.HtmlTableRow trOverSick;
        protected System.Web.UI.WebControls.Label lblOverSick;
        protected System.Web.UI.WebControls.CheckBox chkOverSick;
        protected System.Web.UI.WebControls.TextBox txtOverSick;
        protected System.Web.UI.HtmlControls.HtmlTableRow trOverHosp;
        protected System.Web.UI.WebControls.Label lblOverHosp;
        protected System.Web.UI.WebControls.CheckBox chkOverHosp;
        protected System.Web.UI.WebControls.TextBox txtOverHosp;
        protected System.Web.UI.HtmlControls.HtmlTableRow trOverOther;
        protected System.Web.UI.WebControls.Label lblOverOther;
        protected System.Web.UI.WebControls.CheckBox chkOverOther;
        protected System.Web.UI.WebControls.TextBox txtOverOther;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRecalAdjust;
        protected System.Web.UI.WebControls.Label lblRecalAdjust;
        protected System.Web.UI.WebControls.CheckBox chkRecalAdjust;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRecalAnnu;
        protected System.Web.UI.WebControls.Label lblRecalAnnu;
        protected System.Web.UI.WebControls.CheckBox chkRecalAnnu;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRecalAll;
        protected System.Web.UI.WebControls.Label lblRecalAll;
        protected System.Web.UI.WebControls.CheckBox chkRecalAll;
        protected System.Web.UI.HtmlControls.HtmlTableRow trButton;
        protected System.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// Both fields are created with each page instance and shared by all handlers. adpLeave
        /// also carries ErrMsg from its last failing call, and objLeaveClass holds the Company and
        /// LeaveScheme filters that the bind calls read.
        /// </summary>
        private Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adpLeave = new LeaveAdapter();
        private LeaveClass objLeaveClass = new LeaveClass();

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        /// <summary>
        /// Builds the filter controls on the first request only, and the order matters. The company
        /// is fixed first, the scheme list is bound for that company, and the code and employee
        /// lists are then bound for the resulting company and scheme.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                
                     // The adapter receives the enterprise rows, labels and dropdowns by ref and
                     // sets their state before the company list is filled below.
                     adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, 
                                                    ref lblComp, ref lblScheme,
                                                    ref ddlCompany, ref ddlScheme);

                OpenDB();

                // A hidden company dropdown is left untouched, and a visible but disabled one is
                // cleared and not refilled.
                if (this.ddlCompany.Visible)
                {
                    this.ddlCompany.Items.Clear();
                    if (this.ddlCompany.Enabled)
                    {
                        if (!this.adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref this.ddlCompany))
                        {
                            ErrMsg = this.adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }


                        // The selection is reset after filling, so the scheme list below is bound
                        // for that value.
                        this.ddlCompany.SelectedValue = "";
                    }
                }

                objLeaveClass.Company = ddlCompany.SelectedValue;
                // Field is set to ShowAll only here; ddlCompany_SelectedIndexChanged binds schemes
                // without setting Field.
                objLeaveClass.Field = "ShowAll";
                if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

                DataTable dtTemp = new DataTable();
                if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref dtTemp))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                else
                {
                    MultiSelectListBox2.ByTableSource = true;
                    MultiSelectListBox2.TableSource = dtTemp;
                    MultiSelectListBox2.ColValue = "CODE";
                    MultiSelectListBox2.ColText = "DESC";

                    // ExcludeList is built from the same table, one trimmed CODE per row, so a
                    // table of 4 codes gives a 4-item list.
                    ArrayList exclude2List = new ArrayList(dtTemp.Rows.Count);
                    foreach (DataRow dr in dtTemp.Rows)
                        exclude2List.Add(dr["CODE"].ToString().Trim());

                    MultiSelectListBox2.ExcludeList = exclude2List;
                    MultiSelectListBox2.BindData();

                    // The table is cleared and disposed once BindData returns, so any later read
                    // of TableSource by the control sees no rows.
                    dtTemp.Clear();
                    dtTemp.Dispose();
                }

                DataTable dTemp = new DataTable();
                if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dTemp))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                else
                {
                    MultiSelectListBox1.ByTableSource = true;
                    MultiSelectListBox1.TableSource = dTemp;
                    MultiSelectListBox1.ColValue = "EMP_NO";
                    MultiSelectListBox1.ColText = "EMP_NAME";

                    ArrayList excludeList = new ArrayList(dTemp.Rows.Count);
                    foreach (DataRow dr in dTemp.Rows)
                        excludeList.Add(dr["EMP_NO"].ToString().Trim());

                    MultiSelectListBox1.ExcludeList = excludeList;
                    MultiSelectListBox1.BindData();

                    dTemp.Clear();
                    dTemp.Dispose();
                    // On success the connection is closed only here; each failure branch above
                    // closes it before returning.
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Rebinds both lists for the current dropdown values after a save attempt. It expects
        /// DbConn to be open and closes it itself only when a bind fails, returning false.
        /// Employees are bound before leave codes, so a failure on the employee step leaves the
        /// code list not rebound.
        /// </summary>
        private bool BindData()
        {
            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

            DataTable dTemp = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dTemp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }
            else
            {
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = dTemp;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";
                MultiSelectListBox1.BindData();

                dTemp.Clear();
                dTemp.Dispose();
            }

             DataTable dtTemp = new DataTable();
            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref dtTemp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }
            else
            {
                MultiSelectListBox2.ByTableSource = true;
                MultiSelectListBox2.TableSource = dtTemp;
                MultiSelectListBox2.ColValue = "CODE";
                MultiSelectListBox2.ColText = "DESC";

                ArrayList exclude1List = new ArrayList(dtTemp.Rows.Count);
                foreach (DataRow dr in dtTemp.Rows)
                    exclude1List.Add(dr["CODE"].ToString().Trim());

                MultiSelectListBox2.BindData();

                dtTemp.Clear();
                dtTemp.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            OpenDB();
            
            double dblOverSick = 0;
            double dblOverHosp = 0;
            double dblOverOther = 0;

            string sRetMsg = "";
            // Both selections must be non-empty. Each failed check rebinds the lists before
            // closing the connection, so the page still shows them after the postback.
            if (MultiSelectListBox1.SelectedList == null || MultiSelectListBox1.SelectedList.Count == 0)
            {
                BindData();
                ErrMsg = "Please select Employee.";
                CloseDB();
                return;
            }
            if (MultiSelectListBox2.SelectedList == null || MultiSelectListBox2.SelectedList.Count == 0)
            {
                BindData();
                ErrMsg = "Please select Leave Code.";
                CloseDB();
                return;
            }
            // Override amounts are read only when their box is checked and the text passes
            // Misc.IsDouble. For example, '2.5' with the box checked gives 2.5, while an unchecked
            // box or text such as 'abc' leaves 0.
            if (chkOverSick.Checked && Misc.IsDouble(txtOverSick.Text.Trim()))
                dblOverSick = Convert.ToDouble(txtOverSick.Text.Trim());
            if (chkOverHosp.Checked && Misc.IsDouble(txtOverHosp.Text.Trim()))
                dblOverHosp = Convert.ToDouble(txtOverHosp.Text.Trim());
            if (chkOverOther.Checked && Misc.IsDouble(txtOverOther.Text.Trim()))
                dblOverOther = Convert.ToDouble(txtOverOther.Text.Trim());
            // Employees form the outer loop and codes the inner one, so 2 employees and 3 codes
            // give up to 6 recalculations and 6 log rows, fewer when a code is skipped for an
            // employee.
            for (int iEmp = 0; iEmp < MultiSelectListBox1.SelectedList.Count; iEmp++)
            {
                string empLeaveClass = "";
                string empCompCode = "";
                DataTable dtEmp = new DataTable();
                // Reads the employee's own COMPANY_CODE and LEAVE_SCHEME, which, rather than the
                // dropdowns, decide which codes apply. A failed read rebinds the lists and stops
                // the whole run, keeping the pairs already processed.
                if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, MultiSelectListBox1.SelectedList[iEmp].ToString().Trim(), "COMPANY_CODE,LEAVE_SCHEME", out dtEmp))
                {
                    BindData();
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                // With no employee row returned, the two values stay empty when passed to
                // IsValidLvCode.
                if (dtEmp.Rows.Count > 0)
                {
                    empCompCode = dtEmp.Rows[0]["COMPANY_CODE"].ToTrim();
                    empLeaveClass = dtEmp.Rows[0]["LEAVE_SCHEME"].ToTrim();
                }

                for (int iLE = 0; iLE < MultiSelectListBox2.SelectedList.Count; iLE++)
                {
                    //determine if Leave Code is valid for the employee's company & leave scheme.
                    if (!adpLeave.IsValidLvCode(ref DbConn, MultiSelectListBox2.SelectedList[iLE].ToTrim(), empCompCode, empLeaveClass))
                        continue;
                    // ErrMsg is cleared before each call so the log row below carries only this
                    // pair's message, not one left over from an earlier pair.
                    adpLeave.ErrMsg = "";
                    // A failed recalculation does not stop the loop; it is only recorded as Failed
                    // in the log row.
                    if (!adpLeave.LeaveRecalculation(ref DbConn, MultiSelectListBox1.SelectedList[iEmp].ToString().Trim(), MultiSelectListBox2.SelectedList[iLE].ToString().Trim(), LoginSession.Year))
                        sRetMsg = "Failed";
                    else
                        sRetMsg = "Success";

                    // Builds the log insert as one SQL string. CTYPE holds Success or Failed,
                    // THEDATE uses yyyy-MM-dd, THETIME uses the server culture's short time
                    // format, TRANS holds the login year, ERRORMSG holds the adapter message and
                    // IP holds the client address from REMOTE_ADDR. Employee number, leave code,
                    // message and address pass through SqlEscape, and the other values are
                    // inserted as they are.
                    string sqlStr = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,THEACTION,TRANS,ERRORMSG,IP) " +
                                    "values ('eLeave','" + sRetMsg + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "'," +
                                    "'" + SqlEscape(MultiSelectListBox1.SelectedList[iEmp].ToString().Trim()) + "','" + SqlEscape(MultiSelectListBox2.SelectedList[iLE].ToString().Trim()) + "'," +
                                    "'" + LoginSession.Year + "','Recalculation','" + SqlEscape(adpLeave.ErrMsg) + "','" + SqlEscape(Request.ServerVariables["REMOTE_ADDR"]) + "')";

                    bool blnRet = DbConn.ExecuteNonQuery(sqlStr, false);
                    // A failed log insert is shown with MsgBox.MsgPrompt and ends the run. Pairs
                    // already recalculated and logged stay as they are, and the selections are not
                    // cleared.
                    if (!blnRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }

            // Selections are cleared only after every pair has been processed, and the lists are
            // then rebound for the current company and scheme.
            MultiSelectListBox1.SelectedList = null;
            MultiSelectListBox2.SelectedList = null;
            BindData();

            ErrMsg = "Leave Recalculation - Done.";
            CloseDB();
        }

        /// <summary>
        /// Enables the amount textbox exactly when the matching checkbox is checked.
        /// </summary>
        private void chkOverSick_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkOverSick.Checked)
                txtOverSick.Enabled = true;
            else
                txtOverSick.Enabled = false;
        }

        /// <summary>
        /// txtOverHosp follows chkOverHosp the same way.
        /// </summary>
        private void chkOverHosp_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkOverHosp.Checked)
                txtOverHosp.Enabled = true;
            else
                txtOverHosp.Enabled = false;
        }

        /// <summary>
        /// txtOverOther follows chkOverOther the same way.
        /// </summary>
        private void chkOverOther_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkOverOther.Checked)
                txtOverOther.Enabled = true;
            else
                txtOverOther.Enabled = false;
        }

        /// <summary>
        /// Reloads codes, then employees, for the chosen company and scheme, rebuilding each list's
        /// ExcludeList from its new table. The connection closes in each failure branch or after
        /// the employee bind.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

            DataTable dtTemp = new DataTable();
            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref dtTemp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                MultiSelectListBox2.ByTableSource = true;
                MultiSelectListBox2.TableSource = dtTemp;
                MultiSelectListBox2.ColValue = "CODE";
                MultiSelectListBox2.ColText = "DESC";

                ArrayList exclude2List = new ArrayList(dtTemp.Rows.Count);
                foreach (DataRow dr in dtTemp.Rows)
                    exclude2List.Add(dr["CODE"].ToString().Trim());

                MultiSelectListBox2.ExcludeList = exclude2List;
                MultiSelectListBox2.BindData();

                dtTemp.Clear();
                dtTemp.Dispose();
            }

            DataTable dTemp = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dTemp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = dTemp;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";

                ArrayList excludeList = new ArrayList(dTemp.Rows.Count);
                foreach (DataRow dr in dTemp.Rows)
                    excludeList.Add(dr["EMP_NO"].ToString().Trim());

                MultiSelectListBox1.ExcludeList = excludeList;
                MultiSelectListBox1.BindData();

                dTemp.Clear();
                dTemp.Dispose();
                CloseDB();
            }
        }

        /// <summary>
        /// Rebinds the scheme list first and takes its resulting selection as the scheme filter.
        /// This makes the code and employee lists below match the new company and its current
        /// scheme rather than the scheme chosen before.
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

            DataTable dtTemp = new DataTable();
            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref dtTemp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                MultiSelectListBox2.ByTableSource = true;
                MultiSelectListBox2.TableSource = dtTemp;
                MultiSelectListBox2.ColValue = "CODE";
                MultiSelectListBox2.ColText = "DESC";

                ArrayList exclude2List = new ArrayList(dtTemp.Rows.Count);
                foreach (DataRow dr in dtTemp.Rows)
                    exclude2List.Add(dr["CODE"].ToString().Trim());

                MultiSelectListBox2.ExcludeList = exclude2List;
                MultiSelectListBox2.BindData();

                dtTemp.Clear();
                dtTemp.Dispose();
            }

            DataTable dTemp = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dTemp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = dTemp;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";

                ArrayList excludeList = new ArrayList(dTemp.Rows.Count);
                foreach (DataRow dr in dTemp.Rows)
                    excludeList.Add(dr["EMP_NO"].ToString().Trim());

                MultiSelectListBox1.ExcludeList = excludeList;
                MultiSelectListBox1.BindData();

                dTemp.Clear();
                dTemp.Dispose();
                CloseDB();
            }
        }

    }
}
