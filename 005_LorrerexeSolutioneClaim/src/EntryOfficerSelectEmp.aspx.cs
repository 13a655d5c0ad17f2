/*
 * Lets the logged-in employee pick an entry officer in a popup page. On first load it fills the
 * drop-down from the database. On the button click it sends a startup script that closes the
 * parent's fancybox, passes the chosen value to the parent's setValue and submits the parent form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.WebUtil;

using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class EntryOfficerSelectEmp : FrontEndBasePage
    {
        #region Properties

        private LoginToken tokenLogin
        {
            // Yields null when the session has no LoginToken entry or it holds another type.
            get { return Session["LoginToken"] as LoginToken; }
        }

        #endregion

        #region Events

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // OpenDB must run before InitialControl, which queries through DbConn.
                base.OpenDB();
                InitialControl();
                base.CloseDB();
            }
        }

        #endregion

        #region Method

        protected void InitialControl()
        {
            // 增加下拉選單 : 作業員工編號
            DataTable dtEntryEmp = GetEntryOfficerList(ref DbConn, tokenLogin.EmpNo);

            // A null or empty result leaves the drop-down unbound.
            if (dtEntryEmp != null && dtEntryEmp.Rows.Count > 0)
            {
                ddlEntryEmpNo.DataSource = dtEntryEmp;
                ddlEntryEmpNo.DataBind();
            }
        }

        #endregion

        #region Buttons

        protected void btnProceedEntryOfficer_Click(object sender, EventArgs e)
        {
            CloseFancy();
        }

        #endregion

        #region Scripts

        protected void CloseFancy()
        {
            // The key check keeps the script from being added twice in one request.
            if (!base.Page.ClientScript.IsClientScriptBlockRegistered("CloseFancy"))
            {
                string strScript;
                // The value is JavaScript-string-encoded so any quote in it cannot end the quoted
                // argument early.
                strScript = @"parent.$.fancybox.close();
                                      parent.setValue('" + HttpUtility.JavaScriptStringEncode(ddlEntryEmpNo.SelectedValue.Trim()) + @"'); 
                                      parent.SubmitForm(); ";

                ScriptManager.RegisterStartupScript(this.Page,
                    typeof(Page),
                    "CloseFancy",
                    strScript, true);
            }
        }

        #endregion


    }
}
