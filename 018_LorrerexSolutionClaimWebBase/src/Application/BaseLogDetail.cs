/*
 * Renders claim action logs for the action named in the request's "action" key. For each matching
 * action record a two-column Key/Value grid of its detail rows is built in code and appended to
 * divMessage, followed by a line break.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Tokens;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public class BaseLogDetail : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMessage;

        protected void Page_Load(object sender, EventArgs e)
        {
            // If the "action" key is absent, the value passed through ToTrim decides the query,
            // and the query is limited to the Claim module.
            string strAction = RequestKeys["action"];

            ActionParam pmParam = new ActionParam();
            pmParam.Query.Module = "Claim";
            pmParam.Query.Action = strAction.ToTrim();

            DataTable dt = this.Handler.Get<ActionEntity>(pmParam, null);

            foreach (DataRow drv in dt.Rows)
            {
                // Each action's ID links it to its detail rows, which are fetched with one query
                // per action.
                int intActionId = drv["ID"].ToInt();

                ActionDetailParam paramActionDetail = new ActionDetailParam();
                paramActionDetail.Query.LinkId = intActionId;
                DataTable dtActionDetail = this.Handler.Get<ActionDetailEntity>(paramActionDetail, null);

                CustomGridView gv = new CustomGridView();
                gv.DataSource = dtActionDetail;
                gv.AllowPaging = false;
                gv.AddEmptyHeaders = false;

                // Columns are declared by hand, so only the NAME and VALUE fields appear even if
                // the detail table holds more.
                gv.AutoGenerateColumns = false;
                gv.SkinID = "CustomGridViewDefault";
                gv.EmptyDataText = "No Record Found.";
                gv.ShowHeader = true;
                gv.ShowFooter = true;
                gv.RowStyle.HorizontalAlign = HorizontalAlign.Center;

                gv.PagerSettings.Visible = false;
                gv.Attributes.Add("width", "100%");

                gv.Columns.Add(new BoundField() { HeaderText = "Key", DataField = "NAME" });
                gv.Columns.Add(new BoundField() { HeaderText = "Value", DataField = "VALUE" });
                gv.DataBind();

                divMessage.Controls.Add(gv);
                divMessage.Controls.Add(new Literal() { Text = "<br/>" });
            }


        }

    }
}
