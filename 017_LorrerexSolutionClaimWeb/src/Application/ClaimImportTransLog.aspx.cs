/*
 * Lists claim import runs recorded in the action log and lets hr and admin users look into each
 * one. Page_Load runs InitControls and then hides the page for any other role; every postback
 * handler returns early on a hidden page. BindData fetches Claim-module actions between the two
 * picked dates, keeps those whose ACTION contains "Import Trans", and binds one distinct row per
 * user, date and action. gvLog_RowDataBound reads the time and the outcome from the ACTION text.
 * gvLog_RowCommand then either exports a successful run's transactions to Excel or opens a message
 * dialog for a failed run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Misc;
using System.Data;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using ArrayList = System.Collections.ArrayList;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.Utils;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimImportTransLog : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Role is matched exactly, so only the values "hr" and "admin" reach the grid. An
            // empty role was already hidden by InitControls.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    // Binding only on the first request leaves the grid to view state on
                    // postbacks, where btnQuery_Click rebinds it with the current dates.
                    if (!IsPostBack)
                        BindData();
                    break;
                default :
                    Page.Visible = false;
                    break;
            }

        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvLog_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Page_Load has already run by now, so a role that hid the page can't start an export
            // or a dialog through a postback.
            if (!Page.Visible) return;
            Object id = e.CommandArgument;
            String action;
            switch (e.CommandName)
            {
                case "Detail":
                    // CommandArgument holds the full ACTION text that gvLog_RowDataBound set.
                    action = id == null ? null : id.ToString();

                    MedicalParam param = new MedicalParam();
                    param.Field = MedicalParam.Fields.LOG_DETAIL;
                    // The ACTION text, passed through ToTrimUp, becomes the ProcessState filter
                    // for the LOG_DETAIL query.
                    param.Query.ProcessState = action.ToTrimUp();
                    DataTable dt = this.Handler.Get<MedicalEntity>(param);

                    // The grid is built in code and isn't added to the page here; it is handed to
                    // ExportGridViewToExcel. Its columns are set explicitly because
                    // AutoGenerateColumns is off.
                    CustomGridView dtGrid = new CustomGridView();
                    dtGrid.DataSource = dt;
                    dtGrid.AddEmptyHeaders = false;
                    dtGrid.AllowPaging = false;
                    dtGrid.AutoGenerateColumns = false;
                    dtGrid.RowStyle.HorizontalAlign = HorizontalAlign.Center;
                    dtGrid.PagerSettings.Visible = false;
                    dtGrid.Attributes.Add("width", "100%");

                    dtGrid.Columns.Add(new BoundField { HeaderText = "Employee No", DataField = "EMPCODE" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Employee Name", DataField = "EMP_NAME" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Claim Code", DataField = "MEDICAL_CODE" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Sub Claim", DataField = "SUBCODE" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Transaction No", DataField = "TRANS_NO" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Receipt Date", DataField = "MEDICAL_DATE", DataFormatString = "{0:dd/MM/yyyy}" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Receipt No", DataField = "BILL_NO" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Receipt Amount", DataField = "RECEIPT_AMOUNT", DataFormatString = "{0:#,##0.00}" });
                    dtGrid.Columns.Add(new BoundField { HeaderText = "Claimable Amount", DataField = "EMPLOYER_AMOUNT", DataFormatString = "{0:#,##0.00}" });
                    // This column appears only when ClaimToken.EnableExceedEntitlement is set, so
                    // the export has nine or ten columns.
                    if(ClaimToken.EnableExceedEntitlement)
                        dtGrid.Columns.Add(new BoundField { HeaderText = "Exceeded Amount", DataField = "EXCEEDED_AMOUNT", DataFormatString = "{0:#,##0.00}" });

                    dtGrid.DataBind();
                    PageUtil.ExportGridViewToExcel("LogTrans.xls", dtGrid, null, null, Credential.Company, "Import Trans Log");
                    break;
                case "Message":

                    action = id == null ? null : id.ToString();

                    // The dialog gets the AES-encrypted "action=" plus ACTION string, the same key
                    // name that LogDetail reads from RequestKeys.
                    this.ClientScript.RegisterStartupScript(typeof(ClaimImportTransLog), "OpenMessageDialog",
                        "<script>OpenMessageDialog('" + Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("action=" + action) + "');</script>");
                    break;
                default:
                    break;
            }
        }

        protected void gvLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each field below is filled only when its control exists and the column value is
                // non-empty. A blank ACTION therefore leaves time, status and both buttons at
                // their markup defaults.
                DataRowView drv = (DataRowView)e.Row.DataItem;

                //UserId
                Label lblUserId = (Label)e.Row.FindControl("lblUserId");
                if (lblUserId != null && !string.IsNullOrEmpty(drv["USER_ID"].ToTrim()))
                {
                    lblUserId.Text = drv["USER_ID"].ToTrim();
                }

                //Date
                Label lblDate = (Label)e.Row.FindControl("lblDate");
                if (lblDate != null && !string.IsNullOrEmpty(drv["DATE"].ToTrim()))
                {
                    lblDate.Text = drv["DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                //Time
                Label lblTime = (Label)e.Row.FindControl("lblTime");

                if (lblTime != null && !string.IsNullOrEmpty(drv["ACTION"].ToTrim()))
                {
                    // The code expects ACTION to be "Import Trans" followed by a yyyyMMddHHmmss
                    // stamp, with a trailing "R" on failed runs. Removing both leaves the 14
                    // digits, so a stamp ending in 143000 shows as 14:30. Text in any other shape
                    // makes ParseExact throw.
                    var actionDate = drv["ACTION"].ToTrim().Replace("Import Trans", "").Replace("R", "").Trim();
                    var tranDate = DateTime.ParseExact(actionDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    var time = tranDate.ToString("HH:mm");
                    lblTime.Text = time;
                }

                //status
                Label lblStatus = (Label)e.Row.FindControl("lblStatus");
                if (lblStatus != null && !string.IsNullOrEmpty(drv["ACTION"].ToTrim()))
                {
                    // The trailing "R" is the only failure marker. It sets Fail here, and below it
                    // shows the Message button in place of Detail, so a row with an ACTION offers
                    // just one of the two.
                    lblStatus.Text = drv["ACTION"].ToTrim().EndsWith("R") ? "Fail" : "Success";
                }

                //Detail
                Button btnDetail = (Button)e.Row.FindControl("btnDetail");
                if (btnDetail != null && !string.IsNullOrEmpty(drv["ACTION"].ToTrim()))
                {
                    btnDetail.CommandArgument = drv["ACTION"].ToTrim();
                    btnDetail.Visible = !drv["ACTION"].ToTrim().EndsWith("R");
                }

                //Msg
                Button btnMessage = (Button)e.Row.FindControl("btnMessage");
                if (btnMessage != null && !string.IsNullOrEmpty(drv["ACTION"].ToTrim()))
                {
                    btnMessage.CommandArgument = drv["ACTION"].ToTrim();
                    btnMessage.Visible = drv["ACTION"].ToTrim().EndsWith("R");
                }
            }
        }

        protected void gvLog_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void gvLog_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvLog_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvLog_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            if (!Page.Visible) return;
            BindData();
        }

        private void BindData()
        {
            //Get Action
            var param = new ActionParam();
            param.Query.Module = "Claim";
            param.Query.GreaterEqualDate = dpDateFrom.Text.ToDate();
            param.Query.LesserEqualDate = dpDateTo.Text.ToDate();

            DataTable dt = this.Handler.Get<ActionEntity>(param);

            // The LIKE filter runs in memory on the fetched rows. ToTable with distinct set to
            // true then merges repeated USER_ID, DATE and ACTION combinations into one grid row
            // each.
            DataView dv = new DataView(dt) { RowFilter = "ACTION like '%Import Trans%'" };

            DataTable newDt = dv.ToTable(true, new string[]
            {
                "USER_ID", 
                "DATE", 
                "ACTION",
            });

            gvLog.DataSource = newDt;
            gvLog.DataBind();
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // An empty role hides the page before Page_Load's role switch runs. Otherwise the
            // location is recorded on the sign-in token, and on the first load both date pickers
            // start at today's date.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Import Trans Log";

                if (!IsPostBack)
                {
                    dpDateFrom.Text = DateTime.Now.ToShortDateString();
                    dpDateTo.Text = DateTime.Now.ToShortDateString();
               }
            }
        }
    }
}
