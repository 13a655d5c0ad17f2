/*
 * Implements an employee picker made of a code text box and a name text box, plus hidden fields
 * for rig, shift, crew group and a parameter string. On the first load it builds the parameter
 * string from eApplication, ShowMode and CallControlName. It then either fills in a default
 * employee chosen by the login's eCrew access level, or looks up the name for a code the host page
 * has already set. GetEmpTable does the access-dependent query: it first reads approver settings
 * or shift linkage to find a rig code, then queries the crew calendar into a named table on the
 * shared DbConnect. Each database step in Page_Load opens the connection from the session DbToken
 * and closes it afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eCrew.UserControl
{
    /// <summary>
    /// 人員卡隻.
    /// </summary>
    public partial class CrewList : System.Web.UI.UserControl
    {
        /// <summary>
        /// CloseDB sets this to null and OpenDB recreates it, so every open after the first works
        /// on a new instance.
        /// </summary>
        private DbConnect DbConn = new DbConnect();
        private EmpAdapter adpEmployee = new EmpAdapter();
        private CrewEmpCalendarAdapter adpCrewEmp = new CrewEmpCalendarAdapter();
        private CrewShiftLinkageAdapter adpShfLinkage = new CrewShiftLinkageAdapter();
        private CodeAdapter adpCode = new CodeAdapter();

        /// <summary>
        /// Written only when a query in GetEmpTable fails; it holds that adapter's ErrMsg.
        /// </summary>
        private string sErrMsg = "";
        /// <summary>
        /// StartDate and EndDate are plain fields, not view state, so they hold only for the
        /// current request. GetEmpTable uses them only on the sup2 path, and only when both are
        /// non-empty.
        /// </summary>
        private string sStartDate = "";
        private string sEndDate = "";
        /// <summary>
        /// Defaults to true, so Page_Load loads a default employee unless the host page turns this
        /// off before the first load.
        /// </summary>
        private bool bNeedDefaultAssignEmp = true;
        private string sShowMode = "";
        private string sMapCode = "";
        private bool bVisible = true;
        private bool bEnabled = true;

        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }

            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Kept in view state so it survives postbacks; an unset value reads as an empty string.
        /// </summary>
        public string eApplication
        {
            get
            {
                if (ViewState["eApplication"] == null) return "";
                return ViewState["eApplication"].ToString();
            }
            set
            {
                ViewState["eApplication"] = value;
            }
        }

        public bool NeedDefaultAssignEmp
        {
            get
            {
                return bNeedDefaultAssignEmp;
            }

            set
            {
                bNeedDefaultAssignEmp = value;
            }
        }

        public string ShowMode
        {
            get
            {
                return sShowMode;
            }

            set
            {
                sShowMode = value;

            }
        }

        public string MapCode
        {
            get
            {
                return sMapCode;
            }

            set
            {
                sMapCode = value;
            }
        }


        /// <summary>
        /// Setting this toggles only the two text boxes, not the user control itself. The value is
        /// kept in a plain field for the current request.
        /// </summary>
        public bool Visible
        {
            get
            {
                return bVisible;
            }

            set
            {
                bVisible = value;
                txtCode.Visible = bVisible;
                txtValue.Visible = bVisible;
            }
        }
        public bool Enabled
        {
            get
            {
                return bEnabled;
            }

            set
            {
                bEnabled = value;
            }
        }


        /// <summary>
        /// Maps to the code text box's width in characters (Columns).
        /// </summary>
        public int empNoSize
        {
            get
            {
                return Convert.ToInt32(txtCode.Columns);
            }

            set
            {
                txtCode.Columns = value;
            }
        }

        public int empNameSize
        {
            get
            {
                return Convert.ToInt32(txtValue.Columns);
            }

            set
            {
                txtValue.Columns = value;
            }
        }

        public string empNo
        {
            get
            {
                return txtCode.Text;
            }

            set
            {
               txtCode.Text = value;
            }
        }

        public string empName
        {
            get
            {
                return txtValue.Text;
            }

            set
            {
                txtValue.Text = value;
            }
        }

        /// <summary>
        /// These read and write hidden form fields, so their values travel with each postback.
        /// </summary>
        public string empRig
        {
            get
            {
                return hidRig.Value;
            }

            set
            {
                hidRig.Value = value;
            }
        }

        public string empShift
        {
            get
            {
                return hidShift.Value;
            }

            set
            {
                hidShift.Value = value;
            }
        }

        public string empCrewGroup
        {
            get
            {
                return hidCrewGroup.Value;
            }

            set
            {
                hidCrewGroup.Value = value;
            }
        }

        public string StartDate
        {
            get
            {
                return sStartDate;
            }

            set
            {
                 sStartDate= value;
            }
        }

        public string EndDate
        {
            get
            {
                return sEndDate;
            }

            set
            {
                sEndDate = value;
            }
        }

        /// <summary>
        /// Kept in view state; Page_Load adds it to the parameter string only when non-empty.
        /// </summary>
        public string CallControlName
        {
            get
            {
                if (ViewState["CallControlName"] == null) return "";
                return ViewState["CallControlName"].ToString();
            }
            set
            {
                ViewState["CallControlName"] = value;
            }
        }

        /// <summary>
        /// Rebuilds the connection object if CloseDB discarded it, then opens it with the DbToken
        /// stored in the session.
        /// </summary>
        private void OpenDB()
        {
            if (DbConn == null) DbConn = new DbConnect();
            // 使用統一的資料庫連線類別
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        /// <summary>
        /// Nulling the field afterwards makes the next OpenDB build a new DbConnect.
        /// </summary>
        private void CloseDB()
        {
            if (DbConn != null) DbConn.CloseConnection();
            DbConn = null;
        }

        public  void empNoCSS(string sCSS)
        {
            txtCode.CssClass = sCSS;
        }
        public void empNameCSS(string sCSS)
        {
           txtValue.CssClass = sCSS;
        }

        /// <summary>
        /// Lets the host page attach extra HTML attributes, such as client-side handlers, to the
        /// code box.
        /// </summary>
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

        /// <summary>
        /// 清除人員內容
        /// </summary>
        public void Clear()
        {
            // The hidden rig, shift and crew group fields keep their values.
            txtCode.Text = string.Empty;
            txtValue.Text = string.Empty;
        }

        /// <summary>
        /// Disables both text boxes; the hidden fields are unaffected.
        /// </summary>
        public void Disabled()
        {
            txtCode.Enabled = false;
            txtValue.Enabled = false;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // All work happens on the first load; on postbacks the text boxes keep their posted
            // values.
            if ( !IsPostBack)
            {
                // Example: eApplication "eCrew", ShowMode "1" and CallControlName "ctl1" give
                // "eApplication=eCrew&mode=1&call_control_name=ctl1".
                hidParamStr.Value = "eApplication=" + eApplication + "&mode=" + sShowMode;

                if ( !string.IsNullOrEmpty(CallControlName) )
                {
                    hidParamStr.Value += "&call_control_name=" + CallControlName;
                }

                // In default mode the first employee from GetEmpTable is shown. Otherwise only a
                // code preset without a name triggers a name lookup.
                if (bNeedDefaultAssignEmp)
                {
                    OpenDB();
                    BindEmpInfo(ref DbConn);
                    CloseDB();
                }
                else
                {
                    // Both checks trim, so a code of spaces counts as empty and no lookup is done.
                    if (!string.IsNullOrEmpty(txtCode.Text.Trim()) && string.IsNullOrEmpty(txtValue.Text.Trim()))
                    {
                        OpenDB();
                        txtValue.Text = adpEmployee.GetEmpName(ref DbConn, txtCode.Text.Trim());
                        CloseDB();
                    }

                }


             }

         }

        #region EmpInfo

        /// <summary>
        /// 取得使用者人員資料.
        /// </summary>
        /// <param name="ParamDbConn">資料庫連線物件</param>
        /// <returns>處理是否成功</returns>
        public bool BindEmpInfo(ref DbConnect ParamDbConn)
        {
            bool bSucc = GetEmpTable(ref ParamDbConn, "dtCrewInfo");

            // If the table is missing or empty, the text boxes keep their current values.
            if (ParamDbConn.dbDataSet.Tables["dtCrewInfo"] != null && ParamDbConn.dbDataSet.Tables["dtCrewInfo"].Rows.Count > 0)
            {
                // Only the first row is used; its EMP_NO is trimmed before the name lookup.
                txtCode.Text = ParamDbConn.dbDataSet.Tables["dtCrewInfo"].Rows[0]["EMP_NO"].ToString().Trim();
                txtValue.Text = adpEmployee.GetEmpName(ref ParamDbConn, txtCode.Text);
            }
            return bSucc;
        }

        /// <summary>
        /// 人員共用控制項，變數賦值
        /// </summary>
        /// <param name="ParamDbConn">資料庫連線物件</param>
        /// <param name="sPrmEmpNo">此筆資料的員工工號</param>
        public void SetEmpInfo(ref DbConnect ParamDbConn, string sPrmEmpNo)
        {
            // The code is stored exactly as passed, and the name is looked up with that same
            // value.
            txtCode.Text = sPrmEmpNo;
            txtValue.Text = adpEmployee.GetEmpName(ref ParamDbConn, sPrmEmpNo);
        }

        /// <summary>
        /// 取得人員清單。
        /// </summary>
        /// <param name="ParamDbConn">連線物件。<DbConnect />類別</param>
        /// <param name="sCrewInfoTbl">人員資料表名稱</param>
        /// <returns>處理是否成功</returns>
        public bool GetEmpTable(ref DbConnect ParamDbConn, string sCrewInfoTbl)
        {
            string sEmpNo = "";
            string sEmpName = "";
            if (!IsPostBack)
            {
                sEmpNo = txtCode.Text;
                sEmpName = txtValue.Text;
            }
            
            // Stays true when the access level is none of sup1, sup3, hr or sup2, so such users
            // get success with no table filled.
            bool bFind = true;

            // sup1, sup3 and hr query the crew calendar for the session's system date; sup2 takes
            // a separate path through shift linkage.
            if (LoginSession.ECrewAccess.Trim() == "sup1" || LoginSession.ECrewAccess.Trim() == "sup3" || LoginSession.ECrewAccess.Trim() == "hr")
            {
                CrewEmpCalendarAdapter.Parameter arg = new CrewEmpCalendarAdapter.Parameter();

                string dtApprovers = "dtApprovers";
                string sRigCode = "";
                // Reads the approver configuration rows for this supervisor from the code table
                // under eCrew/ESO/SOLUTION into dtApprovers.
                CodeAdapter.Parameter arg1 = new CodeAdapter.Parameter();
                arg1.Query.CategoryCode = "eCrew";
                arg1.Query.Category = "ESO";
                arg1.Query.Code = "SOLUTION";
                arg1.Field = CodeAdapter.Field.SupConfigField;
                arg1.Query.SupNo = LoginSession.EmpNo.Trim();

                // A failed lookup ends the method with false before any crew query runs.
                bFind = adpCode.Open(ref ParamDbConn, dtApprovers, arg1);
                if (!bFind)
                {
                    sErrMsg = adpCode.ErrMsg;
                    return false;
                }

                // 如果使用主管，該名主管為SUP1或SUP3就需要抓取DESC，表示組別
                // 透過DESC去卡隻中找
                if (ParamDbConn.dbDataSet.Tables[dtApprovers] != null && ParamDbConn.dbDataSet.Tables[dtApprovers].Rows.Count > 0)
                {
                    // If several rows match, the last match's DESC wins; if none match, sRigCode
                    // stays empty.
                    foreach (DataRow drApprover in ParamDbConn.dbDataSet.Tables[dtApprovers].Rows)
                    {
                        // && binds tighter than ||, so this reads as (sup1 and the SUP1 column
                        // equals the user) or (sup3 and the SUP3 column equals the user).
                        if (LoginSession.ECrewAccess.Trim() == "sup1" && drApprover["SUP1"].ToString().Trim().Equals(LoginSession.EmpNo.Trim())
                            || LoginSession.ECrewAccess.Trim() == "sup3" && drApprover["SUP3"].ToString().Trim().Equals(LoginSession.EmpNo.Trim()))
                        {
                            sRigCode = drApprover["DESC"].ToString().Trim();
                        }
                    }
                }

                // sup1 filters by Approver1 and sup3 by Approver3, each together with the rig code
                // found above.
                if (LoginSession.ECrewAccess.Trim() == "sup1")
                {
                    arg.Query.Approver1 = LoginSession.EmpNo.Trim();
                    arg.Query.RigCode = sRigCode;
                }
                else if (LoginSession.ECrewAccess.Trim() == "sup3")
                {
                    arg.Query.Approver3 = LoginSession.EmpNo.Trim();
                    arg.Query.RigCode = sRigCode;
                }
                else
                {
                    //如果使用的是HR權限
                    //全部顯示出來讓HR挑人
                    //不指定SUP1、SUP3也不指定RIG_CODE
                }

                // Unlike the sup2 path, StartDate and EndDate are not used here.
                arg.Query.Date = ECrewSession.SystemDate.Trim();
                bFind = adpCrewEmp.Open(ref ParamDbConn, sCrewInfoTbl, arg);

                // The error is recorded, and the false in bFind is returned at the end.
                if (!bFind)
                {
                    sErrMsg = adpCrewEmp.ErrMsg;
                }
            }
            else if (LoginSession.ECrewAccess.Trim() == "sup2")
            {
                // 取得角色代碼或職稱代碼
                string sRoleCode = Lorrerex.eSolution.Adapter.EmpAdapter.GetEmpField(ref ParamDbConn, false, "", (string.IsNullOrEmpty(ECrewSession.Sup2ByRole.Trim()) ? "OCCUPATION_CODE": ECrewSession.Sup2ByRole.Trim()), LoginSession.EmpNo.Trim());
                string sRigCode = "";
                // sRoleCode above reads the column named by ECrewSession.Sup2ByRole, or
                // OCCUPATION_CODE when that setting is blank. The user's rig comes from the first
                // row of a linkage query ordered by LastestEntry.
                CrewShiftLinkageAdapter.Parameter arg = new CrewShiftLinkageAdapter.Parameter();
                arg.Query.EmpNo = LoginSession.EmpNo.Trim();
                arg.Field = CrewShiftLinkageAdapter.Field.FirstTopField;
                arg.OrderBy = CrewShiftLinkageAdapter.OrderBy.LastestEntry;

                string dtRigCode = "dtCrewShfLinkage";
                bFind = adpShfLinkage.Open(ref ParamDbConn, dtRigCode, arg);
                // A failed linkage query returns false at once, with the adapter's message in
                // ErrMsg.
                if (!bFind)
                {
                    sErrMsg = adpShfLinkage.ErrMsg;
                    return false;
                }

                DataTable dtAllLinkage = ParamDbConn.dbDataSet.Tables[dtRigCode];
                if (dtAllLinkage != null && dtAllLinkage.Rows.Count > 0)
                {
                    sRigCode = dtAllLinkage.Rows[0]["RIG_CODE"].ToString().Trim();
                }


                // If either code is blank no crew query runs, and bFind is still true from the
                // linkage lookup. The method then reports success without filling the crew table.
                if ((string.IsNullOrEmpty(sRoleCode.Trim()) || string.IsNullOrEmpty(sRigCode.Trim())))
                {
                    //如果使用者身分是Sup2，則一定需要有角色代碼。
                    //也需要有RigCode(登錄單位)來判別卡隻的範圍。
                    //不成功則不把卡隻抓出來
                }
                else
                {
                    CrewEmpCalendarAdapter.Parameter arg1 = new CrewEmpCalendarAdapter.Parameter();
                    // Both dates set gives a FromDate–ToDate range query; if either is empty, the
                    // single system date is used instead.
                    if (!string.IsNullOrEmpty(StartDate) && !string.IsNullOrEmpty(EndDate))
                    {
                        arg1.Query.FromDate = StartDate;
                        arg1.Query.ToDate = EndDate;
                    }
                    else
                    {
                        arg1.Query.Date = ECrewSession.SystemDate.Trim();
                    }
                    arg1.Query.RigCode = sRigCode.Trim();
                    // Approver2 is matched against the user's role or occupation code, not an
                    // employee number.
                    arg1.Query.Approver2 = sRoleCode.Trim();
                    bFind = adpCrewEmp.Open(ref ParamDbConn, sCrewInfoTbl, arg1);

                    if (!bFind)
                    {
                        sErrMsg = adpCrewEmp.ErrMsg;
                    }
                }
            }

            // False only when the final crew query failed; earlier failures have already returned.
            return bFind;
        }

        #endregion EmpInfo
    }
}
