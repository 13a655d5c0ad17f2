using System;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Controls
{
    // Purpose: Employee Selection List
    public class EmployeeList : System.Web.UI.UserControl
    {
        # region Attribute
        /// <summary>
        /// In list mode the employee is picked from this drop-down. In pop-up mode it is hidden and
        /// the two text boxes hold the number and name.
        /// </summary>
        protected DropDownList ddlEmployee;
        protected TextBox txtCode;
        protected TextBox txtValue;
        protected Label hidParamStr;

        /// <summary>
        /// The connection is created here, but CloseDB sets it to null. OpenDB must then create a
        /// new one before the next query.
        /// </summary>
        private DbConnect DbConn = new DbConnect();
        private EmpAdapter adpEmployee = new EmpAdapter();

        // for eHR Template only
        private string sSubSql = "";
        /// <summary>
        /// These defaults hold for every application except "eHR". GetEmpTable overwrites them from
        /// the eHR token and login session.
        /// </summary>
        private string sAccess = "emp";
        private string sApprovalTbl = "emp";

        // Revision History
        // 11-Aug-2009: to store error message
        private string sErrMsg = "";

        // Revision History
        // 11-Aug-2009: to bypass default queries when no munual query input and blur
        private bool bNeedDefaultAssignEmp = true;

        // Revision History
        // 16-May-2009: Empno & EmpName to be displayed as Textbox
        private bool bPopupStyle = true;
        /// <summary>
        /// This is passed through as the search "mode" in the pop-up parameters and in the employee
        /// query. The code here gives none of its values a meaning.
        /// </summary>
        private string sShowMode = "";

        //Revision History
        //14-Feb-2017: added mapping code for store emp company.
        private string sMapCode = "";
        #endregion
        
        #region External

        /// <summary>
        /// Revision History
        /// 04-Aug-2008: to let ...BlockList can be accessible as user control
        /// </summary>		
        public string eApplication
        {
            get
            {
                // This is stored in ViewState so the application name survives postbacks. When it
                // was never set, the getter returns an empty string.
                if (ViewState["eApplication"] == null)
                    return "";
                else
                    return ViewState["eApplication"].ToString();
            }
            set { ViewState["eApplication"] = value; }
        }
        /// <summary>
        /// Revision History
        /// 11-Aug-2009: to store error message
        /// </summary>	
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        /// <summary>
        /// Revision History
        /// 11-Aug-2009: to bypass default queries when no munual query input and blur
        /// </summary>		
        public bool NeedDefaultAssignEmp
        {
            get { return bNeedDefaultAssignEmp; }
            set { bNeedDefaultAssignEmp = value; }
        }
        /// <summary>
        /// Revision History
        /// 16-May-2009: Empno & EmpName to be displayed as Textbox
        /// </summary>		
        public bool PopUpStyle
        {
            get { return bPopupStyle; }
            set
            {
                // The drop-down is shown only when pop-up style is off. A later Visible or Enabled
                // setting can override this.
                ddlEmployee.Visible = !value;
                bPopupStyle = value;
            }
        }
        /// <summary>
        /// Revision History
        /// 12-May-2009: inserted ShowMode
        /// </summary>
        public string ShowMode
        {
            get { return sShowMode; }
            set { sShowMode = value; }
        }
        /// <summary>
        /// Revision History
        /// 14-Feb-2017: added mapping emp code for emp company.
        /// </summary>
        public string MapCode
        {
            get { return sMapCode; }
            set { sMapCode = value; }
        }
        /// <summary>
        /// Revision History
        /// 20-Aug-2009: enabled/disabled property.
        /// </summary>
        public bool Visible
        {
            // This hides the inherited Control.Visible. Code that uses the control through a
            // Control reference still reaches the base property, not this one.
            get { return bVisible; }
            set
            {
                bVisible = value;
                // Setting this forces all three inputs to the same visibility, so the pop-up/list
                // split from PopUpStyle is lost until the page loads again.
                ddlEmployee.Visible = bVisible;
                txtCode.Visible = bVisible;
                txtValue.Visible = bVisible;
            }
        }
        private bool bVisible = true;
        /// <summary>
        /// Revision History
        /// 20-Aug-2009: enabled/disabled property.
        /// </summary>
        public bool Enabled
        {
            get { return bEnabled; }
            set
            {
                bEnabled = value;
                // Only the drop-down is disabled here. The text boxes stay editable, so use
                // Disabled() for those.
                ddlEmployee.Enabled = value;
            }
        }
        private bool bEnabled = true;

        public int empNoSize
        {
            get { return txtCode.Columns; }
            set { txtCode.Columns = value; }
        }
        public int empNameSize
        {
            get { return txtValue.Columns; }
            set { txtValue.Columns = value; }
        }

        /// <summary>
        /// Which input is read or written depends on PopUpStyle, not on which input is actually
        /// visible.
        /// </summary>
        public string empNo
        {
            get
            {
                if (!PopUpStyle)
                    return ddlEmployee.SelectedValue;
                else
                    return txtCode.Text;
            }
            set
            {
                // Setting SelectedValue to a value that is not among the drop-down items throws
                // when the list is rendered.
                if (!PopUpStyle)
                    ddlEmployee.SelectedValue = value;
                else
                    txtCode.Text = value;                        
            }
        }
        /// <summary>
        /// In list mode this returns the selected value, which is the same as empNo, not a display
        /// name.
        /// </summary>
        public string empName
        {
            get
            {
                if (!PopUpStyle)
                    return ddlEmployee.SelectedValue;
                else
                    return txtValue.Text;
            }
            set
            {
                if (!PopUpStyle)
                    ddlEmployee.SelectedValue = value;
                else
                    txtValue.Text = value;                        
            }
        }
        
        //Revision History
        //11-08-2009: 'Blur' javascript function
        public string CallControlName
        {
            get { if (ViewState["CallControlName"] == null) return ""; else return ViewState["CallControlName"].ToString(); }
            set { ViewState["CallControlName"] = value; }
        }
        #endregion

        #region DB Operation
        private void OpenDB()
        {
            if (DbConn == null)
                DbConn = new DbConnect();
            // This expects a DbToken in Session["DbToken"]. If the session expired, the cast gives
            // null and the open fails.
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        private void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
            // The field is nulled after closing so that the next OpenDB always builds a new
            // DbConnect.
            DbConn = null;
        }
        #endregion

        #region Function
        //24-Mar-2014: UI CSS
        public void empNoCSS(string sCSS)
        {
            txtCode.CssClass = sCSS;
        }
        public void empNameCSS(string sCSS)
        {
            txtValue.CssClass = sCSS;
        }
        public void empNoAddAttribute(string sKey, string sValue)
        {
            txtCode.Attributes.Add(sKey, sValue);
        }
        public void empNameAddAttribute(string sKey, string sValue)
        {
            txtValue.Attributes.Add(sKey, sValue);
        }
        public void empNoRemoveAttribute(string sKey)
        {
            txtCode.Attributes.Remove(sKey);
        }
        public void empNameRemoveAttribute(string sKey)
        {
            txtValue.Attributes.Remove(sKey);
        }        
        #endregion

        #region Event Handler
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // For "eLeave" the drop-down is hidden on every request, whatever PopUpStyle says. The
            // block below then resets it on first load.
            if (eApplication == "eLeave")
                ddlEmployee.Visible = false;

            if (!IsPostBack)
            {
                // This runs only on first load. On later requests the drop-down keeps the
                // visibility saved in ViewState.
                ddlEmployee.Visible = !PopUpStyle;

                //Revision History
                //06-May-2009: for emp name search
                hidParamStr.Text = "eApplication=" + eApplication + "&mode=" + sShowMode;

                //Revision History
                //11-08-2009: 'Blur' javascript function
                if (!String.IsNullOrEmpty(CallControlName))
                    hidParamStr.Text += "&call_control_name=" + CallControlName;
                
                //Revision History
                //11-Aug-2009: to bypass default queries when no munual query input and blur
                if (bNeedDefaultAssignEmp)
                {
                    OpenDB();
                    BindEmpInfo(ref DbConn);
                    CloseDB();
                }
            }
        }
        #endregion

        #region BindInfo
        /// <summary>
        /// This fills the boxes with the first row of the result. If the query returns nothing, the
        /// boxes are left unchanged.
        /// </summary>
        public bool BindEmpInfo(ref DbConnect ParamDbConn)
        {
            bool bOk;

            bOk = GetEmpTable(ref ParamDbConn, "dtEmployee");
            // The result may be checked even when bOk is false. A table left in the data set from
            // an earlier call on the same connection would then still be used.
            if (ParamDbConn.dbDataSet.Tables["dtEmployee"] != null && ParamDbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 0)
            {
                txtCode.Text = ParamDbConn.dbDataSet.Tables["dtEmployee"].Rows[0]["EMP_NO"].ToString().Trim();
                txtValue.Text = ParamDbConn.dbDataSet.Tables["dtEmployee"].Rows[0]["EMP_NAME"].ToString().Trim();
            }

            return bOk;
        }

        public void SetEmpInfo(ref DbConnect ParamDbConn, string sPrmEmpNo)
        {
            txtCode.Text = sPrmEmpNo;
            txtValue.Text = adpEmployee.GetEmpName(ref ParamDbConn, sPrmEmpNo);
        }

        public bool GetEmpTable(ref DbConnect ParamDbConn, string sTbl)
        {
            // Only eHR replaces the default sub-query, access and approval table. Other
            // applications keep the "emp" defaults and an empty sub-query.
            if (eApplication == "eHR")
            {
                sSubSql = eHRUtil.GetTokenValue("HRAdminQuery");
                sAccess = LoginSession.EHRAccess;
                sApprovalTbl = "EMPLOYEE";
            }

            //Revision History
            //05-May-2009: for emp name search    
            //change to use current value, only update current value if it's not postback
            String sCurrEmpNo = String.Empty;
            String sCurrEmpName = String.Empty;
            // On first load, any number or name already typed or preset narrows the search. On
            // postback the search runs without them and returns the default list.
            if (!IsPostBack)
            {
                sCurrEmpNo = txtCode.Text;
                sCurrEmpName = txtValue.Text;
            }
            
            bool bOk = false;
            // eLeave uses a longer overload that also passes eLeave token flags and the eLeave
            // access, not sAccess.
            if (eApplication == "eLeave")
                bOk = adpEmployee.OpenTableEmpBySearch(ref ParamDbConn, false, sTbl, LoginSession.EmpNo, sCurrEmpNo, "", sCurrEmpName, sShowMode, LoginSession.GroupID, LoginSession.ELeaveAccess, LoginSession.LoginDate, sSubSql, "", 0, 0, sApprovalTbl, eApplication, sMapCode, LoginSession.IsEntryQuery, eLeaveUtil.GetTokenValue("AdmAppBehalf"), LoginSession.IsEntry, eLeaveUtil.GetTokenValue("AccessCompany"), eLeaveUtil.GetTokenValue("DefineQuery"));
            else
                bOk = adpEmployee.OpenTableEmpBySearch(ref ParamDbConn, false, sTbl, LoginSession.EmpNo, sCurrEmpNo, "", sCurrEmpName, sShowMode, LoginSession.GroupID, sAccess, LoginSession.LoginDate, sSubSql, "", 0, 0, sApprovalTbl, eApplication, sMapCode);
            if (!bOk)
                sErrMsg = ((BaseAdapter)adpEmployee).ErrMsg;

            return bOk;
        }

        //Revision History
        //21-May-2009: CLR function after deactivate selected employee
        public void Clear()
        {
            txtCode.Text = String.Empty;
            txtValue.Text = String.Empty;
        }
        #endregion

        //Revision History
        //20-Aug-2009: disabled property
        public void Disabled()
        {
            txtCode.Enabled = false;
            txtValue.Enabled = false;
        }

        //Revision History
        //22-mar-2010: ready only
        public void ReadOnly()
        {
            // This blocks typing only in the number box. The name box and pasting are not blocked.
            txtCode.Attributes.Add("onkeypress", "return false;");
        }
    }
}
