/*
 * Shows a grid of employees with their mail addresses so the user can tick recipients, then hands
 * the chosen list back to the calling page through client script. Page_Init sets up the dfMapping
 * filter before any loading happens. Page_Load seeds the hidden selection from the query string on
 * first load and rebinds the grid whenever the filter, search or sort changes. BindData builds the
 * employee query from those inputs. The row-binding handler pre-ticks rows whose address is
 * already in the hidden field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.Utils;
using System.Reflection;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseEmployeeMailList : BasePage
    {
        public string Module { get { return Credential.Module; } }
        /// <summary>
        /// Reads the token from session under a key built from the module, for example module
        /// "Leave" gives "LeaveToken"; with no module it falls back to "SignInToken". Returns null
        /// when nothing is stored.
        /// </summary>
        public BaseToken Token
        {
            get
            {
                var key = !string.IsNullOrEmpty(Module) ? Module + "Token" : "SignInToken";
                if (System.Web.HttpContext.Current.Session[key] != null)
                    return (BaseToken)System.Web.HttpContext.Current.Session[key];
                else
                    return null;
            }
        }

        /// <summary>
        /// Parses the hidden field on every read, so each call returns a new list.
        /// </summary>
        public List<String> Mails
        {
            get
            {
                if (!string.IsNullOrEmpty(hidSelected.Value))
                {
                    var value = Server.UrlDecode(hidSelected.Value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value.Split(';').Select(m => m.Trim()).ToList();
                    }                    
                }

                return null;
            }            
        }

        /// <summary>
        /// Returns null rather than an empty list when the filter has no selected employees.
        /// </summary>
        private List<String> EmpNos
        {
            get
            {
                if (dfMapping.FilterItem.EmpSelectedValues != null && dfMapping.FilterItem.EmpSelectedValues.Count > 0)
                    return dfMapping.FilterItem.EmpSelectedValues;
                else
                    return null;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            if (!this.Page.IsPostBack)
            {
                // Only the first request seeds the selection from the "mail" key; on postbacks the
                // hidden field keeps whatever the client script last wrote into it.
                hidSelected.Value = RequestKeys["mail"].ToTrim();
                dfMapping.BindData();
                BindData();                              
            }
            else
            {
                // A grouping change must refresh the employee lookup before the grid rebinds,
                // because the lookup's selection feeds EmpNos.
                if (dfMapping.IsPostBackGrouping())
                    dfMapping.BindEmpLookUp();

                if (dfMapping.IsPostBackGrouping() || dfMapping.IsPostBackEmpLookUp())
                    BindData();
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // This runs in Page_Init so dfMapping is configured before its own load logic runs.
            dfMapping.ModuleToken = ModuleToken;
            dfMapping.FlowType = Module.ToLower();
            dfMapping.MapFieldGroupingSetting = new BaseHandler(Credential).GetGrouping(ModuleToken, Module, "maillist", true);
        }

        protected void Page_Unload(object sender, EventArgs e) { }

        protected void gvEmployee_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                var chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    // The DataSource cast holds only while BindData is binding in this same
                    // request, which is the only place DataBind is called here.
                    var dt = (DataTable)gvEmployee.DataSource;
                    var mails = dt.AsEnumerable().Select(o => o["EMAIL_AC_NO"].ToTrim()).ToList();

                    // The header checkbox gets every address on the current grid page, joined with
                    // ';', the same separator that Mails splits on.
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvEmployee.ClientID + "', this, '" + string.Join(";", mails) + "')");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView)e.Row.DataItem;

                var chkRow = (CheckBox)e.Row.FindControl("chkRow");
                if (chkRow != null)
                {
                    chkRow.Attributes.Add("onclick", "CheckRow(this, '" + drv["EMAIL_AC_NO"].ToTrim() + "')");
                }
                // Rows with a blank address are never pre-ticked. Mails is parsed again for each
                // row.
                if (chkRow != null && !string.IsNullOrEmpty(drv["EMAIL_AC_NO"].ToTrim()) && Mails != null)
                {
                    if (Mails.Contains(drv["EMAIL_AC_NO"].ToTrim()))
                        chkRow.Checked = true;
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(drv["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = drv["EMP_NO"].ToTrim();
                }

                var lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(drv["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = drv["EMP_NAME"].ToTrim();
                }

                var lblMail = (Label)e.Row.FindControl("lblMail");
                if (lblMail != null && !string.IsNullOrEmpty(drv["EMAIL_AC_NO"].ToTrim()))
                {
                    lblMail.Text = drv["EMAIL_AC_NO"].ToTrim();
                }
            }
        }
        protected void gvEmployee_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e) { }

        protected void gvEmployee_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e) { }

        protected void gvEmployee_RowCancelingEdit(object sender, System.Web.UI.WebControls.GridViewCancelEditEventArgs e) { }

        protected void gvEmployee_RowUpdating(object sender, System.Web.UI.WebControls.GridViewUpdateEventArgs e) { }

        protected void gvEmployee_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e) { }

        protected void btnSearch_OnClick(object sender, System.EventArgs e)
        {
            BindData();
        }
        protected void rbtnSortBy_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            var year = Credential.Year.ToInt();
            var month = Credential.Month.ToInt();
            // Year and month come from the credential. For example, month 3 gives day 1 of month 3
            // in that year, which is passed as the termination date.
            DateTime monthStart = new DateTime(year, month, 1);

            // Only three columns are requested, and the grid binding reads exactly those names.
            var param = new EmpParam{Field = EmpParam.Fields.Email};
            param.Column.CustomField = "EMP_NO,EMP_NAME,EMAIL_AC_NO \n";

            param.Query.InEmpNo = EmpNos;
            param.Query.TerminationDate = monthStart;
            param.Query.MapFieldGrouping = dfMapping.MapFieldGrouping;

            // Only the two listed search fields apply a LIKE filter; any other dropdown value
            // leaves the text box ignored.
            switch (ddlSearch.SelectedValue)
            {
                case "EMP_NO":
                    param.Query.LikeEmpNo = txtSearch.Text.Trim();
                    break;
                case "EMP_NAME":
                    param.Query.LikeEmpName = txtSearch.Text.Trim();
                    break;
            }

            // Any other sort value leaves OrderBy at its default.
            switch (rbtnSortBy.SelectedValue)
            {
                case "EMP_NO":
                    param.OrderBy = EmpParam.OrderBys.EmpNo;
                    break;
                case "EMP_NAME":
                    param.OrderBy = EmpParam.OrderBys.EmpName;
                    break;
            }

            var dt = new EmpHandler(Credential).Get(param);

            gvEmployee.DataSource = dt;
            gvEmployee.DataBind();
        }
        private void InitControls()
        {
            // A user with no role gets an invisible page and no confirm handler.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }
            
            // The "controlid" key is encoded for JavaScript before being placed inside the quoted
            // onclick argument.
            btnConfirm.Attributes.Add("onclick", "SetMailList('" + gvEmployee.ClientID + "','" + System.Web.HttpUtility.JavaScriptStringEncode(Convert.ToString(RequestKeys["controlid"])) + "')");
        }
    }
}
