/*
 * Shows the detail rows of one audit record. On first load it reads the id key from RequestKeys,
 * parses it with int.Parse, and binds the RecordDetailEntity rows whose LinkId equals it to
 * gvAuditDTL, hiding the grid when the result is null. With no id nothing is bound, and an id that
 * is not a number makes int.Parse throw.
 */
using System;
using System.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseLogAuditDetails : BasePage
    {
        protected global::System.Web.UI.WebControls.GridView gvAuditDTL;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                string id = RequestKeys["id"];
                if (!string.IsNullOrEmpty(id))
                {
                    var data = GetAuditDetails(int.Parse(id));

                    gvAuditDTL.Visible = data != null;
                    gvAuditDTL.DataSource = data;
                    gvAuditDTL.DataBind();
                }
            }
        }

        private DataTable GetAuditDetails(int id)
        {
            RecordDetailParam param = new RecordDetailParam();

            param.Query.LinkId = id;

            var data = new BaseHandler(Credential).Get<RecordDetailEntity>(param, null);

            return data;

        }




    }
}
