/*
 * Provides an employee picker user control that works either as a code box and name box with a
 * popup search image, or as a drop-down list. Page_Load chooses the mode from PopUpStyle. empNo
 * and empName read and write whichever set of controls is visible. On the first load, BindEmpInfo
 * preselects an employee using the session's login token and the "CurrentEmpNo" token value. It
 * also writes the chosen employee back to that value so later loads keep the selection. Each
 * database method opens a connection from the session DbToken and ends with CloseDB, which sets
 * DbConn to null so the next OpenDB creates a fresh one.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Controls
{
    public class EmpPopUpSearch : System.Web.UI.UserControl
    {
        #region Fields (7)

        protected HtmlInputText txtCode;
        protected HtmlInputText txtValue;
        protected HtmlImage imgSearch;
        protected DropDownList ddlEmployee;

        /// <summary>
        /// Replaced after each CloseDB, so no connection is held between calls.
        /// </summary>
        private DbConnect DbConn = new DbConnect();
        EmpAdapter adpEmpPersonal = new EmpAdapter();
        /// <summary>
        /// Passed to the search popup as its mode. A value of "ALL" also makes BindEmpInfo skip
        /// preselection.
        /// </summary>
        string sShowMode = string.Empty;
        /// <summary>
        /// True gives the text box and popup style, false gives the drop-down. It is read in
        /// Page_Load, so it must be set before then.
        /// </summary>
        bool bPopupStyle = true;
        bool bEnabled = true;

        #endregion Fields

        #region Properties (8)
        /// <summary>
        /// Applies to the controls at once, but Page_Load sets the search image's visibility from
        /// the stored flag again.
        /// </summary>
        public bool Enabled
        {
            get { return this.bEnabled; }
            set
            {
                this.bEnabled = value;
                this.imgSearch.Visible = value;
                this.ddlEmployee.Enabled = value;
            }
        }

        public string ShowMode
	    {
            get { return this.sShowMode; }
		    set { this.sShowMode=value; }
	    }

        public bool PopUpStyle
        {
            get { return bPopupStyle; }
            set { bPopupStyle = value; }
        }

        /// <summary>
        /// Reads and writes the HTML size attribute of the code input.
        /// </summary>
        public int empNoSize
        {
            get
            {
                return this.txtCode.Size;
            }
            set
            {
                this.txtCode.Size = value;
            }
        }

        public int empNameSize
        {
            get
            {
                return this.txtValue.Size;
            }
            set
            {
                this.txtValue.Size = value;
            }
        }



        /// <summary>
        /// The mode test uses the drop-down's visibility, which Page_Load sets. Before Page_Load
        /// runs, the result depends on the markup's initial state.
        /// </summary>
        public string empNo
        {
            get
            {
                if (ddlEmployee.Visible)
                    return ddlEmployee.SelectedValue;
                else
                    return this.txtCode.Value;
            }
            set
            {
                if (ddlEmployee.Visible)
                    ddlEmployee.SelectedValue = value;
                else
                    this.txtCode.Value = value;
            }
        }

        /// <summary>
        /// In text box mode the name is the plain input value. In drop-down mode it is parsed from,
        /// or matched against, the "name [code]" item text.
        /// </summary>
        public string empName
        {
            get
            {
                // In drop-down mode this returns the name part of the selected item's text.
                if (ddlEmployee.Visible)
                    return GetDropDownEmpName();
                else
                    return this.txtValue.Value;
                
            }
            set
            {
                if (ddlEmployee.Visible)
                    SelectDropDownEmpName(value);
                else
                    this.txtValue.Value = value;
            }
        }
        
        /// <summary>
        /// Client IDs of the inputs, for page script that needs to read or fill them.
        /// </summary>
        public string codeClientID
        {
            get
            {
                return txtCode.ClientID;

            }
        }

        public string valueClientID
        {
            get
            {
                return txtValue.ClientID;
            }
        }
        #endregion Properties
        
        #region Events

        /// <summary>
        /// Runs on every request, so the mode visibility is reapplied on postbacks too.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            RegisterScript();
            this.txtCode.Visible = PopUpStyle;
            this.txtValue.Visible = PopUpStyle;
            this.imgSearch.Visible = PopUpStyle;
            this.ddlEmployee.Visible = !PopUpStyle;
            // Replaces the PopUpStyle-based setting just above, so the search image's visibility
            // ends up following the Enabled flag alone.
            imgSearch.Visible = this.bEnabled;

            if (!IsPostBack)
            {
                BindEmpInfo();
                // The client IDs tell the popup which inputs to fill with the chosen code and
                // name. The login token's HR access level is passed along as the access argument.
                this.imgSearch.Attributes.Add("onclick", "javascript:return openSearchForm('EMPLOYEE', '" + txtCode.ClientID + "', '" + txtValue.ClientID + "', '','" + ShowMode + "','" + ((LoginToken)Session["LoginToken"]).EHRAccess + "');");
            }
        }


        #endregion Events
        
        #region Methods
        // allows non-Admin to auto populate their own user into available personnel dropdown.
        public void BindEmpInfo()
        {
            // This local adapter hides the field of the same name for the rest of the method.
            EmpAdapter adpEmpPersonal = new EmpAdapter();
            OpenDB();
            // Preselection happens only when an HR session token exists and the mode is not "ALL".
            // Otherwise the method just opens and closes the connection.
            if (Session["EHRToken"] != null && this.ShowMode != "ALL")
            {
                string companyCode = string.Empty;
                string adminQuery = string.Empty;
                string userAccessQuery = string.Empty;
                // The search's company code and admin query come from the token store of the
                // running application. For any application other than the two checked, they stay
                // empty.
                if (((LoginToken)Session["LoginToken"]).EApplication.ToUpper() == "EHR")
                {
                    companyCode = eHRUtil.GetTokenValue("CompanyCode");
                    adminQuery = eHRUtil.GetTokenValue("AdminQuery");
                    userAccessQuery = eHRUtil.GetTokenValue("UserACQuery");
                }

                if (((LoginToken)Session["LoginToken"]).EApplication.ToUpper() == "EAPPRAISAL")
                {
                    companyCode = eAppraisalUtil.GetTokenValue("CompanyCode");
                    adminQuery = eAppraisalUtil.GetTokenValue("AdminQuery");
                }            

                bool bOk;
                // Administrator accounts that have no remembered employee get an unfiltered
                // search. All other users search with their own employee number.
                if ((((LoginToken)Session["LoginToken"]).EmpNo.ToUpper() == "ADMIN" ||  ((LoginToken)Session["LoginToken"]).EmpNo.ToUpper() == "ADMINISTRATOR") && String.IsNullOrEmpty(eHRUtil.GetTokenValue("CurrentEmpNo")))
                {
                    bOk = adpEmpPersonal.OpenTableEmpBySearch(ref DbConn, false, "dtEmployee", false, null, null, null, null, null,
                        ((LoginToken)Session["LoginToken"]).GroupID, ((LoginToken)Session["LoginToken"]).EHRAccess, ((LoginToken)Session["LoginToken"]),
                        companyCode, adminQuery, userAccessQuery);

                    if (((LoginToken)Session["LoginToken"]).EApplication == "eHR" || ((LoginToken)Session["LoginToken"]).EApplication == "eEmployee")
                    {
                        // The admin path takes the first row returned and remembers it as the
                        // current employee.
                        if (bOk && DbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 0)
                        {
                            DataRow toRow = this.DbConn.dbDataSet.Tables["dtEmployee"].Rows[0];
                            this.txtCode.Value = toRow["EMP_NO"].ToString().TrimEnd();
                            this.txtValue.Value = toRow["EMP_NAME"].ToString().TrimEnd();
                            eHRUtil.SetTokenValue("CurrentEmpNo", toRow["EMP_NO"].ToString().TrimEnd());
                            eHRUtil.SetTokenValue("CurrentEmpName", toRow["EMP_NAME"].ToString().TrimEnd());
                        }
                    }

                }
                else
                {
                    bOk = adpEmpPersonal.OpenTableEmpBySearch(ref DbConn, false, "dtEmployee", false, ((LoginToken)Session["LoginToken"]).EmpNo, null, null, null, null,
                        ((LoginToken)Session["LoginToken"]).GroupID, ((LoginToken)Session["LoginToken"]).EHRAccess, ((LoginToken)Session["LoginToken"]),
                        companyCode, adminQuery, userAccessQuery);

                    if (bOk)
                    {
                        if (((LoginToken)Session["LoginToken"]).EApplication == "eHR" || ((LoginToken)Session["LoginToken"]).EApplication == "eEmployee")
                        {
                            bool bAutoLoadRecord = false;
                            if (DbConn.dbDataSet.Tables["dtEmployee"] != null && DbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 0)
                            {
                                foreach (DataRow row in DbConn.dbDataSet.Tables["dtEmployee"].Rows)
                                {
                                    // A remembered employee is restored if it appears in the
                                    // results, with case and padding ignored. For example, with
                                    // "E002" remembered and rows E001 and E002, E002 is shown.
                                    if (eHRUtil.GetTokenValue("CurrentEmpNo").ToUpper() == row["EMP_NO"].ToString().Trim().ToUpper())
                                    {
                                        bAutoLoadRecord = true;
                                        this.txtCode.Value = row["EMP_NO"].ToString().Trim();
                                        this.txtValue.Value = row["EMP_NAME"].ToString().Trim();
                                        break;
                                    }
                                }
                                
                                // If no row matches the remembered number, or none is remembered,
                                // the first row is used and stored instead. For example, with
                                // nothing remembered and rows E001 and E002, E001 becomes current.
                                if (!bAutoLoadRecord || String.IsNullOrEmpty(eHRUtil.GetTokenValue("CurrentEmpNo"))) 
                                { 
                                    //default only if operator not able to search for the emp, or tokenValue has not been loaded
                                    DataRow toRow = this.DbConn.dbDataSet.Tables["dtEmployee"].Rows[0];
                                    this.txtCode.Value = toRow["EMP_NO"].ToString().TrimEnd();
                                    this.txtValue.Value = toRow["EMP_NAME"].ToString().TrimEnd();
                                    eHRUtil.SetTokenValue("CurrentEmpNo", toRow["EMP_NO"].ToString().TrimEnd());
                                    eHRUtil.SetTokenValue("CurrentEmpName", toRow["EMP_NAME"].ToString().TrimEnd());
                                }
                            }
                        }
                    }
                }
            }
            CloseDB();
        }

        
        #endregion Methods

        /// <summary>
        /// Removes the " [code]" suffix that FillDropDownEmployee appends. For example, "Name A
        /// [E001]" with value E001 returns "Name A". Text without that suffix is returned whole,
        /// and no selection returns an empty string.
        /// </summary>
        private string GetDropDownEmpName()
        {
            ListItem item = ddlEmployee.SelectedItem;
            if (item == null)
                return string.Empty;
            string suffix = " [" + item.Value + "]";
            if (item.Text.EndsWith(suffix))
                return item.Text.Substring(0, item.Text.Length - suffix.Length);
            return item.Text;
        }

        /// <summary>
        /// Selects the first item whose text is exactly the given name followed by " [value]". If
        /// nothing matches, the current selection is kept.
        /// </summary>
        private void SelectDropDownEmpName(string name)
        {
            foreach (ListItem item in ddlEmployee.Items)
            {
                if (item.Text == name + " [" + item.Value + "]")
                {
                    ddlEmployee.SelectedValue = item.Value;
                    break;
                }
            }
        }

	    private void OpenDB()
        {
            if (DbConn == null)
                DbConn = new DbConnect();
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }

        private void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
            DbConn = null;
        }
	
        /// <summary>
        /// Refills the list from the employee profile table. Each item has the employee number as
        /// its value and "name [number]" as its text, which is the format the name helpers above
        /// expect.
        /// </summary>
        private void FillDropDownEmployee()
        {
            ddlEmployee.Items.Clear();
            OpenDB();
            bool so = adpEmpPersonal.OpenTableEmpProfile(ref DbConn, false, "dtHrEmployee");
            int i = 0;
            foreach (DataRow dr in DbConn.dbDataSet.Tables["dtHrEmployee"].Rows)
            {
                ddlEmployee.Items.Add((dr["EMP_NO"]).ToString().Trim());
                ddlEmployee.Items[i].Value = dr["EMP_NO"].ToString().Trim();
                ddlEmployee.Items[i].Text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                i++;
            }
            CloseDB();
        }

        /// <summary>
        /// The script goes in once per page under the "openSearchForm" key, so many controls on one
        /// page share one function.
        /// </summary>
        protected void RegisterScript()
        {
            // Registrar script to open the floating search.
            if (!this.Page.ClientScript.IsStartupScriptRegistered("openSearchForm"))
            {
                string sScript = "<script type=\"text/javascript\">";
                sScript += " function openSearchForm(fTbl, fCode, fValue, fParam,fMode,fAccess)";
                sScript += " {";
                // The popup URL is rooted at the solution's virtual folder. It opens as a
                // fixed-size, resizable window named "EmployeeList", so later calls reuse the same
                // window.
                sScript += "  window.open(\"/" + PathUtil.GetSolutionName() + "/Tool/EmployeeSearch.aspx?" + "looktbl=\"+fTbl+\"&lookcode=\"+fCode+\"&lookvalue=\"+fValue+fParam+\"&" + "mode=\"+fMode+\"&" + "access=\"+fAccess" + ",\"EmployeeList\",\"menubar=0,resizable=1,scrollbars=1,width=620,height=400\");";
                sScript += "  return false;";
                sScript += " }";
                sScript += "</script>";
                this.Page.RegisterStartupScript("openSearchForm", sScript);
            }
        }

        /// <summary>
        /// Empties only the text boxes. The drop-down's selection is left as it is.
        /// </summary>
        public void Clear()
        {
            txtCode.Value = string.Empty;
            txtValue.Value = string.Empty;
        }

        /// <summary>
        /// Fills the text boxes from the first profile row. If the query fails or returns no rows,
        /// they are left unchanged.
        /// </summary>
        public void BindData()
        {
            OpenDB();

            bool blnSuccess = adpEmpPersonal.OpenTableEmpProfile(ref DbConn, false, "dtEmpProfile");
            
            if (blnSuccess)
            {
                if (DbConn.dbDataSet.Tables["dtEmpProfile"].Rows.Count > 0)
                {
                    txtCode.Value = Lorrerex.WebUtil.Utilities.DBString(DbConn.dbDataSet.Tables["dtEmpProfile"].Rows[0]["EMP_NO"]);
                    txtValue.Value = Lorrerex.WebUtil.Utilities.DBString(DbConn.dbDataSet.Tables["dtEmpProfile"].Rows[0]["EMP_NAME"]);
                }
            }

            CloseDB();
        }

        /// <summary>
        /// Shows the given number as passed, together with the name the adapter looks up for it.
        /// </summary>
        public void BindEmployee(string empNo)
        {
            OpenDB();
            
            string empName = adpEmpPersonal.GetEmpName(ref DbConn, false, empNo);

            txtCode.Value = empNo;
            txtValue.Value = empName;

            CloseDB();
        }
    }
}
