/*
 * Admin page that lists rates in a grid ordered by code and lets the user add, edit, delete and
 * activate them through Handler. Editing, updating and cancelling each set EditIndex and rebind
 * through BindData. A blank top row in edit mode serves as the insert form. The Detail command
 * opens RateDetailSetup for one rate, passing an AES-encrypted query string with the role and the
 * row's CommandArgument as rateId.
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
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseRateSetup : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected GridView gvRate;

        #endregion

        #region Event

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls runs on every request and hides the page when Credential.Role is empty.
            InitControls();
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        #endregion

        #region GridView

        protected void gvRate_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            #region Detail

            // Any other command falls through here; edit, update, cancel and delete are handled by
            // the dedicated grid events.
            if (e.CommandName == "Detail")
            {
                StringBuilder sb = new StringBuilder();

                // Example: role admin and CommandArgument 7 give 'role=admin&rateId=7' before
                // encryption; RateDetailSetup reads the rateId key back.
                sb.Append("role=" + Credential.Role);
                sb.Append("&rateId=" + e.CommandArgument);

                Response.Redirect("RateDetailSetup.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
            }

            #endregion
        }

        protected void gvRate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Attaches the confirmation so the delete postback happens only when ConfirmPopup
                // returns true.
                ImageButton btnDelete = (ImageButton)e.Row.FindControl("btnDelete");
                if (btnDelete != null)
                {
                    btnDelete.OnClientClick = "return ConfirmPopup('Are you sure you want to delete?');";
                }

                DataRowView drv = (DataRowView)e.Row.DataItem;
                //Active
                CheckBox chkActive = (CheckBox)e.Row.FindControl("chkActive");
                if (chkActive != null)
                {
                    // The ACTIVE column is converted with ToBoolean to set the tick.
                    chkActive.Checked = drv["ACTIVE"].ToBoolean();
                }
            }
        }

        protected void gvRate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvRate.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvRate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvRate.EditIndex = -1;
            BindData();
        }

        protected void gvRate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // When reaches this part, we can get all values by using gridList.Rows....
            GridViewRow xRow = gvRate.Rows[e.RowIndex];

            // Built from the edit row. An empty hidden Id marks the blank row added by
            // btnAddRow_Click, which is inserted; any other row updates the existing rate.
            RateEntity xEntity = new RateEntity();

            //Id
            xEntity.Id = ((HiddenField)xRow.FindControl("hidId")).Value.ToIntNull();

            //Title
            xEntity.Code = ((TextBox)xRow.FindControl("txtTitle")).Text.ToTrim();

            //Description
            xEntity.Description = ((TextBox)xRow.FindControl("txtDescription")).Text.ToTrim();

            //Active
            xEntity.Active = ((CheckBox)xRow.FindControl("chkActive")).Checked;

            // Only Code is required and Description may be empty; on failure EditIndex is kept so
            // the row stays editable.
            if (string.IsNullOrEmpty(xEntity.Code))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Title"), PromptTypes.Ok);
                return;
            }

            //Update or insert record.
            if (xEntity.Id.HasValue)
            {
                Handler.Update<RateEntity>(xEntity);
            }
            else
            {
                Handler.Insert<RateEntity>(xEntity);
            }

            // Leaving edit mode before rebinding shows the saved row read-only.
            gvRate.EditIndex = -1;
            BindData();
            MsgBox.Prompt(Page, xEntity.Id.HasValue ? "Record has been updated." : "Record has been inserted.", PromptTypes.Ok);
        }

        protected void gvRate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // When reaches this part, we can get all values by using gridList.Rows....
            GridViewRow xRow = gvRate.Rows[e.RowIndex];

            // Rows without an Id are skipped, so deleting an unsaved blank row does nothing.
            RateEntity xEntity = new RateEntity
            {
                Id = ((HiddenField)xRow.FindControl("hidId")).Value.ToIntNull()
            };

            //Delete record.
            if (xEntity.Id.HasValue)
            {
                Handler.Delete<RateEntity>(xEntity);

                gvRate.EditIndex = -1;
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

        #endregion

        #endregion

        #region Function

        /// <summary>
        /// Loads all rates unfiltered, sorted by Code ascending. When isInserting is true, a blank
        /// row is added at index 0 and opened for editing.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            RateParam xParam = new RateParam
            {
                OrderBy = RateParam.OrderBys.Code_Asc
            };

            DataTable dt = Handler.Get<RateEntity>(xParam);

            //Insert a new line in the beginning of grid.
            if (isInserting)
            {
                dt.Rows.InsertAt(dt.NewRow(), 0);
                gvRate.EditIndex = 0;
            }
            gvRate.DataSource = dt;
            gvRate.DataBind();
        }
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Rate Setup";
            }
        }

        #endregion
    }
}
