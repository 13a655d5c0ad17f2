/*
 * Lists notification mails for a module and sends the chosen ones, or, when opened with v=, runs
 * one notification batch and closes its window. OnPreInit builds the sign-in token and credential
 * from the query string before BasePage runs. On first load, BindData asks BaseNotify.NotifyBatch
 * for the mails; in preview it keeps them in session under MAILITEM and shows them in gvMail. Send
 * saves the checked row positions in session under INDEX, then btnProcess_Click sends one mail per
 * call, with hidNo and hidIndex carrying the position from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseNotification : BasePage
    {
        #region Property

        /// <summary>
        /// When neither a sign-in nor c= is present, the company comes from the DefaultCompany
        /// config key.
        /// </summary>
        private string Company
        {
            // A signed-in user's company is the session's; a batch URL, opened without a sign-in, names its own (c=).
            get { return SignInToken != null ? SignInToken.Company : !String.IsNullOrEmpty(Request["c"]) ? Request["c"] : ConfigUtil.Key("DefaultCompany"); }
        }
        private string Module
        {
            // The menu hands m= inside its encrypted query (RequestKeys); a batch URL hands it plain.
            get { var m = !String.IsNullOrEmpty(Request["m"]) ? Request["m"] : RequestKeys["m"];
                // Only the first letter is upper-cased and the rest keeps its case, so "payroll"
                // becomes "Payroll"; an empty m gives String.Empty.
                return !String.IsNullOrEmpty(m) ? m.Substring(0, 1).ToUpper() + m.Substring(1, m.Length - 1) : String.Empty; }
        }
        private bool IsExportEmailAsFile
        {
            get
            {
                bool isExport = false;
                // Only "true" in any case, with surrounding spaces allowed, turns this on; "1" or
                // "yes" leave it false.
                if(!String.IsNullOrEmpty(Request["file"])) isExport = Request["file"].ToUpper().Trim().Equals("TRUE");
                return isExport;
            }
        }
        private string Role
        {
            // The fallback applies only when r is absent, so "r=" with no value yields an empty
            // role, not "hr".
            get { return Request["r"] ?? "hr"; }
        }
        private string Value
        {
            get { return Request["v"] ?? String.Empty; }
        }
        private string Mode
        {
            get { return Request["mode"] ?? String.Empty; }
        }
        private string Skip
        {
            get { return Request["skip"] ?? String.Empty; }
        }
        /// <summary>
        /// Reads p1, p2 and so on, stopping at the first that is missing or empty, so
        /// "p1=a&amp;p2=b&amp;p4=d" gives ["a", "b"] and p4 is never reached.
        /// </summary>
        private string[] Args
        {
            get
            {
                List<string> args = new List<string>();

                int i = 0;
                while (true)
                {
                    string arg = Request[String.Format("p{0}", i + 1)];
                    if (String.IsNullOrEmpty(arg)) break;

                    args.Add(arg);
                    i++;
                }

                return args.ToArray();
            }
        }
        private bool IsPreview
        {
            // An empty or missing v means the interactive preview; any v value means a batch run.
            get { return String.IsNullOrEmpty(Value); }
        }
        /// <summary>
        /// Holds the mails from the last preview bind, and btnProcess_Click indexes it by grid row
        /// DataItemIndex, so the grid and this list must come from the same bind.
        /// </summary>
        public List<MailItem> DataItems
        {
            get { return (List<MailItem>)Session["MAILITEM"]; }
            set { if (Session["MAILITEM"] != null) Session["MAILITEM"] = value; else Session.Add("MAILITEM", value); }
        }
        /// <summary>
        /// Positions in DataItems of the rows checked when Send was pressed, walked in order by
        /// btnProcess_Click.
        /// </summary>
        private List<int> Index
        {
            get { return (List<int>)Session["INDEX"]; }
            set { if (Session["INDEX"] != null) Session["INDEX"] = value; else Session.Add("INDEX", value); }
        }
        #endregion

        #region Event
        protected override void OnPreInit(EventArgs e)
        {
            // Runs first because Module falls back to RequestKeys when m= is not in the plain
            // query.
            GetRequestKeys();
            // Without a sign-in only a batch URL (v=, the Url this page shows, as a scheduled task opens it) runs, as
            // admin for this request alone; a preview goes to sign in (BasePage).
            if (Session["SignInToken"] == null && !IsPreview)
            {
                SignInToken = new SignInToken
                {
                    LoginId = "admin",
                    Company = Company,
                    Module = Module,
                    Role = Role,
                    SolutionName = ConfigUtil.Key("SolutionName"),
                };

                Session.Add("SignInToken", SignInToken);
                Session.Add("CredentialToken", Credential);
                // Abandon only ends the session after this request finishes, so the token and
                // credential added above stay readable for the rest of the page.
                Session.Abandon();
            }
            else if (Session["SignInToken"] != null)
            {
                // Each request with a session overwrites module, role and company from the current
                // query, so a request without r= switches the role back to "hr".
                SignInToken = (SignInToken)(Session["SignInToken"]);
                SignInToken.Module = Module;
                SignInToken.Role = Role;
                SignInToken.Company = Company;

                Credential.Module = Module;
                Credential.Role = Role;
                Credential.Company = Company;
                Credential.Language = "En";
            }

            // Called last so BasePage's pre-init sees the token and credential set here.
            base.OnPreInit(e);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Fills the value list before binding, so BindData picks up the list's first value
                // as the selected one.
                if(IsPreview) FillDdlValue();
                BindData();
            }
        }
        protected void Page_Unload(object sender, EventArgs e)
        {

        }
        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }
        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                CheckBox chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    // The header checkbox calls the page script with the grid's client id, so it
                    // can find the row checkboxes.
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvMail.ClientID + "', this)");
                }
            }
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var record = (MailItem)e.Row.DataItem;

                var btnDetail = (ImageButton)e.Row.FindControl("btnDetail");
                if (btnDetail != null)
                {
                    // The detail dialog gets the row's position in DataItems, AES-encrypted; row 3
                    // sends the encrypted form of "index=3".
                    var crit = "index=" + e.Row.DataItemIndex;
                    crit = EncryptUtil.AesEncrypt(crit);

                    btnDetail.ImageUrl = "Images/email.png";
                    btnDetail.OnClientClick = "OpenDetailDialog('" + crit + "');return false;";
                }

                Label lblSubject = (Label)e.Row.FindControl("lblSubject");
                // Each label is set only when its field is non-empty, so an empty field leaves
                // whatever text the template gives it.
                if (lblSubject != null && !String.IsNullOrEmpty(record.Subject))
                {
                    lblSubject.Text = record.Subject;
                }
                Label lblFrom = (Label)e.Row.FindControl("lblFrom");
                if (lblFrom != null && !String.IsNullOrEmpty(record.From))
                {
                    lblFrom.Text = record.From;
                }
                Label lblTo = (Label)e.Row.FindControl("lblTo");
                if (lblTo != null && !String.IsNullOrEmpty(record.To))
                {
                    lblTo.Text = record.To;
                }

                Label lblCc = (Label)e.Row.FindControl("lblCc");
                if (lblCc != null && !String.IsNullOrEmpty(record.Cc))
                {
                    lblCc.Text = record.Cc;
                }
                Label lblBcc = (Label)e.Row.FindControl("lblBcc");
                if (lblBcc != null && !String.IsNullOrEmpty(record.Bcc))
                {
                    lblBcc.Text = record.Bcc;
                }
            }
        }
        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }
        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }
        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }
        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
        protected void btnSend_Click(object sender, EventArgs e)
        {
            List<int> selects = gvMail.Rows.Cast<GridViewRow>()
                                       .Select(row => new { row = row, cb = (CheckBox)row.Cells[0].FindControl("chkRow") })
                                       .Where(r => r.cb.Checked)
                                       .Select(r => r.row.DataItemIndex)
                                       .ToList();
            var index = new List<int>();
            foreach (GridViewRow rowItem in gvMail.Rows)
            {
                var cbItem = (CheckBox)rowItem.FindControl("chkRow");
                if (cbItem != null && cbItem.Checked) index.Add(rowItem.DataItemIndex);
            }
            // Saved to session because the later process calls read positions from Index, not from
            // the grid.
            Index = index;
            if (selects.Count > 0)
            {
                // hidProcess "1" marks sending in progress, hidNo is the position within Index,
                // and hidIndex is the DataItems position of the mail to send; checked rows 2 and 5
                // give Index [2, 5] and hidIndex "2".
                hidProcess.Value = "1";
                hidNo.Value = "0";

                hidIndex.Value = Index[0].ToString();
                // Sends the first selected mail in this same request.
                btnProcess_Click(null, null);
            }
            else lblErrorMsg.Text = string.Format(Messages.Alert.RequireSelect, "a record");
        }
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            List<int> selects = gvMail.Rows.Cast<GridViewRow>()
                                              .Select(row => new { row = row, cb = (CheckBox)row.Cells[0].FindControl("chkRow") })
                                              .Where(r => r.cb.Checked)
                                              .Select(r => r.row.DataItemIndex)
                                              .ToList();
            // index is the position within Index, while item is the DataItems row that gets sent.
            var index = hidNo.Value.ToInt();
            var item =hidIndex.Value.ToInt();
            var count = Index != null ? Index.Count : 0;
            var percent=0;
            if (index<count)
            {
                var mail = new BaseNotify(Credential);
                // A mail that already carries an Id is flagged as a resend.
                DataItems[item].LogResent = DataItems[item].Id.HasValue;
                mail.Send(Credential, DataItems[item]);
                // Percent uses the DataItems position over count minus one; with Index [0, 1, 2],
                // sending item 1 gives 1 / 2 * 100 = 50.
                percent = (int)Math.Round((Convert.ToDouble(item) / Convert.ToDouble(count - 1)) * 100, 2);
                if (!String.IsNullOrEmpty(mail.ErrMsg))
                {
                    // On failure sending stops and hidNo is not advanced, so it still points at
                    // the mail that failed.
                    hidProcess.Value = "0";
                    lblProgressBar.Text = "";
                    lblErrorMsg.Text = mail.ErrMsg;
                }
                else
                {
                    index = index + 1;
                    hidNo.Value = index.ToString();
                    // Past the last selection hidIndex is emptied; the next call then finds index
                    // equal to count and reports completion.
                    hidIndex.Value = index < Index.Count ? Index[index].ToString() : string.Empty;
                    lblProgressBar.Text = percent.ToString()+"%";
                    lblErrorMsg.Text = "";
                }
            }
            else
            {
                hidProcess.Value = "0";
                lblProgressBar.Text = "";
                lblErrorMsg.Text = "Mail has been sent.";
                percent = 100;
            }
            // The bar width is set on every call, including the error and completion cases.
            divProgressBar.Style["width"] = percent.ToString() + "%";
        }
        protected void ddlValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region Method
        public void BindData()
        {
            BaseNotify mail = new BaseNotify(Credential);
            try
            {
                var crit = new StringBuilder();
                // The shown batch URL always has r=hr, takes module and company from the
                // credential, and adds mode only when one is chosen.
                crit.Append("r=hr");
                crit.Append("&m=" + Credential.Module);
                crit.Append("&c=" + Credential.Company);
                crit.Append("&v=" + ddlValue.SelectedValue);
                if(!String.IsNullOrEmpty(ddlMode.SelectedValue)) crit.Append("&mode=" + ddlMode.SelectedValue);
                

                // The current query is cut from the absolute URL before the batch query is
                // appended.
                lblUrl.Text = HttpContext.Current.Request.Url.AbsoluteUri.Replace(HttpContext.Current.Request.Url.Query, "") + "?" + crit;

                // A preview takes mode and value from the dropdowns; a batch run takes them from
                // the mode= and v= parameters.
                var mode = IsPreview ? ddlMode.SelectedValue : Mode;
                var value = IsPreview ? ddlValue.SelectedValue : Value;
                var param = new NotifyItem
                {
                    Mode = mode,
                    ExportFile = IsExportEmailAsFile,
                    MailSkip = Skip,
                };

                var list = new List<MailItem>();
                // The list is handed in empty and is what the grid shows afterward; the current
                // URL and the preview flag are passed along too.
                mail.NotifyBatch(Credential, param, Role, value, Args, HttpContext.Current.Request.Url.AbsoluteUri, IsPreview, list);
                if (IsPreview)
                {
                    // The same list goes to session, so later Send and process postbacks resolve
                    // rows by DataItemIndex.
                    gvMail.DataSource = DataItems = list;
                    gvMail.DataBind();

                    lblErrorMsg.Text = !String.IsNullOrEmpty(mail.ErrMsg) ? mail.ErrMsg : "";
                }
                else
                {
                    if (!String.IsNullOrEmpty(mail.ErrMsg))
                    {
                        lblErrorMsg.Text = mail.ErrMsg;
                        // Both scripts use the same type and key, so only the first one registered
                        // takes effect: on error the window stays open five seconds to show the
                        // message, otherwise it closes at once.
                        ScriptManager.RegisterClientScriptBlock(Page, GetType(), "myCloseScript", "window.open('', '_self', '');setTimeout(function(){self.close();},5000);", true);
                    }

                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), "myCloseScript", "window.open('', '_self', '');setTimeout(function(){self.close();});", true);
                }
            }
            catch (Exception e)
            {
                // Shows the exception text joined with any message BaseNotify recorded before it
                // failed.
                var message = e.Message + " && " + mail.ErrMsg;
                lblErrorMsg.Text = message;
            }
        }

        private void FillDdlValue()
        {
            try
            {
                // Asks for the Value field of notification records for the credential's module.
                var param = new NotifyParam { Field = NotifyParam.Fields.Value, Query = { Module = Credential.Module } };
                var handler = new BaseHandler(Credential);
                var source = handler.Get<NotifyEntity>(param);

                ddlValue.Items.Clear();
                // With no rows the dropdown stays empty, so BindData then uses an empty value.
                if (source == null || source.Rows.Count == 0) return;

                // Each trimmed VALUE becomes an item whose text and value are the same.
                foreach (DataRow row in source.Rows) ddlValue.Items.Add(new ListItem(row["VALUE"].ToTrim()));
            }
            catch (Exception)
            {

            }
            
        }
        #endregion
    }
}
