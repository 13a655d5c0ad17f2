/*
 * Admin-only page that shows one SMS log entry. On first load it reads the id request key, fetches
 * the row through SmsLogHandler and fills the from, to and body labels.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Web.Base
{
    [RoleAttribute("ADMIN")]
    public partial class BaseLogSmsDetail : BasePage
    {
        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        private void BindData()
        {
            string id = "";

            // A missing or blank id leaves the labels empty. The id must be numeric, since
            // int.Parse throws on any other text.
            if ((RequestKeys.ContainsKey("id")) && !string.IsNullOrEmpty(RequestKeys["id"].Trim()))
                id = RequestKeys["id"];

            if (string.IsNullOrEmpty(id))
                return;

            SmsLogParam param = new SmsLogParam();
            param.Query.Id = int.Parse(id);

            SmsLogHandler handler = new SmsLogHandler(Credential);
            DataTable dt = handler.Get(param);

            // Only the first returned row is shown.
            if (dt != null && dt.Rows.Count > 0)
            {
                valFrom.Text = dt.Rows[0]["FROM"].ToString().Trim();
                valTo.Text = dt.Rows[0]["TO"].ToString().Trim();

                string body = dt.Rows[0]["BODY"].ToString().Trim();

                // hidBody keeps the trimmed body as it was before the link and view-state rewrites
                // below.
                hidBody.Text = body;

                // Anchors in either letter case become spans, and any input tag with id
                // __VIEWSTATE is removed case-insensitively.
                body = body.Replace("<a ", "<span ").Replace("<A ", "<span ").Replace("</a>", "</span>").Replace("</A>", "</span>");
                body = System.Text.RegularExpressions.Regex.Replace(body, "<input[^>]*id=\"(__VIEWSTATE)\"[^>]*>", String.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                // An SMS body is plain text (as the sms_message setting sends it): it is shown as text, not read as markup.
                valBody.Text = HttpUtility.HtmlEncode(body);
            }
        }
    }
}
