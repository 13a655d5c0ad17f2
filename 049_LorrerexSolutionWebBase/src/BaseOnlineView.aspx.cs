/*
 * Shows when the application started, the managed memory in use, and the online-user table kept in
 * Application state, with a Delete command to remove a user's entry. BindData and the row command
 * both derive the same Application key: the SqlDatabase setting when ConnectionType is "SQL",
 * otherwise the signed-in company. Data is bound only on the first request and again after each
 * removal.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Base
{
    [RoleAttribute("ADMIN")]
    public class BaseOnlineView : BasePage
    {
        protected Label lblAppStartOn;
        protected Label lblMemory;
        protected GridView gvOnlineUser;

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControl();
                BindData();
            }
        }

        private void InitControl()
        {
            // The start time is shown only when the Application entry exists.
            if (Application["App_Start_On"] != null)
            {
                DateTime T = Extensions.ToDateTime(Application["App_Start_On"]);
                lblAppStartOn.Text = T.ToString();
            }

            // Passing false reads the byte count without forcing a garbage collection, and it is
            // shown unformatted.
            long nBytesConsumed = GC.GetTotalMemory(false);
            lblMemory.Text = nBytesConsumed.ToString();
        }

        private void BindData()
        {
            var connType = ConfigUtil.Key("ConnectionType");
            var key = connType == "SQL" ? ConfigUtil.Key("SqlDatabase") : this.SignInToken.Company;
            // If no table is stored under the key, the grid is left unbound.
            if (HttpContext.Current.Application[key] != null)
            {
                var dt = HttpContext.Current.Application[key] as DataTable;
                // A copy is bound so the shared application table is never bound itself. This
                // version's table has no SessionId column: its session key is SystemId (cell 4).
                var view = dt.Copy();
                gvOnlineUser.DataSource = view;
                gvOnlineUser.DataBind();
            }
        }
        protected void gvOnlineUser_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            var command = e.CommandName;
            switch (command)
            {
                case "Delete":
                    // The row is reached through the clicked ImageButton's naming container. Cell
                    // indexes follow the grid's column order, so reordering columns changes what
                    // is read here.
                    var row = (e.CommandSource as ImageButton).NamingContainer as GridViewRow;
                    var userId = row.Cells[1].Text.ToTrim();
                    var sessId = row.Cells[4].Text.ToTrim();

                    var connType = ConfigUtil.Key("ConnectionType");
                    var key = connType == "SQL" ? ConfigUtil.Key("SqlDatabase") : this.SignInToken.Company;

                    var utl = new OnlineUserUtil(key, "");

                    // Rebinding after removal reloads the table so the deleted entry no longer
                    // appears.
                    utl.RemoveUser(userId, sessId);
                    BindData();
                    break;
            }
        }
        /// <summary>
        /// GridView raises RowDeleting for a "Delete" command and throws if no handler is attached,
        /// so this empty handler must stay.
        /// </summary>
        protected void gvOnlineUser_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }
    }
}
