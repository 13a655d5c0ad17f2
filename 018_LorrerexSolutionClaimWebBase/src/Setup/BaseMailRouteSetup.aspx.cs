/*
 * Lets a user view, edit, create and delete mail routing rows for one event and claim category
 * pair chosen in two dropdowns. BindData loads the matching routes, ordered by level, into the
 * grid. It also turns the single create button into either a "Create Route" or a "Delete Route"
 * action, depending on whether any rows came back. Creating writes one route per approval level
 * with every flag on, and deleting removes every route of the selected pair at once. Grid events
 * edit or delete one row by its data key, and the CC group column appears only when mail CC is
 * enabled.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Shared.Items;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public partial class BaseMailRouteSetup : BasePage
    {
        #region Define Constant

        /// <summary>
        /// Zero-based indexes into gvMail.Columns, so each value must stay in step with the grid's
        /// column order.
        /// </summary>
        private struct Column
        {
            public const int CcGroupName = 7;
        }

        #endregion Define Constant

        #region Define Property

        /// <summary>
        /// CC group lookup used to show a group's description and to fill the row dropdown. Nothing
        /// is stored, so each read runs a new query through Handler, and a row that contains both
        /// the label and the dropdown reads it twice.
        /// </summary>
        DataTable CcGroupTable
        {
            get
            {
                MailCcParam param = new MailCcParam();
                param.Field = MailCcParam.Fields.All;

                return Handler.Get<MailCcEntity>(param);
            }
        }

        #endregion Define Property

        #region Events

        /// <summary>
        /// InitControls runs on every request before the role check, so column visibility is set
        /// again on postbacks. Only the hr and admin roles get data, and any other role ends with
        /// the page hidden. The dropdowns are filled before BindData because BindData reads their
        /// selected values, and only on first load so postbacks keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        FillDdlClaimCode();
                        FillDdlEvent();

                        BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a DataRowView, so header and footer rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView)e.Row.DataItem;

                // Each flag has a label and a checkbox, and FindControl returns null for whichever
                // one the row's current template lacks. The null checks let the same code serve
                // display and edit rows. A blank or whitespace value leaves the control at its
                // default.
                Label lblLevel = (Label)e.Row.FindControl("lblLevel");
                if (lblLevel != null)
                {
                    if (!string.IsNullOrEmpty(row["LEVEL"].ToTrim()))
                    {
                        lblLevel.Text = row["LEVEL"].ToTrim();
                    }
                }

                Label lblMailAlert = (Label)e.Row.FindControl("lblMailAlert");
                if (lblMailAlert != null)
                {
                    if (!string.IsNullOrEmpty(row["ALERT"].ToTrim()))
                    {
                        lblMailAlert.Text = AppUtil.ReturnYesNo(row["ALERT"].ToTrim());
                    }
                }

                CheckBox chkMailAlert = (CheckBox)e.Row.FindControl("chkMailAlert");
                if (chkMailAlert != null)
                {
                    if (!string.IsNullOrEmpty(row["ALERT"].ToTrim()))
                    {
                        chkMailAlert.Checked = row["ALERT"].ToBoolean();
                    }
                }

                Label lblToApplicant = (Label)e.Row.FindControl("lblToApplicant");
                if (lblToApplicant != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_APPLICANT"].ToTrim()))
                    {
                        lblToApplicant.Text = AppUtil.ReturnYesNo(row["ROUTE_TO_APPLICANT"].ToTrim());
                    }
                }

                CheckBox chkToApplicant = (CheckBox)e.Row.FindControl("chkToApplicant");
                if (chkToApplicant != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_APPLICANT"].ToTrim()))
                    {
                        chkToApplicant.Checked = row["ROUTE_TO_APPLICANT"].ToBoolean();
                    }
                }

                Label lblToPrev = (Label)e.Row.FindControl("lblToPrev");
                if (lblToPrev != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_PREV_LEVEL"].ToTrim()))
                    {
                        lblToPrev.Text = AppUtil.ReturnYesNo(row["ROUTE_TO_PREV_LEVEL"].ToTrim());
                    }
                }

                CheckBox chkToPrev = (CheckBox)e.Row.FindControl("chkToPrev");
                if (chkToPrev != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_PREV_LEVEL"].ToTrim()))
                    {
                        chkToPrev.Checked = row["ROUTE_TO_PREV_LEVEL"].ToBoolean();
                    }
                }

                Label lblToCurr = (Label)e.Row.FindControl("lblToCurr");
                if (lblToCurr != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_CURR_LEVEL"].ToTrim()))
                    {
                        lblToCurr.Text = AppUtil.ReturnYesNo(row["ROUTE_TO_CURR_LEVEL"].ToTrim());
                    }
                }

                CheckBox chkToCurr = (CheckBox)e.Row.FindControl("chkToCurr");
                if (chkToCurr != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_CURR_LEVEL"].ToTrim()))
                    {
                        chkToCurr.Checked = row["ROUTE_TO_CURR_LEVEL"].ToBoolean();
                    }
                }

                Label lblToNext = (Label)e.Row.FindControl("lblToNext");
                if (lblToNext != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_NEXT_LEVEL"].ToTrim()))
                    {
                        lblToNext.Text = AppUtil.ReturnYesNo(row["ROUTE_TO_NEXT_LEVEL"].ToTrim());
                    }
                }

                CheckBox chkToNext = (CheckBox)e.Row.FindControl("chkToNext");
                if (chkToNext != null)
                {
                    if (!string.IsNullOrEmpty(row["ROUTE_TO_NEXT_LEVEL"].ToTrim()))
                    {
                        chkToNext.Checked = row["ROUTE_TO_NEXT_LEVEL"].ToBoolean();
                    }
                }

                // CC Group Description or Group Name ID
                Label lblCcGroupName = (Label)e.Row.FindControl("lblCcGroupName");
                if (lblCcGroupName != null)
                {
                    // The description is looked up in CcGroupTable by the trimmed LINK_ID, and an
                    // empty LINK_ID leaves the label text unchanged.
                    if (!string.IsNullOrEmpty(row["LINK_ID"].ToTrim()))
                    {
                        lblCcGroupName.Text = DataUtil.GetCodeDesc(CcGroupTable, row["LINK_ID"].ToTrim());
                    }
                }

                DropDownList ddlCcGroupName = (DropDownList)e.Row.FindControl("ddlCcGroupName");
                if (ddlCcGroupName != null)
                {
                    // The blank item is inserted after binding so it ends up first, giving an
                    // empty choice. SelectByValue then picks the row's current LINK_ID.
                    BindDdl(ddlCcGroupName, CcGroupTable, false, "CODE", "DESC");
                    ddlCcGroupName.Items.Insert(0, new ListItem("", ""));
                    // Set default select
                    WebUtil.SelectByValue(ddlCcGroupName, row["LINK_ID"].ToTrim());
                }
            }
        }

        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex does not redraw the grid, so BindData rebinds it and the chosen
            // row renders with its edit controls.
            gvMail.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An EditIndex of -1 means no row is in edit mode.
            gvMail.EditIndex = -1;
            BindData();
        }

        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The route Id is the first data key value of the row, or 0 when the row has no key
            // values.
            int intRouteId = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            GridViewRow selRow = gvMail.Rows[e.RowIndex];

            MailRouteEntity entity = new MailRouteEntity();
            entity.Id = intRouteId;
            // Event and claim code come from the page filters, not from the row. The filter change
            // handlers reset EditIndex, so an edited row always belongs to the current filters.
            entity.Event = ddlEvent.SelectedValue.ToInt();
            entity.ClaimCode = ddlClaimCode.SelectedValue;

            // These casts and direct Checked reads expect the edit template to contain every
            // checkbox, and a missing one throws a NullReferenceException.
            CheckBox chkMailAlert = (CheckBox)selRow.FindControl("chkMailAlert");
            entity.Alert = chkMailAlert.Checked;

            CheckBox chkToApplicant = (CheckBox)selRow.FindControl("chkToApplicant");
            entity.ToApplicant = chkToApplicant.Checked;

            CheckBox chkToPrev = (CheckBox)selRow.FindControl("chkToPrev");
            entity.ToPrevious = chkToPrev.Checked;

            CheckBox chkToCurr = (CheckBox)selRow.FindControl("chkToCurr");
            entity.ToCurrent = chkToCurr.Checked;

            CheckBox chkToNext = (CheckBox)selRow.FindControl("chkToNext");
            entity.ToNext = chkToNext.Checked;

            // Enable CC Group
            if (ClaimToken.EnableMailCc)
            {
                // LinkId is set only when CC is enabled, matching the column visibility set in
                // InitControls; otherwise the entity keeps its default LinkId.
                DropDownList ddlCcGroupName = (DropDownList)selRow.FindControl("ddlCcGroupName");
                entity.LinkId = ddlCcGroupName.SelectedValue.ToInt();
            }

            Handler.Update<MailRouteEntity>(entity);

            // Edit mode is left before rebinding, so the refreshed grid shows the saved values in
            // display form.
            gvMail.EditIndex = -1;
            BindData();

            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int intRouteId = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            MailRouteEntity entity = new MailRouteEntity();
            entity.Id = intRouteId;

            // With no key (Id 0) nothing is deleted, the grid is not rebound and no message is
            // shown.
            if (entity.Id > 0)
            {
                Handler.Delete<MailRouteEntity>(entity);

                gvMail.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            // CommandName is the value BindData set on the previous request: ADD for an empty grid
            // and DELETE otherwise. Both actions need an event, so this check runs before either.
            if (btnCreate.CommandName.Equals("ADD") || btnCreate.CommandName.Equals("DELETE"))
            {
                if (string.IsNullOrEmpty(ddlEvent.SelectedValue))
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Event"));
                    return;
                }
            }

            if (btnCreate.CommandName.Equals("ADD"))
            {
                MailManager manager = new MailManager(Credential);

                // If a route set already exists for the same event and claim code, a message is
                // shown and the method returns without rebinding.
                bool exist = manager.IsRouteExist(ddlEvent.SelectedValue, ddlClaimCode.SelectedValue);

                if (exist)
                {
                    MsgBox.Prompt(Page, string.Format("Same record exists."));
                    return;
                }
                else
                {
                    // One route row is written per approval level, numbered from 1. For example, a
                    // maximum of 3 inserts levels 1, 2 and 3, while event value "0" always gets a
                    // single level 1 row. A maximum of 0 makes the loop write nothing.
                    int maxLevel = manager.GetMaxApprovalLevel();

                    if (ddlEvent.SelectedValue.Equals("0"))
                        maxLevel = 1;

                    for (int x = 0; x < maxLevel; x++)
                    {
                        MailRouteEntity entity = new MailRouteEntity();
                        entity.Event = ddlEvent.SelectedValue.ToInt();
                        entity.ClaimCode = ddlClaimCode.SelectedValue;
                        entity.Level = x + 1;
                        // New routes start with the alert and every recipient flag on, and the
                        // grid's edit mode then changes them row by row.
                        entity.Alert = true;
                        entity.ToApplicant = true;
                        entity.ToPrevious = true;
                        entity.ToCurrent = true;
                        entity.ToNext = true;

                        Handler.Insert<MailRouteEntity>(entity);
                    }
                }
                MsgBox.Prompt(Page, "Record has been inserted.");
            }

            if (btnCreate.CommandName.Equals("DELETE"))
            {
                // Instead of an Id, the entity carries conditions on Event and ClaimCode, so one
                // delete covers every level of the selected pair. With "- Default -" selected, the
                // ClaimCode condition value is the empty string.
                MailRouteEntity entity = new MailRouteEntity
                {
                    Conditions = new ConditionItem[] 
                    {
                        new ConditionItem { Name = "Event", Value = ddlEvent.SelectedValue }, 
                        new ConditionItem { Name = "ClaimCode", Value = ddlClaimCode.SelectedValue }
                    }
                };
                Handler.Delete<MailRouteEntity>(entity);
                MsgBox.Prompt(Page, "Record has been deleted.");
            }

            // Rebinding after an add or delete flips the button to its other mode for the next
            // click.
            BindData();
        }

        #endregion Events

        #region Methods

        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing a filter shows a different set of routes, so the open edit index is cleared
            // first; otherwise it would point at an unrelated row.
            gvMail.EditIndex = -1;
            BindData();
        }

        protected void ddlEvent_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvMail.EditIndex = -1;
            BindData();
        }

        #endregion Methods

        #region Functions

        private void BindData()
        {
            MailRouteParam param = new MailRouteParam();
            param.Field = MailRouteParam.Fields.All;
            // The filters come straight from the two dropdowns, so these must be filled before the
            // first call.
            param.Query.Event = ddlEvent.SelectedValue.ToInt();
            param.Query.ClaimCode = ddlClaimCode.SelectedValue;
            param.OrderBy = MailRouteParam.OrderBys.Level;

            gvMail.DataSource = Handler.Get<MailRouteEntity>(param);
            gvMail.DataBind();

            // Marking the header row as a thead section runs after DataBind, because the header
            // row does not exist before binding; with no routes there is none.
            if (gvMail.HeaderRow != null)
                gvMail.HeaderRow.TableSection = TableRowSection.TableHeader;

            // A confirm dialog returning false cancels the delete postback. The wait block call is
            // wrapped in try/catch so a missing script function does not stop the create click.
            if (gvMail.Rows.Count > 0)
            {
                btnCreate.Text = "Delete Route";
                btnCreate.CommandName = "DELETE";
                btnCreate.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }
            else
            {
                btnCreate.Text = "Create Route";
                btnCreate.CommandName = "ADD";
                btnCreate.OnClientClick = "try { ShowWaitBlock(); } catch(e) { }";
            }
        }

        private void FillDdlEvent()
        {
            BindDdl(ddlEvent, Resource.GetMailEvent, false);

            // Event value "3" is appended after the resource events only when withdrawing pending
            // claims is enabled.
            if (ClaimToken.EnableWithdrawPendingClaim)
                ddlEvent.Items.Add(new ListItem("On Withdrawn", "3"));
        }

        private void FillDdlClaimCode()
        {
            DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);

            // Claim codes are the "MED" categories. The "- Default -" entry has an empty value and
            // is inserted first, so on first load BindData queries with an empty ClaimCode.
            var data = manager.GetCategory("MED");

            BindDdl(ddlClaimCode, data, false, "CODE", "DESC");
            ddlClaimCode.Items.Insert(0, new ListItem("- Default -", ""));
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // A user with no role gets a hidden page; otherwise the location is recorded and the
            // CC column is shown or hidden by the mail CC setting.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Mail Route Setup";

                // Only show CC group column if enabled
                gvMail.Columns[Column.CcGroupName].Visible = ClaimToken.EnableMailCc;
            }
        }

        #endregion Functions
    }
}
