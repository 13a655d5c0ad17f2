/*
 * Lets users holding the ADMIN role attribute list employees, generate authenticator keys for
 * checked rows and mail each checked employee their key. BindData loads the employee list,
 * narrowed by ddlFilter to those with or without a key, and shows a QR button on rows that have a
 * QR image path. Generation goes through GoogleAuthenticator by employee number and then rebinds
 * so the new keys appear. Sending reads the keys and QR paths from the bound grid, so a key has to
 * be generated and shown before it can be sent.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Misc._2FA;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseGKey : BasePage
    {
        protected Label lblFilterType;
        protected DropDownList ddlFilter;
        protected BaseUiDialog uiDialog;
        protected GridView gv;
        protected Button btnGenerate;
        protected Button btnSendEmail;

        /// <summary>
        /// Values of ddlFilter: "1" lists employees that already have a key and "2" those without;
        /// any other value applies neither filter.
        /// </summary>
        private const string GeneratedRecords = "1";
        private const string NonGeneratedRecords = "2";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.BindData();
            }
        }
        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            GoogleAuthenticator ga = new GoogleAuthenticator(Credential);
            foreach (GridViewRow gvr in gv.Rows)
            {
                CheckBox chk = (CheckBox)gvr.FindControl("chkId");
                Label lblEmpNo = (Label)gvr.FindControl("lblEmpNo");
                Label lblEmail = (Label)gvr.FindControl("lblEmail");
                Label lblKey = (Label)gvr.FindControl("lblKey");
                HiddenField hidId = (HiddenField)gvr.FindControl("hidId");
                // Only checked rows get a key, identified by the employee number shown in the row.
                if (chk.Checked)
                    ga.GenerateKey(lblEmpNo.Text.Trim());
            }
            this.BindData();
        }
        protected void btnSendEmail_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow gvr in gv.Rows)
            {
                CheckBox chk = (CheckBox)gvr.FindControl("chkId");
                Label lblEmpNo = (Label)gvr.FindControl("lblEmpNo");
                Label lblEmail = (Label)gvr.FindControl("lblEmail");
                Label lblKey = (Label)gvr.FindControl("lblKey");
                HiddenField hidId = (HiddenField)gvr.FindControl("hidId");
                Label lblCompany = (Label)gvr.FindControl("lblCompany");
                HiddenField hidQrImgPath = (HiddenField)gvr.FindControl("hidQrImage");

                
                // Checked rows without a key are skipped, since there is nothing to send.
                if (chk.Checked && !string.IsNullOrEmpty(lblKey.Text.Trim()))
                {
                    string qrImageHtml = "";
                    // With a stored path the QR image is embedded as an img tag pointing at it;
                    // otherwise the message gets an empty string.
                    if (!string.IsNullOrEmpty(hidQrImgPath.Value.Trim()))
                        qrImageHtml = "<img src='" + hidQrImgPath.Value.Trim() + "' />";
                    // The employee number is passed both as the employee and as the account name.
                    Notify(lblKey.Text.Trim(), lblEmpNo.Text.Trim(), lblEmpNo.Text.Trim(), qrImageHtml);
                }
            }
        }

        /// <summary>
        /// Builds a notification item for the "GKey" template and returns the result of
        /// SentGKey.Notify.
        /// </summary>
        public ResultItem Notify(string key, string empNo, string account, string qrImageHtml)
        {
            SentGKey sentGKey = new SentGKey(Credential);
            GKeyItem item = new GKeyItem()
            {
                TemplateId = "GKey",
                EmpNo = empNo,
                Key = key,
                Account = account,
                QrImageHtml = qrImageHtml
            };
            ResultItem success = sentGKey.Notify(item);
            return success;
        }
        private void BindData()
        {
            //Load employee list
            IntPassParam param = new IntPassParam() { OrderBy = IntPassParam.OrderBys.EMP_NO };
            param.JoinType = IntPassParam.JoinTypes.EMP;
            param.Emp = new EmpItem() { TerminationDate = DateTime.Now };
            if (ddlFilter.SelectedValue.Trim().Equals(NonGeneratedRecords))
                param.Query.GetEmptyGKey = true;
            else if (ddlFilter.SelectedValue.Trim().Equals(GeneratedRecords))
                param.Query.GetGotGKey = true;
            IntPassHandler handler = new IntPassHandler(Credential);
            DataTable dtSource = handler.Get(param);
            gv.DataSource = dtSource;
            gv.DataBind();

            // Only rows with a stored QR path get a visible button; its click opens the image
            // through the client-side OpenQRImage function, and "return false" stops the postback.
            foreach (GridViewRow gvr in gv.Rows)
            {
                WebControl btn = (WebControl)gvr.FindControl("imgQr");
                HiddenField hid = (HiddenField)gvr.FindControl("hidQrImage");
                if (!string.IsNullOrEmpty(hid.Value.Trim()))
                {
                    btn.Attributes.Add("onclick", "javascript:OpenQRImage('" + hid.Value.Trim() + "'); return false;");
                    btn.Visible = true;
                }
            }
        }
    }
}
