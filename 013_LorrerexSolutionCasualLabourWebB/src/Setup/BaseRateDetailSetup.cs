/*
 * Admin page that lists and edits the detail lines of one rate, chosen by the rateId request key.
 * InitControls runs on every request and hides the whole page if there is no role, no rateId or no
 * matching RateEntity. Otherwise it shows the rate's code and description. Grid events insert,
 * update and delete RateDetailEntity rows through Handler, and each save or delete clears the edit
 * row and rebinds with BindData. A new line starts as a blank row bound at the top in edit mode,
 * which RowUpdating inserts because its hidden Id is empty.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseRateDetailSetup : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected Label lblRateTitle;
        protected Label lblRateDescription;
        protected GridView gvRateDetail;
        protected Button btnBack;

        #endregion

        #region Properties

        /// <summary>
        /// Read afresh from RequestKeys on every access; a null value makes InitControls hide the
        /// page.
        /// </summary>
        private int? RateId
        {
            get
            {
                return RequestKeys["rateId"].ToIntNull();
            }
        }

        #endregion

        #region Event

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls runs before the IsPostBack check, so lblRateTitle is refilled on
            // postbacks too; RowUpdating reads it as RateCode.
            InitControls();
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        #endregion

        #region GridView

        protected void gvRateDetail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvRateDetail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The delete confirmation is attached whether the template uses an ImageButton or
                // a LinkButton; the click posts back only when ConfirmPopup returns true.
                var btnDelete = e.Row.FindControl("btnDelete");
                if (btnDelete != null)
                {
                    if (btnDelete is ImageButton)
                        ((ImageButton)btnDelete).OnClientClick = "return ConfirmPopup('Are you sure you want to delete?');";
                    if (btnDelete is LinkButton)
                        ((LinkButton)btnDelete).OnClientClick = "return ConfirmPopup('Are you sure you want to delete?');";
                }

                DataRowView drv = (DataRowView)e.Row.DataItem;
                //EmpType
                DropDownList ddlEmpType = (DropDownList)e.Row.FindControl("ddlEmpType");
                if (ddlEmpType != null)
                {
                    // Items are rebuilt for every row. The row's EMP_TYPE is selected only when it
                    // is INT, EXT or AGY; any other value, including the blank new row, leaves the
                    // first item, INT, shown.
                    ddlEmpType.Items.Clear();
                    ddlEmpType.Items.Add(new ListItem("INT", "INT"));
                    ddlEmpType.Items.Add(new ListItem("EXT", "EXT"));
                    ddlEmpType.Items.Add(new ListItem("AGY", "AGY"));
                    string empType = drv["EMP_TYPE"].ToTrim();
                    if (ddlEmpType.Items.FindByValue(empType) != null)
                        ddlEmpType.SelectedValue = empType;
                }

                //RateType - Special
                CheckBox chkSpecialRate = (CheckBox)e.Row.FindControl("chkSpecialRate");
                if (chkSpecialRate != null)
                {
                    // Only an exact 'Special' after trimming ticks the box; 'Normal' or anything
                    // else leaves it clear, matching the two values RowUpdating writes back.
                    switch (drv["RATE_TYPE"].ToTrim())
                    {
                        case "Special":
                            chkSpecialRate.Checked = true;
                            break;
                        default:
                            chkSpecialRate.Checked = false;
                            break;
                    }
                }

                //Skilled
                CheckBox chkSkilled = (CheckBox)e.Row.FindControl("chkSkilled");
                if (chkSkilled != null)
                {
                    // Ticked only for 'SKILLED'; RowUpdating writes an empty string back when it
                    // is clear.
                    chkSkilled.Checked = drv["SKILL_TYPE"].ToTrim() == "SKILLED";
                }
            }
        }

        protected void gvRateDetail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding after changing EditIndex renders the chosen row with its edit template.
            gvRateDetail.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvRateDetail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvRateDetail.EditIndex = -1;
            BindData();
        }

        protected void gvRateDetail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // When reaches this part, we can get all values by using gridList.Rows....
            GridViewRow xRow = gvRateDetail.Rows[e.RowIndex];

            // Built from the edit row's controls. The hidden Id decides insert versus update,
            // LinkId ties the line to the current rate, and RateCode copies the title label.
            RateDetailEntity xEntity = new RateDetailEntity();

            //Id
            xEntity.Id = ((HiddenField)xRow.FindControl("hidId")).Value.ToIntNull();
            xEntity.LinkId = RateId;
            xEntity.RateCode = lblRateTitle.Text;

            //Title
            xEntity.Code = ((TextBox)xRow.FindControl("txtTitle")).Text.ToTrim();

            //Rate
            xEntity.Amount = ((CustomTextBox)xRow.FindControl("txtRate")).Text.ToDoubleNull();

            //EmpType
            xEntity.EmpType = ((DropDownList)xRow.FindControl("ddlEmpType")).SelectedValue;

            //RateType - Special
            xEntity.RateType = ((CheckBox)xRow.FindControl("chkSpecialRate")).Checked
                ? "Special"
                : "Normal";

            //Skilled
            xEntity.SkillType = ((CheckBox)xRow.FindControl("chkSkilled")).Checked
                ? "SKILLED"
                : "";

            // Validation failures return before saving and keep EditIndex, so the row stays open
            // for correction.
            if (string.IsNullOrEmpty(xEntity.Code))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Title"), PromptTypes.Ok);
                return;
            }

            if (xEntity.Amount == null || xEntity.Amount < 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Rate"), PromptTypes.Ok);
                return;
            }

            //Update or insert record.
            if (xEntity.Id.HasValue)
            {
                Handler.Update<RateDetailEntity>(xEntity);
            }
            else
            {
                Handler.Insert<RateDetailEntity>(xEntity);
            }

            gvRateDetail.EditIndex = -1;
            BindData();
            MsgBox.Prompt(Page, xEntity.Id.HasValue ? "Record has been updated." : "Record has been inserted.", PromptTypes.Ok);
        }

        protected void gvRateDetail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // When reaches this part, we can get all values by using gridList.Rows....
            GridViewRow xRow = gvRateDetail.Rows[e.RowIndex];

            // Only the hidden Id is needed to delete. A row without an Id, such as an unsaved
            // blank row, is left alone and the grid is not rebound.
            RateDetailEntity xEntity = new RateDetailEntity
            {
                Id = ((HiddenField)xRow.FindControl("hidId")).Value.ToIntNull()
            };

            //Delete record.
            if (xEntity.Id.HasValue)
            {
                Handler.Delete<RateDetailEntity>(xEntity);

                gvRateDetail.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.", PromptTypes.Ok);
            }
        }

        #endregion

        #region Button

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }
        protected void btnBack_Click(object sender, EventArgs e)
        {
            #region Detail

            StringBuilder sb = new StringBuilder();

            sb.Append("role=" + Credential.Role);

            // Returns to the rate list with only the role, AES-encrypted as the whole query
            // string, the same way BaseRateSetup builds its link to this page.
            Response.Redirect("RateSetup.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));

            #endregion
        }

        #endregion

        #endregion

        #region Function

        private void BindData(bool isInserting = false)
        {
            // Loads only the detail lines whose LinkId equals RateId, sorted by Code ascending.
            RateDetailParam xParam = new RateDetailParam
            {
                Query =
                {
                    LinkId = RateId
                },
                OrderBy = RateDetailParam.OrderBys.Code_Asc
            };

            DataTable dt = Handler.Get<RateDetailEntity>(xParam);

            //Insert a new line in the beginning of grid.
            if (isInserting)
            {
                // Example: with three saved lines the blank row becomes row 0 and the others move
                // to 1 to 3; EditIndex 0 opens the blank row for input.
                dt.Rows.InsertAt(dt.NewRow(), 0);
                gvRateDetail.EditIndex = 0;
            }
            gvRateDetail.DataSource = dt;
            gvRateDetail.DataBind();
        }
        private void InitControls()
        {
            // Each failed check hides the page and returns, so the later steps never run without a
            // role or a rate.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Rate Detail Setup";

            if (!RateId.HasValue)
            {
                Page.Visible = false;
                return;
            }

            RateEntity xRate = Handler.Find<RateEntity>(RateId);

            if (xRate == null)
            {
                Page.Visible = false;
            }
            else
            {
                lblRateTitle.Text = xRate.Code;
                lblRateDescription.Text = xRate.Description;

                // Hides the sixth grid column, index 5, whenever a rate is found.
                gvRateDetail.Columns[5].Visible = false;
            }
        }

        #endregion
    }
}
