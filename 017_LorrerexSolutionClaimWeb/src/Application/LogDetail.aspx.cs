/*
 * Shows the stored key/value details of the Claim-module action log entries named by the "action"
 * request key. Each matching action row's ID is used as LinkId to fetch its detail rows. Those
 * rows are bound to a two-column Key/Value grid, which is appended to divMessage followed by a
 * line break.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;
using System.Data;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class LogDetail : BasePage
    { 
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = RequestKeys["action"];

            //Get Action
            ActionParam aparam = new ActionParam();
            aparam.Query.Module = "Claim";
            aparam.Query.Action = action.ToTrim();

            // Several matching actions produce several stacked grids, and no match leaves
            // divMessage empty.
            DataTable at = this.Handler.Get<ActionEntity>(aparam);

            //Get Action Detail
            foreach (DataRow dr in at.Rows)
            {
                // The row's ID becomes the LinkId filter, so each grid holds only that action's
                // NAME and VALUE pairs.
                int linkId = dr["ID"].ToInt();
                ActionDetailParam adparam = new ActionDetailParam();
                adparam.Query.LinkId = linkId;

                DataTable adt = this.Handler.Get<ActionDetailEntity>(adparam);

                // An action with no detail rows still renders its grid, showing "No Record Found."
                // through EmptyDataText.
                CustomGridView dtGrid = new CustomGridView();
                dtGrid.DataSource = adt;
                dtGrid.AddEmptyHeaders = false;
                dtGrid.AllowPaging = false;
                dtGrid.AutoGenerateColumns = false;
                dtGrid.SkinID = "CustomGridViewDefault";
                dtGrid.EmptyDataText = "No Record Found.";
                dtGrid.ShowHeader = true;
                dtGrid.ShowFooter = true;
                dtGrid.RowStyle.HorizontalAlign = HorizontalAlign.Center;
                dtGrid.PagerSettings.Visible = false;
                dtGrid.Attributes.Add("width", "100%");

                BoundField bfName = new BoundField();
                bfName.HeaderText = "Key";
                bfName.DataField = "NAME";
                dtGrid.Columns.Add(bfName as DataControlField);

                BoundField bfValue = new BoundField();
                bfValue.HeaderText = "Value";
                bfValue.DataField = "VALUE";
                dtGrid.Columns.Add(bfValue as DataControlField);

                dtGrid.DataBind();
                divMessage.Controls.Add(dtGrid);
                divMessage.Controls.Add(new Literal { Text = "<br/>" });
            }
        }
    }
}
