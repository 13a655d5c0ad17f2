/*
 * Lists claim import log entries for a chosen date range and lets "hr" and "admin" users drill
 * into them. Page_Load runs InitControls first, which sets both date pickers to today on the first
 * request, then binds the grid only on that first request; btnQuery rebinds it on demand. BindData
 * pulls Claim module action records, keeps import entries and collapses them to distinct rows.
 * gvLog_RowDataBound derives time, status and button visibility from each ACTION string, and
 * gvLog_RowCommand uses that same string to export details or open a message dialog. Handlers
 * check Page.Visible, which is cleared for unauthorised users.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Solution.Claim.Core;
    using Lorrerex.Solution.Claim.Core.Entities;
    using Lorrerex.Solution.Claim.Core.Params;
    using Lorrerex.Solution.Claim.Web.Base.Core;
    using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
    using Lorrerex.Solution.Shared.Entities;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc.Utils;
    public class BaseClaimImportTransLog : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMainHeader;
        protected Label lblDateFrom;
        protected UiDatePicker dpDateFrom;
        protected Label lblDateTo;
        protected UiDatePicker dpDateTo;
        protected Button btnQuery;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMainContent;
        protected GridView gvLog;
        protected UiDialog udMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMainFooter;
        /// <summary>
        /// Any role other than "hr" or "admin", including an empty one, falls to the default branch
        /// and hides the page. Binding only when not a postback keeps the grid from being rebuilt
        /// over a row command; btnQuery handles explicit refreshes.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();
            switch (this.Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!this.IsPostBack) this.BindData();
                    break;
                default:
                    this.Page.Visible = false;
                    break;
            }
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// CommandArgument holds the trimmed ACTION text that gvLog_RowDataBound assigned to the
        /// row's button.
        /// </summary>
        protected void gvLog_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (!this.Page.Visible) return;
            object argument = e.CommandArgument;
            string action;
            switch (e.CommandName)
            {
                case "Detail":
                    {
                        // Detail fetches the MedicalEntity rows whose ProcessState matches the
                        // ACTION text passed through ToTrimUp, selecting by the ProcessState
                        // field.
                        var param = new MedicalParam
                        {
                            Query = { ProcessState = argument.ToTrimUp() },
                            Field = MedicalParam.Fields.ProcessState
                        };
                        DataTable table = this.Handler.Get<MedicalEntity>(param);
                        // The grid is built in code and never added to the page; it exists only to
                        // be exported. Paging is off so every matched row reaches the file.
                        var grid = new CustomGridView
                        {
                            DataSource = table,
                            AllowPaging = false,
                            AddEmptyHeaders = false,
                            AutoGenerateColumns = false,
                            RowStyle = { HorizontalAlign = HorizontalAlign.Center }
                        };
                        grid.PagerSettings.Visible = false;
                        grid.Attributes.Add("width", "100%");
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Employee No",
                            DataField = "EMPCODE"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Employee Name",
                            DataField = "EMP_NAME"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Claim Code",
                            DataField = "MEDICAL_CODE"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Sub Claim",
                            DataField = "SUBCODE"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Transaction No",
                            DataField = "TRANS_NO"
                        });

                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Receipt Date",
                            DataField = "MEDICAL_DATE",
                            DataFormatString = "{0:dd/MM/yyyy}"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Receipt No",
                            DataField = "BILL_NO"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Receipt Amount",
                            DataField = "RECEIPT_AMOUNT",
                            DataFormatString = "{0:#,##0.00}"
                        });
                        grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Claimable Amount",
                            DataField = "EMPLOYER_AMOUNT",
                            DataFormatString = "{0:#,##0.00}"
                        });
                        // The exceeded column is added only when
                        // ClaimToken.EnableExceedEntitlement is set, so the export has nine or ten
                        // columns.
                        if (ClaimToken.EnableExceedEntitlement) grid.Columns.Add(new BoundField
                        {
                            HeaderText = "Exceeded Amount",
                            DataField = "EXCEEDED_AMOUNT",
                            DataFormatString = "{0:#,##0.00}"
                        });
                        grid.DataBind();
                        // Sends the bound grid as LogTrans.xls, titled "Import Trans Log" with the
                        // signed-in company.
                        PageUtil.ExportGridViewToExcel("LogTrans.xls", grid, null, null, base.Credential.Company, "Import Trans Log");
                    }
                    break;
                case "Message":
                    // A null argument leaves the payload as just "action=". The text is
                    // AES-encrypted before being embedded in the startup script that calls the
                    // client-side OpenMessageDialog.
                    action = argument == null ? null : argument.ToString();
                    action = EncryptUtil.AesEncrypt($"action={action}");
                    this.Page.ClientScript.RegisterStartupScript(typeof(BaseClaimImportTransLog), "OpenMessageDialog", $"<script>OpenMessageDialog('{action}');</script>");
                    break;
            }
        }
        protected void gvLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are processed. Each control is filled only when it exists in the
            // template and its source column is non-empty after trimming.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var row = (DataRowView)e.Row.DataItem;
                var lblUserId = (Label)e.Row.FindControl("lblUserId");
                if (lblUserId != null && !string.IsNullOrEmpty(row["USER_ID"].ToTrim()))
                {
                    lblUserId.Text = row["USER_ID"].ToTrim();
                }
                var lblDate = (Label)e.Row.FindControl("lblDate");
                if (lblDate != null && !string.IsNullOrEmpty(row["DATE"].ToTrim()))
                {
                    lblDate.Text = row["DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }
                var lblTime = (Label)e.Row.FindControl("lblTime");
                if (lblTime != null && !string.IsNullOrEmpty(row["ACTION"].ToTrim()))
                {
                    // ACTION is expected to be "Import Trans" followed by a 14-digit
                    // yyyyMMddHHmmss stamp and, for failures, a trailing R. Both are stripped, so
                    // a stamp ending in 093005 displays as 09:30. Replace removes every R, not
                    // just the last, and ParseExact throws FormatException if what remains is not
                    // exactly fourteen digits in that pattern.
                    string value = row["ACTION"].ToTrim().Replace("Import Trans", "").Replace("R", "").Trim();
                    DateTime date = DateTime.ParseExact(value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                    string time = date.ToString("HH:mm");
                    lblTime.Text = time;
                }
                var lblStatus = (Label)e.Row.FindControl("lblStatus");
                if (lblStatus != null && !string.IsNullOrEmpty(row["ACTION"].ToTrim()))
                {
                    // A trailing R marks a failed import; anything else counts as success.
                    lblStatus.Text = row["ACTION"].ToTrim().EndsWith("R") ? "Fail" : "Success";
                }
                // Detail is visible only for successful imports and Message only for failed ones,
                // so a row with a non-empty ACTION shows exactly one of the two.
                var btnDetail = (Button)e.Row.FindControl("btnDetail");
                if (btnDetail != null && !string.IsNullOrEmpty(row["ACTION"].ToTrim()))
                {
                    btnDetail.CommandArgument = row["ACTION"].ToTrim();
                    btnDetail.Visible = !row["ACTION"].ToTrim().EndsWith("R");
                }
                var btnMessage = (Button)e.Row.FindControl("btnMessage");
                if (btnMessage != null && !string.IsNullOrEmpty(row["ACTION"].ToTrim()))
                {
                    btnMessage.CommandArgument = row["ACTION"].ToTrim();
                    btnMessage.Visible = row["ACTION"].ToTrim().EndsWith("R");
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
        /// <summary>
        /// Does nothing for a hidden page, so unauthorised users cannot trigger a query through a
        /// postback.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            if (!this.Page.Visible) return;
            this.BindData();
        }
        /// <summary>
        /// The picker texts are converted with ToDate and sent as the lower and upper date bounds
        /// of an action query limited to the Claim module.
        /// </summary>
        private void BindData()
        {
            var param = new ActionParam
            {
                Query =
                {
                    Module = "Claim",
                    GreaterEqualDate = this.dpDateFrom.Text.ToDate(),
                    LesserEqualDate = this.dpDateTo.Text.ToDate()
                }
            };
            DataTable table = this.Handler.Get<ActionEntity>(param);
            // The wildcards on both sides match "Import Trans" anywhere in ACTION, not only at the
            // start.
            DataView view = new DataView(table) { RowFilter = "ACTION like '%Import Trans%'" };
            // Passing true makes the copy distinct on USER_ID, DATE and ACTION, so repeated log
            // records collapse into one grid row. It also drops the other columns.
            DataTable table2 = view.ToTable(true, "USER_ID", "DATE", "ACTION");
            this.gvLog.DataSource = table2;
            this.gvLog.DataBind();
        }
        /// <summary>
        /// Called before the role switch in Page_Load. SetNoCache runs even for users who are then
        /// hidden, and an empty role returns before the location or dates are set.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }
            this.SignInToken.Location = "Import Trans Log";
            if (!this.IsPostBack)
            {
                // Defaults apply only on the first request, so dates the user picks survive
                // postbacks. ToShortDateString follows the server's current culture, which the
                // pickers' ToDate parsing must accept.
                this.dpDateFrom.Text = DateTime.Now.ToShortDateString();
                this.dpDateTo.Text = DateTime.Now.ToShortDateString();
            }
        }
    }
}
