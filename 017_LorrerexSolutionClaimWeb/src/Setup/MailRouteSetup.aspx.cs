/*
 * Lets hr and admin users set up mail routing for each mail event and claim code: which approval
 * levels send alerts, and whether the applicant and the previous, current and next levels are
 * mailed. The two dropdowns act as a filter, and BindData loads the matching MailRouteEntity rows
 * into gvMail and switches btnCreate between creating and deleting the route. Creating a route
 * inserts one row per approval level with every flag on, and rows are then edited one at a time in
 * the grid. A CC group column appears only when ClaimToken.EnableMailCc is set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;

using Lorrerex.Web.Misc.MsgBoxs;

using System.Data;
using Lorrerex.Solution.Claim.Business.Managers;





namespace Lorrerex.Solution.Claim.Web.Setup
{
    [Role("admin")]
    public partial class MailRouteSetup : BasePage
    {
        private struct Column
        {
            /// <summary>
            /// Position of the CC group column in gvMail; InitControls toggles the same position,
            /// index 7, with the EnableMailCc setting.
            /// </summary>
            public const Int32 CcGroupName = 7;
        }

        #region Properties
        /// <summary>
        /// Lookup of CC groups with CODE and DESC columns. Every read runs a fresh Handler.Get and
        /// nothing is cached, so each access made per row in gvMail_RowDataBound issues its own
        /// query.
        /// </summary>
        private DataTable CcGroupTable
        {
            get
            {
                var mailCcParam = new MailCcParam { Field = MailCcParam.Fields.Min };
                return Handler.Get<MailCcEntity>(mailCcParam);
            }
        }
        #endregion
        #region Page Events
        /// <summary>
        /// InitControls runs on every request, before the role check, so the no-cache setting and
        /// column visibility are applied on postbacks too.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only hr and admin get data; any other role gets a hidden page, which also covers the
            // empty role that InitControls has already hidden.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        // Order matters: BindData filters on ddlEvent and ddlClaimCode, so both
                        // lists are filled first. On postbacks nothing is rebound here; the event
                        // handlers rebind after their own changes.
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


        #endregion

        #region Control Events

        #region gvMail
        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
        }

        /// <summary>
        /// Copies one route row's values into whichever controls the row's template holds: labels
        /// show a Yes/No form through AppUtil.ReturnYesNo, and checkboxes take the boolean value.
        /// Each control is skipped when it is absent from the row or its column is empty, which
        /// leaves the control's default.
        /// </summary>
        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                DataRowView drv = (DataRowView)e.Row.DataItem;


                Label lblLevel = (Label)e.Row.FindControl("lblLevel");
                if (lblLevel != null && !string.IsNullOrEmpty(drv["LEVEL"].ToTrim()))
                {
                    lblLevel.Text = drv["LEVEL"].ToTrim();
                }

                Label lblMailAlert = (Label)e.Row.FindControl("lblMailAlert");
                if (lblMailAlert != null && !string.IsNullOrEmpty(drv["ALERT"].ToTrim()))
                {
                    lblMailAlert.Text = AppUtil.ReturnYesNo(drv["ALERT"].ToTrim());
                }
                
                CheckBox chkMailAlert = (CheckBox)e.Row.FindControl("chkMailAlert");
                if (chkMailAlert != null && !string.IsNullOrEmpty(drv["ALERT"].ToTrim()))
                {
                    chkMailAlert.Checked = drv["ALERT"].ToBoolean();
                }

                Label lblToApplicant = (Label)e.Row.FindControl("lblToApplicant");
                if (lblToApplicant != null && !string.IsNullOrEmpty(drv["ROUTE_TO_APPLICANT"].ToTrim()))
                {
                    lblToApplicant.Text = AppUtil.ReturnYesNo(drv["ROUTE_TO_APPLICANT"].ToTrim());
                }
                
                CheckBox chkToApplicant = (CheckBox)e.Row.FindControl("chkToApplicant");
                if (chkToApplicant != null && !string.IsNullOrEmpty(drv["ROUTE_TO_APPLICANT"].ToTrim()))
                {
                    chkToApplicant.Checked = drv["ROUTE_TO_APPLICANT"].ToBoolean();
                }

                Label lblToPrev = (Label)e.Row.FindControl("lblToPrev");
                if (lblToPrev != null && !string.IsNullOrEmpty(drv["ROUTE_TO_PREV_LEVEL"].ToTrim()))
                {
                    lblToPrev.Text = AppUtil.ReturnYesNo(drv["ROUTE_TO_PREV_LEVEL"].ToTrim());
                }
                
                CheckBox chkToPrev = (CheckBox)e.Row.FindControl("chkToPrev");
                if (chkToPrev != null && !string.IsNullOrEmpty(drv["ROUTE_TO_PREV_LEVEL"].ToTrim()))
                {
                    chkToPrev.Checked = drv["ROUTE_TO_PREV_LEVEL"].ToBoolean();
                }

                Label lblToCurr = (Label)e.Row.FindControl("lblToCurr");
                if (lblToCurr != null && !string.IsNullOrEmpty(drv["ROUTE_TO_CURR_LEVEL"].ToTrim()))
                {
                    lblToCurr.Text = AppUtil.ReturnYesNo(drv["ROUTE_TO_CURR_LEVEL"].ToTrim());
                }
                
                CheckBox chkToCurr = (CheckBox)e.Row.FindControl("chkToCurr");
                if (chkToCurr != null && !string.IsNullOrEmpty(drv["ROUTE_TO_CURR_LEVEL"].ToTrim()))
                {
                    chkToCurr.Checked = drv["ROUTE_TO_CURR_LEVEL"].ToBoolean();
                }

                Label lblToNext = (Label)e.Row.FindControl("lblToNext");
                if (lblToNext != null && !string.IsNullOrEmpty(drv["ROUTE_TO_NEXT_LEVEL"].ToTrim()))
                {
                    lblToNext.Text = AppUtil.ReturnYesNo(drv["ROUTE_TO_NEXT_LEVEL"].ToTrim());
                }
                
                CheckBox chkToNext = (CheckBox)e.Row.FindControl("chkToNext");
                if (chkToNext != null && !string.IsNullOrEmpty(drv["ROUTE_TO_NEXT_LEVEL"].ToTrim()))
                {
                    chkToNext.Checked = drv["ROUTE_TO_NEXT_LEVEL"].ToBoolean();
                }





                // The label shows the CC group description looked up by LINK_ID in CcGroupTable.
                Label lblCcGroupName = (Label)e.Row.FindControl("lblCcGroupName");
                if (lblCcGroupName != null && !string.IsNullOrEmpty(drv["LINK_ID"].ToTrim()))
                {
                    lblCcGroupName.Text = DataUtil.GetCodeDesc(CcGroupTable, drv["LINK_ID"].ToTrim());
                }

                DropDownList ddlCcGroupName = (DropDownList)e.Row.FindControl("ddlCcGroupName");
                if (ddlCcGroupName != null)
                {
                    // The blank item is inserted after binding so it ends up first, giving a
                    // no-CC-group choice; SelectByValue then picks the row's current LINK_ID.
                    BindDdl(ddlCcGroupName, CcGroupTable, false, "CODE", "DESC");
                    ddlCcGroupName.Items.Insert(0, new ListItem("", ""));

                    WebUtil.SelectByValue(ddlCcGroupName, drv["LINK_ID"].ToTrim());
                }


            }
        }

        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {

          
            // Setting EditIndex alone does not redraw the grid; BindData rebinds it so the chosen
            // row renders with its edit controls.
            gvMail.EditIndex = e.NewEditIndex;
            BindData();

        }

        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An EditIndex of -1 leaves edit mode without saving, and rebinding restores the
            // read-only row.
            gvMail.EditIndex = -1;
            BindData();

        }

        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The row's key is the first DataKeys value, taken as the route Id; a row without keys
            // yields 0.
            int rowId = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            GridViewRow gvRow = gvMail.Rows[e.RowIndex];

            // Event and ClaimCode come from the filter dropdowns, not from the row, because the
            // grid lists only routes for the current selection. Level is not set here. The
            // FindControl casts expect the edit template to hold all five checkboxes.
            var mailRouteEntity = new MailRouteEntity
            {
                Id = rowId,

                Event = ddlEvent.SelectedValue.ToInt(),
                ClaimCode = ddlClaimCode.SelectedValue,
                Alert = ((CheckBox)gvRow.FindControl("chkMailAlert")).Checked,
                ToApplicant = ((CheckBox)gvRow.FindControl("chkToApplicant")).Checked,
                ToPrevious = ((CheckBox)gvRow.FindControl("chkToPrev")).Checked,
                ToCurrent = ((CheckBox)gvRow.FindControl("chkToCurr")).Checked,
                ToNext = ((CheckBox)gvRow.FindControl("chkToNext")).Checked,

                
            };

            // LinkId is read only when mail CC is on, matching InitControls, which hides the CC
            // group column otherwise.
            if (ClaimToken.EnableMailCc)
                mailRouteEntity.LinkId = ((DropDownList)gvRow.FindControl("ddlCcGroupName")).SelectedValue.ToInt();


            // After the update the grid leaves edit mode and is rebound before the prompt, so the
            // saved values are what the user sees.
            Handler.Update(mailRouteEntity, null, true);

            gvMail.EditIndex = -1;
            BindData();


            MsgBox.Prompt(Page, "Record has been updated.");
            

            
        }

      
        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            

            // Same key rule as in updating: the first data key value, or 0 when the row has none.
            int rowId = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            var mailRouteEntity = new MailRouteEntity { Id = rowId };


            var id = mailRouteEntity.Id;
            // An Id of 0 deletes nothing and shows no message.
            if (id > 0)
            {

                Handler.Delete(mailRouteEntity, null, true);

                gvMail.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");

            }
        }

        #endregion

        #region Button
        /// <summary>
        /// btnCreate carries the CommandName set by the last BindData: ADD when the grid was empty,
        /// DELETE when it listed routes. Both actions need an event selected, but the claim code
        /// may stay on - Default -, whose value is empty.
        /// </summary>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (btnCreate.CommandName.Equals("ADD") || btnCreate.CommandName.Equals("DELETE"))
            {
                if (string.IsNullOrEmpty(ddlEvent.SelectedValue))
                {
                    MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Event"));
                    return;
                }
            }

            if (btnCreate.CommandName.Equals("ADD"))
            {

                MailManager mailManager = new MailManager(Credential);


                // A route that already exists for the same event and claim code blocks the insert.
                Boolean exists = mailManager.IsRouteExist(ddlEvent.SelectedValue, ddlClaimCode.SelectedValue);

                if (exists)
                {
                    MsgBox.Prompt(Page, String.Format("Same record exists."));
                    return;
                }

                // One route row is inserted per approval level, numbered from 1 and with every
                // flag on. For example, maxLevel 3 gives levels 1, 2 and 3, while event value "0"
                // is limited to a single level-1 row. If maxLevel is 0 the loop inserts nothing,
                // yet the inserted message is still shown.
                int maxLevel = mailManager.GetMaxApprovalLevel();

                if(ddlEvent.SelectedValue.Equals("0")) maxLevel = 1;

                for (int level = 0; level < maxLevel; level++)
                {
                    var mailRouteEntity = new MailRouteEntity
                    {

                        Event = ddlEvent.SelectedValue.ToInt(),
                        ClaimCode = ddlClaimCode.SelectedValue,
                        Level = level + 1,
                        Alert = true,
                        ToApplicant = true,
                        ToPrevious = true,
                        ToCurrent = true,
                        ToNext = true

                    };

                    Handler.Insert(mailRouteEntity, null, true);
                }



                MsgBox.Prompt(Page, "Record has been inserted.");
            }

            if (btnCreate.CommandName.Equals("DELETE"))
            {
                // Deletes every route row that matches the selected event and claim code, so all
                // levels of the route go at once; the match uses condition items rather than an
                // Id.
                var deleteEntity = new MailRouteEntity
                                       {
                                           Conditions = new[]
                                                            {
                                                                new ConditionItem
                                                                    {Name = "Event", Value = ddlEvent.SelectedValue},
                                                                new ConditionItem
                                                                    {Name = "ClaimCode", Value = ddlClaimCode.SelectedValue}
                                                            }
                                       };

                Handler.Delete(deleteEntity, null, true);

                MsgBox.Prompt(Page, "Record has been deleted.");
            }

            // Rebinding also flips btnCreate's mode to match what is now stored; the early returns
            // above skip this step.
            BindData();

        }
        #endregion
        #region Dropdown
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either filter drops any open edit row and shows the routes for the new
            // selection, which also resets btnCreate's mode.
            gvMail.EditIndex = -1;
            BindData();
        }



        protected void ddlEvent_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvMail.EditIndex = -1;
            BindData();
        }

        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Loads the routes for the selected event (converted with ToInt) and claim code, ordered
        /// by Id, and then sets btnCreate's mode from whether any rows came back.
        /// </summary>
        private void BindData()
        {
            var mailRouteParam = new MailRouteParam
            {
                Field = MailRouteParam.Fields.Min,
                Query = { Event = ddlEvent.SelectedValue.ToInt(), ClaimCode = ddlClaimCode.SelectedValue },
                OrderBy = MailRouteParam.OrderBys.Id
            };


            gvMail.DataSource = Handler.Get<MailRouteEntity>(mailRouteParam);
            gvMail.DataBind();
            // HeaderRow is null when no rows match, so the header section is only set when a
            // route exists for the selection.
            if (gvMail.HeaderRow != null)
                gvMail.HeaderRow.TableSection = TableRowSection.TableHeader;
          if (gvMail.Rows.Count > 0)
            {
                btnCreate.Text = "Delete Route";
                btnCreate.CommandName = "DELETE";
                // When the client confirm returns false the postback stops, so a cancelled confirm
                // never reaches btnCreate_Click.
                btnCreate.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }
            else
            {
                btnCreate.Text = "Create Route";
                btnCreate.CommandName = "ADD";
                // ShowWaitBlock is wrapped in try/catch so that a missing or failing script
                // function cannot block the postback.
                btnCreate.OnClientClick = "try { ShowWaitBlock(); } catch(e) { }";
            }
        }

        private void FillDdlEvent()
        {
            BindDdl(ddlEvent, Resource.GetMailEvent, false);

            // On Withdrawn, value 3, is appended after the resource list only when withdrawal of
            // pending claims is enabled.
            if (ClaimToken.EnableWithdrawPendingClaim) ddlEvent.Items.Add(new ListItem("On Withdrawn", "3"));
        }

        private void FillDdlClaimCode()
        {

            DropDownListManager dropDownListManager = new DropDownListManager(Credential,ClaimToken);

            // Claim codes come from the "MED" category. The - Default - entry with an empty value
            // is inserted first, so a default route is stored with an empty ClaimCode.
            DataTable dt = dropDownListManager.GetCategory("MED", null, null, false);

            BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
            ddlClaimCode.Items.Insert(0, new ListItem("- Default -", ""));


            
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // An empty role hides the page, and Page_Load's role switch also hides it through its
            // default case.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                
            }
            else
            {
                SignInToken.Location = "Mail Route Setup";
                // The column at index 7, the CC group column, is shown only when mail CC is
                // enabled.
                gvMail.Columns[7].Visible = ClaimToken.EnableMailCc;
            }
        }
        #endregion

    }
}
