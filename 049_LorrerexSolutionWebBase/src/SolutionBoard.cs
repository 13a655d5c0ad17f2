/*
 * Shows a board of module entries. On first load it reads the parameter rows in category "Module"
 * whose Value1 is "T", sorted by value in ascending order, and binds them to dlInfo.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Base
{
    public class SolutionBoard : BasePage
    {
        #region Controls

        protected HtmlForm form1;

        protected Label lblPageTitle;

        protected DataList dlInfo;

        #endregion
        #region Main Procedure

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindData();
            }
        }
        #endregion

        #region Others
        protected void BindData()
        {
            ParamHandler paramHandler = new ParamHandler(Credential);
            ParamParam paramParam = new ParamParam();

            // Only rows with category "Module" and Value1 "T" are listed.
            paramParam.Query.Category = "Module";
            paramParam.Query.Value1 = "T";
            // Rows come back sorted by value in ascending order, and the data list shows them in
            // that order.
            paramParam.OrderBy = ParamParam.OrderBys.ValueAsc;
            DataTable dtInfo = paramHandler.Get(paramParam);
            dlInfo.DataSource = dtInfo;
            dlInfo.DataBind();
        }
        #endregion

        #endregion
    }
}
