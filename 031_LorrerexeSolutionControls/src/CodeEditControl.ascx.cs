/*
 * Hosts a CustomGridView together with Page_Load, RowCancelingEdit and RowDataBound handlers whose
 * bodies add no behaviour of their own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.Controls
{
    public class CodeEditControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Grid content comes from its markup or from code that binds it.
        /// </summary>
        protected CustomGridView clGridView;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        
    }
}
