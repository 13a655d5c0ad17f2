/*
 * Lists published items for a chosen year, each with optional remark, attachment and link buttons.
 * On the first load, InitControls sets the sign-in location and description, FillDdlYear offers
 * the last three years, and BindData loads the PublishEntity rows for the selected year. Changing
 * the year rebinds the grid. gvPublish_RowDataBound fills each row's labels and turns on only
 * those buttons whose data column is non-empty, giving each one a command name and argument.
 * gvPublish_RowCommand then reads these on postback to open a popup or the remark dialog.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public class BasePublish : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected Label lblDescription;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected BaseCustomGridView gvPublish;
        protected BaseUiDialog udRemark;
        protected Literal litRemark;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                FillDdlYear();
                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #region 共通功能
        /// <summary>
        /// Handles the command names set in gvPublish_RowDataBound. The CommandArgument holds the
        /// row's FILE1, REMARK or URL value.
        /// </summary>
        protected void gvPublish_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "ATTACH":
                    // Opens the attachment under the relative "Upload/Publish/" folder in a
                    // screen-sized popup window. The file name is JavaScript-string-encoded so it
                    // fits inside the quoted literal.
                    var script1 = "<script type='text/javascript'>window.open('" + "Upload/Publish/" + HttpUtility.JavaScriptStringEncode(e.CommandArgument.ToTrim()) + "', 'popup','height=' + screen.height + ',width=' + screen.width + ',top=1,left=1,status=yes,resizable=yes,scrollbars=yes,toolbar=yes,menubar=yes,location=yes')</script>";
                    // ATTACH and URL register under the same type and "popup" key, so only one of
                    // these scripts is emitted per request.
                    Page.ClientScript.RegisterStartupScript(typeof(string), "popup", script1, false);
                    break;
                case "REMARK":
                    // Puts the remark text in the dialog's literal. The registered startup script
                    // then calls the client-side OpenRemarkDialog function to show it.
                    litRemark.Text = e.CommandArgument.ToTrim();
                    ClientScript.RegisterStartupScript(typeof(BasePublish), "OpenRemarkDialog", "<script>OpenRemarkDialog();</script>");
                    break;
                case "URL":
                    var script2 = "<script type='text/javascript'>window.open('" + HttpUtility.JavaScriptStringEncode(e.CommandArgument.ToTrim()) + "', 'popup','height=' + screen.height + ',width=' + screen.width + ',top=1,left=1,status=yes,resizable=yes,scrollbars=yes,toolbar=yes,menubar=yes,location=yes')</script>";
                    Page.ClientScript.RegisterStartupScript(typeof(string), "popup", script2, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each block acts only when its control exists in the row template and its column is
        /// non-empty after trimming. Otherwise the control keeps the values given in the markup.
        /// </summary>
        protected void gvPublish_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var drv = (DataRowView) e.Row.DataItem;
            
            var lblDate = (Label) e.Row.FindControl("lblDate");
            if (lblDate != null && !String.IsNullOrEmpty(drv["DATE"].ToTrim()))
            {
                // DATE is converted with ToDate and shown in short date form.
                lblDate.Text = Extensions.ToShortDateString(drv["DATE"].ToDate());
            }

            var lblItem = (Label) e.Row.FindControl("lblItem");
            if (lblItem != null && !String.IsNullOrEmpty(drv["ITEM"].ToTrim()))
            {
                lblItem.Text = drv["ITEM"].ToTrim();
                // A non-empty STATUS is appended to the item text as a superscript with the
                // "mandatory-info" class.
                if (!string.IsNullOrEmpty(drv["STATUS"].ToTrim())) lblItem.Text += "<sup class='mandatory-info'>" + drv["STATUS"].ToTrim() + "</sup>";
            }

            var lblDesc = (Label) e.Row.FindControl("lblDesc");
            if (lblDesc != null && !String.IsNullOrEmpty(drv["DESCRIPTION"].ToTrim()))
            {
                lblDesc.Text = drv["DESCRIPTION"].ToTrim();
            }

            var btnRemark = (ImageButton) e.Row.FindControl("btnRemark");
            // The remark, attachment and link buttons receive their image, command name and
            // argument only when their column has data.
            if (btnRemark != null && !String.IsNullOrEmpty(drv["REMARK"].ToTrim()))
            {
                btnRemark.ImageUrl = "Images/info.png";
                btnRemark.CommandName = "REMARK";
                btnRemark.CommandArgument = drv["REMARK"].ToTrim();
            }

            var btnAttach = (ImageButton) e.Row.FindControl("btnAttach");
            if (btnAttach != null && !String.IsNullOrEmpty(drv["FILE1"].ToTrim()))
            {
                btnAttach.ImageUrl = "Images/attach.png";
                btnAttach.CommandName = "ATTACH";
                btnAttach.CommandArgument = drv["FILE1"].ToTrim();
            }

            var btnUrl = (ImageButton) e.Row.FindControl("btnUrl");
            if (btnUrl != null && !String.IsNullOrEmpty(drv["URL"].ToTrim()))
            {
                btnUrl.ImageUrl = "Images/link.png";
                btnUrl.CommandName = "URL";
                btnUrl.CommandArgument = drv["URL"].ToTrim();
            }
        }

        protected void gvPublish_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvPublish_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvPublish_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvPublish_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region 私用 Function
        /// <summary>
        /// Queries publish entries for the year selected in ddlYear, ordered by code, through
        /// BaseHandler. It is called on first load and on every year change.
        /// </summary>
        private void BindData()
        {
            var param = new PublishParam
            {
                Query = { Year = ddlYear.SelectedValue },
                OrderBy = PublishParam.OrderBys.Code
            };
            var dt = BaseHandler.Get<PublishEntity>(param);

            gvPublish.DataSource = dt;
            gvPublish.DataBind();
        }

        /// <summary>
        /// Fills the list with the sign-in year and the two years before it, in ascending order,
        /// and selects the sign-in year. For year Y the loop adds Y-2, Y-1 and Y, since i runs 2,
        /// 1, 0.
        /// </summary>
        private void FillDdlYear()
        {
            var dt = SignInToken.LogDateTime.ToDateTime().Year;
            for (var i = 2; i >= 0; i--)
            {
                ddlYear.Items.Add((dt - i).ToString(CultureInfo.InvariantCulture));
            }
            ddlYear.SelectedValue = dt.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Records "Publish" as the current location on the sign-in token. The description label is
        /// hidden when the token has no description text.
        /// </summary>
        private void InitControls()
        {
            SignInToken.Location = "Publish";

            if (!string.IsNullOrEmpty(SignInToken.PubishDescription)) lblDescription.Text = SignInToken.PubishDescription.Trim();
            else lblDescription.Visible = false;
        }
        #endregion
    }
}
