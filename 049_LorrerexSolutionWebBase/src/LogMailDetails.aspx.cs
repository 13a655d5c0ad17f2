/*
 * Shows one logged email, picked by the id key in RequestKeys, and lets the user send it again.
 * BindData loads the MailLogEntity row and keeps the raw body in hidBody for resending. It builds
 * a separate display copy that turns links into spans, removes script-like elements, event
 * attributes and javascript: or vbscript: URLs, and replaces the cid image reference with an
 * inline base64 image. Resend builds a MailItem from the displayed fields and the stored image. On
 * success it stamps the log row with a status and time, then rebinds to show the resend date.
 */
using System;
using System.Text.RegularExpressions;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseLogMailDetails : BasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblFrom;

        protected global::System.Web.UI.WebControls.Label valFrom;

        protected global::System.Web.UI.WebControls.Label lblTo;

        protected global::System.Web.UI.WebControls.Label valTo;

        protected global::System.Web.UI.WebControls.Label lblCc;

        protected global::System.Web.UI.WebControls.Label valCc;

        protected global::System.Web.UI.WebControls.Label lblSubject;

        protected global::System.Web.UI.WebControls.Label valSubject;

        protected global::System.Web.UI.WebControls.Label valBody;

        protected global::System.Web.UI.WebControls.Label hidBody;

        protected global::System.Web.UI.WebControls.HiddenField hidImageContent;

        protected global::System.Web.UI.WebControls.HiddenField hidImageId;
        
        protected global::System.Web.UI.WebControls.Button btnReSend;

        protected global::System.Web.UI.WebControls.Label lblResendDate;

        protected global::System.Web.UI.WebControls.Label valResendDate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvErr;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.BindData();
            }
        }

        /// <summary>
        /// The sender and receiver come from labels filled by BindData and kept across the postback
        /// by view state; if either is blank, the reason goes into dvErr and nothing is sent.
        /// </summary>
        protected void btnReSend_Click(object sender, System.EventArgs e)
        {
            this.dvErr.InnerText = "";
            if (string.IsNullOrEmpty(this.valFrom.Text.Trim()))
            {
                this.dvErr.InnerText = "Sender's email address is missing.";
                return;
            }
            if (string.IsNullOrEmpty(this.valTo.Text.Trim()))
            {
                this.dvErr.InnerText = "Receiver's email address is missing.";
                return;
            }

            MailManager manager = new MailManager(base.Credential);

            var item = new MailItem
            {
                From = this.valFrom.Text.Trim(),
                To = this.valTo.Text.Trim(),
                Cc = this.valCc.Text.Trim(),
                Subject = this.valSubject.Text.Trim(),
                Body = this.hidBody.Text.Trim()
            };

            // The item goes out with EnableLogging off; on success the existing log row is updated
            // below.
            item.EnableLogging = false;
            item.ImageContent = this.hidImageContent.Value.Trim();
            item.ImageContentId = this.hidImageId.Value.Trim();

            var success = manager.Send(item);

            if (success == true)
            {
                // Only Id, ResentStatus and ResentDateTime are set. A positive update count
                // triggers a rebind so the new resend date appears; zero leaves the page as it
                // was.
                MailLogEntity entity = new MailLogEntity
                {
                    Id = int.Parse(this.RequestKeys["id"]),
                    ResentStatus = "Success",
                    ResentDateTime = System.DateTime.Now
                };

                int recordCount = new BaseHandler(Credential).Update<MailLogEntity>(entity, null, false);

                if (recordCount > 0)
                {
                    this.BindData();
                }
            }
            else
            {
                this.dvErr.InnerText = manager.Message;
            }
        }

        private void BindData()
        {

            // The resend date label starts hidden on every bind and is shown only when the row has
            // a RESENT_DATETIME.
            this.lblResendDate.Visible = false;

            // A missing or blank id hides the resend button and leaves every field empty.
            if (!RequestKeys.ContainsKey("id") || string.IsNullOrEmpty(this.RequestKeys["id"].Trim()))
            {
                this.btnReSend.Visible = false;
            }
            else
            {
                var param = new MailLogParam();
                param.Query.Id = int.Parse(this.RequestKeys["id"]);
                var dt = new BaseHandler(Credential).Get<MailLogEntity>(param, null);

                if (dt != null && dt.Rows.Count > 0)
                {
                    this.valFrom.Text = dt.Rows[0]["FROM"].ToString().Trim();
                    this.valTo.Text = dt.Rows[0]["TO"].ToString().Trim();

                    var html = dt.Rows[0]["BODY"].ToString().Trim();

                    // hidBody keeps the unaltered body, so a resend sends the original markup and
                    // not the filtered display copy.
                    this.hidBody.Text = html;

                    // Anchors become spans so preview links cannot be followed. Only "<a " and "<A
                    // " followed by a space are matched, so <a href=x> becomes <span href=x>.
                    html = html.Replace("<a ", "<span ").Replace("<A ", "<span ").Replace("</a>", "</span>").Replace("</A>", "</span>");

                    // Drops a hidden __VIEWSTATE input captured in the stored body, which would
                    // otherwise end up inside this page's own form.
                    html = Regex.Replace(html, "<input[^>]*id=\"(__VIEWSTATE)\"[^>]*>", string.Empty, RegexOptions.IgnoreCase);

                    // The first pass deletes whole script, iframe, object, embed, applet and
                    // noscript elements with their content; \1 makes the closing tag match the
                    // opening name. The second pass removes any leftover opening or closing tags
                    // of those elements, plus frame, frameset and base.
                    html = Regex.Replace(html, @"<(script|iframe|object|embed|applet|noscript)\b[^>]*>[\s\S]*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase);
                    html = Regex.Replace(html, @"</?(script|iframe|object|embed|applet|noscript|frame|frameset|base)\b[^>]*>", string.Empty, RegexOptions.IgnoreCase);
                    // Removes on* attributes whether the value is double-quoted, single-quoted or
                    // bare, for example ' onclick="x()"'.
                    html = Regex.Replace(html, @"\s+on[a-z]+\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", string.Empty, RegexOptions.IgnoreCase);
                    // Keeps the attribute and its quote but swaps a javascript: or vbscript:
                    // scheme for #, so href="javascript:go()" becomes href="#go()".
                    html = Regex.Replace(html, @"(href|src|action|formaction|xlink:href)\s*=\s*([""']?)\s*(javascript|vbscript):", "$1=$2#", RegexOptions.IgnoreCase);

                    this.valSubject.Text = dt.Rows[0]["SUBJECT"].ToString().Trim();
                    this.valCc.Text = dt.Rows[0]["CC"].ToString().Trim();

                    this.hidImageContent.Value = dt.Rows[0]["IMAGE"].ToString().Trim();
                    this.hidImageId.Value = dt.Rows[0]["IMAGE_ID"].ToString().Trim();

                    // Runs only when both image content and id exist. For id img1, every cid:img1
                    // becomes data:image/png;base64,<content>, always labelled as PNG.
                    if (!string.IsNullOrEmpty(this.hidImageContent.Value.Trim()) && !string.IsNullOrEmpty(this.hidImageId.Value.Trim()))
                    {
                        var cid = "cid:" + this.hidImageId.Value.Trim();
                        var base64 = "data:image/png;base64," + this.hidImageContent.Value.Trim();
                        html = html.Replace(cid, base64);
                    }

                    // A Label writes its Text unencoded, so the filtered markup is displayed as
                    // HTML.
                    this.valBody.Text = html;

                    if (!string.IsNullOrEmpty(dt.Rows[0]["RESENT_DATETIME"].ToString().Trim()))
                    {
                        this.lblResendDate.Visible = true;
                        this.valResendDate.Visible = true;

                        // Parsed in the server culture and shown as dd/MM/yyyy with 12-hour time,
                        // so 14:05:09 shows as 02:05:09 PM. Text that does not parse is shown
                        // trimmed, as stored.
                        try
                        {
                            DateTime d = DateTime.Parse(dt.Rows[0]["RESENT_DATETIME"].ToString());
                            this.valResendDate.Text = d.ToString("dd/MM/yyyy hh:mm:ss tt");
                        }
                        catch
                        {
                            this.valResendDate.Text = dt.Rows[0]["RESENT_DATETIME"].ToString().Trim();
                        }

                    }

                }
            }
        }



    }


}
