/*
 * Adds or edits one employee record. On first load the optional numeric ID from the query string
 * is read, the company, department and occupation lists are filled from code tables, and, for a
 * nonzero ID, the stored employee row is loaded into the form. The lists must be filled first so
 * the stored codes can be matched and selected. Saving validates the three dates, builds an
 * EmpItem, rejects the save when the employee-number count check returns a positive count, then
 * inserts or updates depending on whether hidId holds an ID. Each database step opens and closes
 * the shared DbConn inherited from BasePage around a single call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Setup
{
    public partial class EmpProfileEdit : BasePage
    {
        /// <summary>
        /// Set only on the first load; on postbacks it stays 0, and the edited record's ID travels
        /// in hidId instead.
        /// </summary>
        int iId = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
                {
                    // A non-numeric ID makes int.Parse throw, so the page does not fall back to
                    // add mode for such input.
                    iId = int.Parse(Request.QueryString["ID"].ToString());
                }

                // Order matters: InitializeControl selects the stored codes with FindByValue,
                // which finds nothing unless the lists are already filled.
                FillDDL();
                InitializeControl(iId);
            }
        }
        /// <summary>
        /// GetDepartmentTable
        /// </summary>
        /// <returns></returns>
        private DataTable GetDepartmentTable()
        {
            // Loads the code rows of category "DEP" into a table named "dtDept" in DbConn's
            // dataset and returns that table after the connection is closed; the dataset's table
            // indexer returns null when no table of that name exists, a case FillDDL checks.
            string tblName = "dtDept";
            CodeAdapter ca = new CodeAdapter();
            CodeAdapter.Parameter cap = new CodeAdapter.Parameter();
            cap.Query.Category = "DEP";
            //Opening db
            base.OpenDB();
            bool opened = CodeSingleton.Instance.Open(ref this.DbConn, tblName, cap);
            DataSet ds = this.DbConn.dbDataSet;
            //Closing db
            base.CloseDB();
            return ds.Tables[tblName];
        }
        /// <summary>
        /// GetCompanyTable
        /// </summary>
        /// <returns></returns>
        private DataTable GetCompanyTable()
        {
            // Same pattern as GetDepartmentTable, for category "COM" into "dtCompany".
            string tblName = "dtCompany";
            CodeAdapter ca = new CodeAdapter();
            CodeAdapter.Parameter cap = new CodeAdapter.Parameter();
            cap.Query.Category = "COM";
            //Opening db
            base.OpenDB();
            bool opened = CodeSingleton.Instance.Open(ref this.DbConn, tblName, cap);
            DataSet ds = this.DbConn.dbDataSet;
            //Closing db
            base.CloseDB();
            return ds.Tables[tblName];
        }
        /// <summary>
        /// GetOccupationTable
        /// </summary>
        /// <returns></returns>
        private DataTable GetOccupationTable()
        {
            // Same pattern as GetDepartmentTable, for category "OCU" into "dtOccu".
            string tblName = "dtOccu";
            CodeAdapter ca = new CodeAdapter();
            CodeAdapter.Parameter cap = new CodeAdapter.Parameter();
            cap.Query.Category = "OCU";
            //Opening db
            base.OpenDB();
            bool opened = CodeSingleton.Instance.Open(ref this.DbConn, tblName, cap);
            DataSet ds = this.DbConn.dbDataSet;
            //Closing db
            base.CloseDB();
            return ds.Tables[tblName];
        }
        /// <summary>
        /// FillDDL
        /// </summary>
        private void FillDDL()
        {
            // Clearing first keeps a second call from adding duplicate entries.
            ddlCompanyCode.Items.Clear();
            DataTable dtCompany = GetCompanyTable();
            if (dtCompany != null)
            {
                foreach (DataRow dr in dtCompany.Rows)
                {
                    // The text shown is "DESC[CODE]" and the item value is the bare code, both
                    // trimmed; for example DESC "Sales " and CODE "S01 " give text "Sales[S01]"
                    // and value "S01", which is what the employee row's code is matched against.
                    ddlCompanyCode.Items.Add(new System.Web.UI.WebControls.ListItem(dr["DESC"].ToString().Trim() + "[" + dr["CODE"].ToString().Trim() + "]", dr["CODE"].ToString().Trim()));
                }
            }
            ddlDepartmentCode.Items.Clear();
            DataTable dtDepartment = GetDepartmentTable();
            if (dtDepartment != null)
            {
                foreach (DataRow dr in dtDepartment.Rows)
                {
                    ddlDepartmentCode.Items.Add(new System.Web.UI.WebControls.ListItem(dr["DESC"].ToString().Trim() + "[" + dr["CODE"].ToString().Trim() + "]", dr["CODE"].ToString().Trim()));
                }
            }
            ddlOccuCode.Items.Clear();
            DataTable dtOccu = GetOccupationTable();
            if (dtOccu != null)
            {
                foreach (DataRow dr in dtOccu.Rows)
                {
                    ddlOccuCode.Items.Add(new System.Web.UI.WebControls.ListItem(dr["DESC"].ToString().Trim() + "[" + dr["CODE"].ToString().Trim() + "]", dr["CODE"].ToString().Trim()));
                }
            }
        }
        private void InitializeControl(int iID)
        {
            // In "eJob" the timesheet row is shown. Otherwise the DOB, hired-date and termination
            // rows are un-hidden by clearing their inline display style, so under "eJob" they keep
            // whatever style the markup gives them.
            if (LoginSession.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
            {
                trEntryOfTimesheet.Visible = true;
            }
            else
            {
                trDOB.Style["display"] = "";
                trHiredDate.Style["display"] = "";
                trTerminationDate.Style["display"] = "";
            }

            // The same "EmailSignature" token value "1" also gates loading the signature below and
            // saving it in btnSave_Click.
            if (eRecruitUtil.GetTokenValue("EmailSignature") == "1")
            {
                this.trEmailSignature.Visible = true;
            }

            if (LoginSession.EApplication.Equals("eRecruit", StringComparison.CurrentCultureIgnoreCase))
            {
                // Only the label text changes; txtNRIC is still loaded from and saved to NEW_IC.
                this.lblPassword.Text = "NRIC:";
            }

            if ((iID != 0))//if edit
            {
                lblTitle.Text = "Edit Employee";
                // The employee number is fixed while editing; the signature row in E_SETUP0 is
                // keyed by this number.
                txtEmpNo.ReadOnly = true;

                EmpAdapter.Parameter p = new EmpAdapter.Parameter();
                p.Query.Id = iID;

                string tblName = "dtEmp";
                //Opening db
                base.OpenDB();

                // Fetches the single employee with this ID into table "dtEmp"; if no row comes
                // back the form is left blank apart from the title.
                bool opened = EmpSingleton.Instance.Open(ref this.DbConn, tblName, p);
                DataSet ds = this.DbConn.dbDataSet;
                //Closing db
                base.CloseDB();

                if (ds.Tables[tblName] != null && ds.Tables[tblName].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[tblName].Rows[0];
                    
                    // hidId carries the ID through postbacks so that btnSave_Click takes the
                    // update path.
                    hidId.Value = dr["ID"].ToString().TrimEnd();
                    txtEmpNo.Text = dr["EMP_NO"].ToString().TrimEnd();
                    txtEmpName.Text = dr["EMP_NAME"].ToString().TrimEnd();
                    txtEmpAlias.Text = dr["EMP_ALIAS"].ToString().TrimEnd();
                    // A blank value gives an empty box; DBNull converts to an empty string, so a
                    // null column also lands here. Otherwise the date is shown as dd/MM/yyyy, for
                    // example 5 March 1990 becomes "05/03/1990".
                    wdcDOB.Value = (dr["DOB"] == null || dr["DOB"].ToString() == "" ? "" : Convert.ToDateTime(dr["DOB"]).ToString("dd/MM/yyyy"));
                    wdcHiredDate.Value = (dr["HIRED_DATE"] == null || dr["HIRED_DATE"].ToString() == "" ? "" : Convert.ToDateTime(dr["HIRED_DATE"]).ToString("dd/MM/yyyy"));
                    wdcTermination.Value = (dr["TERMINATION_DATE"] == null || dr["TERMINATION_DATE"].ToString() == "" ? "" : Convert.ToDateTime(dr["TERMINATION_DATE"]).ToString("dd/MM/yyyy"));
                    txtEmail.Text = dr["EMAIL_AC_NO"].ToString().TrimEnd();
                    // A stored code that is not in the list leaves the list's default selection
                    // unchanged.
                    if (ddlCompanyCode.Items.FindByValue(dr["COMPANY_CODE"].ToString().Trim()) != null)
                        ddlCompanyCode.Items.FindByValue(dr["COMPANY_CODE"].ToString().Trim()).Selected = true;
                    if (ddlOccuCode.Items.FindByValue(dr["OCCUPATION_CODE"].ToString().Trim()) != null)
                        ddlOccuCode.Items.FindByValue(dr["OCCUPATION_CODE"].ToString().Trim()).Selected = true;
                    if (ddlDepartmentCode.Items.FindByValue(dr["DEPARTMENT_CODE"].ToString().TrimEnd()) != null)
                        ddlDepartmentCode.Items.FindByValue(dr["DEPARTMENT_CODE"].ToString().TrimEnd()).Selected = true;
                    txtNRIC.Text = dr["NEW_IC"] != DBNull.Value ? dr["NEW_IC"].ToString().Trim() : "";
                    string sBatchNo = dr["BATCH_NO"] != DBNull.Value ? dr["BATCH_NO"].ToString().Trim() : "";
                    // The batch number is selected only if an item with that value is already in
                    // ddlBatchNo.
                    if (ddlBatchNo.Items.FindByValue(sBatchNo) != null)
                        ddlBatchNo.Items.FindByValue(sBatchNo).Selected = true;

                    if (eRecruitUtil.GetTokenValue("EmailSignature") == "1")
                    {
                        DataTable dt = new DataTable();
                        string strSql = string.Empty;
                        // Single quotes in the employee number are doubled so that they stay
                        // inside the SQL string literal.
                        strSql += "select MEMO from E_SETUP0 where PARAM = '" + txtEmpNo.Text.Trim().Replace("'", "''") + "' ";
                        strSql += "and VALUE = 'EmailSignature' and CATEGORY = 'eRecruit'";

                        //Openning db
                        base.OpenDB();
                        // If OpenTable fails or finds no row, the signature box stays empty.
                        if (DbConn.OpenTable(strSql, ref dt))
                        {
                            if (dt.Rows.Count > 0)
                            {
                                txtEmailSignature.Text = dt.Rows[0]["MEMO"].ToString();
                            }
                        }
                        //Closing db
                        base.CloseDB();
                    }
                }

            }
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Date of birth is required: an empty box or the literal text "NULL" in any case is
            // rejected. The format check only tries Convert.ToDateTime, which parses with the
            // current culture.
            if (string.IsNullOrEmpty(wdcDOB.Text) || wdcDOB.Text.ToUpper().Trim() == "NULL")
            {
                MsgBox.MsgPrompt(Page, "Please fill Date of Birth!");
                return;
            }
            else
            {
                try
                {
                    DateTime iDOB = Convert.ToDateTime(wdcDOB.Value);
                }
                catch (Exception)
                {
                    MsgBox.MsgPrompt(Page, "The format of Date of Birth is incorrect!");
                    return;
                }
            }
            // Hired date follows the same rules as date of birth.
            if (string.IsNullOrEmpty(wdcHiredDate.Text) || wdcHiredDate.Text.ToUpper().Trim() == "NULL")
            {
                MsgBox.MsgPrompt(Page, "Please fill Hired Date!");
                return;
            }
            else
            {
                try
                {
                    DateTime iHiredDate = Convert.ToDateTime(wdcHiredDate.Value);
                }
                catch (Exception)
                {
                    MsgBox.MsgPrompt(Page, "The format of Hired Date is incorrect!");
                    return;
                }
            }
            // Termination date is optional and is checked only when something other than blank or
            // "NULL" was entered.
            if (!string.IsNullOrEmpty(wdcTermination.Text) && wdcTermination.Text.ToUpper().Trim() != "NULL")
            {
                try
                {
                    DateTime iTerminationDate = Convert.ToDateTime(wdcTermination.Value);
                }
                catch (Exception)
                {
                    MsgBox.MsgPrompt(Page, "The format of Termination Date is not incorrect!");
                    return;
                }
            }

            // The dates are re-parsed and stored as yyyy-MM-dd text, for example 5 March 1990
            // becomes "1990-03-05".
            EmpItem e1 = new EmpItem();
            e1.EmpNo = Str.CheckStr(txtEmpNo.Text);
            e1.EmpName = Str.CheckStr(txtEmpName.Text);
            e1.DOB = Convert.ToDateTime(wdcDOB.Value).ToString("yyyy-MM-dd");
            e1.HiredDate = Convert.ToDateTime(wdcHiredDate.Value).ToString("yyyy-MM-dd");
            // When no termination date is given, TerminatedDate is left at its default.
            if (!string.IsNullOrEmpty(wdcTermination.Text) && wdcTermination.Text.ToUpper().Trim() != "NULL")
                e1.TerminatedDate = Convert.ToDateTime(wdcTermination.Value).ToString("yyyy-MM-dd");
            e1.EmailAcNo = Str.CheckStr(txtEmail.Text);
            e1.DepartmentCode = ddlDepartmentCode.SelectedValue;
            e1.CompanyCode = ddlCompanyCode.SelectedValue;
            e1.NewIC = txtNRIC.Text;
            e1.EmpAlias = txtEmpAlias.Text;
            // For "eJob" the branch code is always set to "SECOND"; other applications leave it
            // unset.
            if (LoginSession.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                e1.BranchCode = "SECOND";
            e1.OccupationCode = ddlOccuCode.SelectedValue;
            e1.BatchNo = ddlBatchNo.SelectedValue;

            // Holds the result of the latest database step; the final branch reports DbConn.ErrMsg
            // or redirects based on it.
            bool opened = true;

            // A non-empty hidId means the form was loaded for an existing record, so the save is
            // an update.
            if (!string.IsNullOrEmpty(hidId.Value)) //if edit
            {
                e1.Id = hidId.Value;
                #region For check exists purpose
                EmpAdapter.Parameter p2 = new EmpAdapter.Parameter();
                // Requests a count instead of rows, filtered by this ID and the entered employee
                // number; any count above zero stops the save with a message and no further
                // database work.
                p2.Field = EmpAdapter.Field.Count;
                p2.Query.Id = !string.IsNullOrEmpty(hidId.Value) ? int.Parse(hidId.Value) : 0;
                p2.Query.EmpNo = txtEmpNo.Text;

                int iCount = 0;
                string tblName1 = "dtEmpCount";
                //Opening db
                base.OpenDB();

                opened = EmpSingleton.Instance.Open(ref this.DbConn, tblName1, p2);
                DataSet ds1 = this.DbConn.dbDataSet;
                //Closing db
                base.CloseDB();

                if (ds1.Tables[tblName1] != null && ds1.Tables[tblName1].Rows.Count > 0)
                {
                    DataRow dr1 = ds1.Tables[tblName1].Rows[0];
                    // The count is read from the first column of the first returned row.
                    iCount = Convert.ToInt32(dr1[0]);
                    if (iCount > 0)
                    {
                        MsgBox.MsgPrompt(Page, "The employee no already exists in the database, please try another no!");
                        return;
                    }
                }
                #endregion

                //Opening db
                base.OpenDB();
                // Writes the edited item; its result decides whether the signature step runs.
                opened = EmpSingleton.Instance.Update(ref this.DbConn, false, e1);
                //Closing db
                base.CloseDB();
            }
            else //if add
            {
                #region For check exists purpose
                // In add mode hidId is empty, so Query.Id is always 0 here and only the employee
                // number filters the count.
                EmpAdapter.Parameter p2 = new EmpAdapter.Parameter();
                p2.Field = EmpAdapter.Field.Count;
                p2.Query.Id = !string.IsNullOrEmpty(hidId.Value) ? int.Parse(hidId.Value) : 0;
                p2.Query.EmpNo = txtEmpNo.Text;

                int iCount = 0;
                string tblName1 = "dtEmpCount";
                //Opening db
                base.OpenDB();

                opened = EmpSingleton.Instance.Open(ref this.DbConn, tblName1, p2);
                DataSet ds1 = this.DbConn.dbDataSet;
                //Closing db
                base.CloseDB();

                if (ds1.Tables[tblName1] != null && ds1.Tables[tblName1].Rows.Count > 0)
                {
                    DataRow dr1 = ds1.Tables[tblName1].Rows[0];
                    iCount = Convert.ToInt32(dr1[0]);
                    if (iCount > 0)
                    {
                        MsgBox.MsgPrompt(Page, "The employee no already exists in the database, please try another no!");
                        return;
                    }
                }
                #endregion

                //Opening db
                base.OpenDB();
                // Creates the new employee; its result decides whether the signature step runs.
                opened = EmpSingleton.Instance.Insert(ref this.DbConn, false, e1);
                //Closing db
                base.CloseDB();
            }

            // Runs only after a successful insert or update with the token enabled. The delete
            // followed by the insert in one batch replaces any existing signature row for this
            // employee number.
            if (opened && eRecruitUtil.GetTokenValue("EmailSignature") == "1")
            {
                string strSql1 = string.Empty;
                strSql1 += "delete from E_SETUP0 where PARAM = '" + e1.EmpNo + "' and VALUE = 'EmailSignature' and Category = 'eRecruit'; ";
                strSql1 += "insert into E_SETUP0 (PARAM, VALUE, MEMO, CATEGORY) values ('";
                strSql1 += e1.EmpNo + "','EmailSignature','" + txtEmailSignature.Text.Replace("'", "''") + "','eRecruit');";

                //Openning db
                base.OpenDB();
                opened = DbConn.ExecuteNonQuery(strSql1, true);
                //Closing db
                base.CloseDB();
            }

            // On failure the page stays open with the connection's error message; on success the
            // user returns to the employee setup list.
            if (!opened)
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
            else
                Response.Redirect("EmpProfileSetup.aspx");
        }
        /// <summary>
        /// Only request-validation exceptions, raised for input that looks like HTML, are handled:
        /// the user is alerted and sent back, and ClearError stops the default error page. Any
        /// other exception is left to the normal handling.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            Exception exc = Server.GetLastError();

            // Handle specific exception.
            if (exc is HttpRequestValidationException)
            {
                MsgBox.AlertAndBack(this.Page, "The characters you have inputed have some html tag, please remove them and try again!");
                Server.ClearError();
            }
        }
    }
}
