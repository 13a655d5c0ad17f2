/*
 * Maintains currency codes and their dated exchange-rate rows. The selected entry in
 * ddlCurrencyCode drives the grid: BindData loads that code's rows, and each row is edited in
 * place, with date-order and overlap checks before the save. Codes themselves are added, renamed
 * or deleted through a setup panel (divSetup) that takes the place of the top panel (divTop).
 * btnAdd_Click or btnEdit_Click sets btnCommand.CommandName, and btn_Click branches on it.
 * Database work brackets adapter calls with OpenDB and CloseDB and passes the shared DbConn by
 * reference.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Infragistics.WebUI.WebDataInput;


namespace Lorrerex.eSolution.eClaim
{
    public partial class CurrencySetup : FrontEndBasePage
    {
        /// <summary>
        /// Cell indexes used both when binding the grid and when reading edited values in
        /// RowUpdating, so they must match the grid's column layout; cells 0 and 1 hold the command
        /// link buttons.
        /// </summary>
        private const int DateFromCol = 2;
        private const int DateToCol = 3;
        private const int ExgRateCol = 4;

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, while the drop-down fill and first bind run only on first
            // load, so a posted selection and grid state are not overwritten.
            InitializeControl();
            if (!Page.IsPostBack)
            {
                FillDdlCurrency();
                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        #endregion
        #region Procedures

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            // Returning false from the client confirm cancels the postback, so the code is deleted
            // only after the user agrees.
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }


        protected void gvCurrency_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex alone is not enough; the rebind is what renders the row with its
            // edit template.
            gvCurrency.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvCurrency_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // While a row is being edited, both command buttons are hidden on every other row,
                // so only the edited row shows them; with no row in edit, the cell-1 button gets a
                // confirm prompt instead.
                LinkButton lbx = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lb = (LinkButton)e.Row.Cells[1].Controls[0];
                if (gvCurrency.EditIndex > -1)
                {
                    lb.Visible = (gvCurrency.EditIndex == e.Row.RowIndex);
                    lbx.Visible = (gvCurrency.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    lb.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                DataRowView row = (DataRowView)e.Row.DataItem;
                Label lblFrom = e.Row.Cells[DateFromCol].FindControl("lblFrom") as Label;
                // The label is filled only for a non-blank value that does not convert to
                // DateTime.MinValue, so a blank or minimum date leaves it unchanged; the edit
                // chooser below has no MinValue check.
                if (lblFrom != null && !string.IsNullOrEmpty(row["dtStartDate"].ToString().Trim()) && row["dtStartDate"].ToDateTime() != DateTime.MinValue)
                {
                    lblFrom.Text = DataFormat.GetDateTimeFormat(row["dtStartDate"].ToDateTime(), "dd-MMM-yyyy");
                }
                var wdcStartDate = e.Row.Cells[DateFromCol].FindControl("wdcStartDate") as Controls.WebDateChooser;
                if (wdcStartDate != null && !string.IsNullOrEmpty(row["dtStartDate"].ToString().Trim()))
                {
                    wdcStartDate.Value = row["dtStartDate"].ToDateTime();

                }

                Label lblTo = e.Row.Cells[DateToCol].FindControl("lblTo") as Label;
                if (lblTo != null && !string.IsNullOrEmpty(row["dtEndDate"].ToString().Trim()) && row["dtEndDate"].ToDateTime() != DateTime.MinValue)
                {
                    lblTo.Text = DataFormat.GetDateTimeFormat(row["dtEndDate"].ToDateTime(), "dd-MMM-yyyy");
                }
                var wdcEndDate = e.Row.Cells[DateToCol].FindControl("wdcEndDate") as Controls.WebDateChooser;
                if (wdcEndDate != null && !string.IsNullOrEmpty(row["dtEndDate"].ToString().Trim()))
                {
                    wdcEndDate.Value = row["dtEndDate"].ToDateTime();

                }

                Label lblExgRate = e.Row.Cells[ExgRateCol].FindControl("lblExgRate") as Label;
                if (lblExgRate != null && !string.IsNullOrEmpty(row["dExgRate"].ToString()))
                {
                    // Display is rounded to the session's exchange-rate decimal places, the same
                    // setting the edit box uses below.
                    lblExgRate.Text = DataFormat.GetDoubleFormat(row["dExgRate"].ToString(), "EXG_RATE", EClaimSession.ExgRateDecimalPoint);
                }

                var txtExgRate = e.Row.Cells[ExgRateCol].FindControl("txtExgRate") as Controls.WebCurrencyEdit;
                if (txtExgRate != null)
                {
                    // Clears the currency symbol and fixes '.' as separator, so the editor shows a
                    // plain rate.
                    txtExgRate.NumberFormat.CurrencySymbol = "";
                    txtExgRate.NumberFormat.CurrencyDecimalSeparator = ".";

                    // Null text and minimum decimals are set only for a positive decimal count.
                    // Enum.Parse reads the digit string as the numeric value, e.g. 4 becomes
                    // (MinDecimalPlaces)4.
                    if (EClaimSession.ExgRateDecimalPoint > 0)
                    {
                        txtExgRate.NullText = Lorrerex.eSolution.eClaim.Core.Helper.GenerateNullText(EClaimSession.ExgRateDecimalPoint);
                        txtExgRate.MinDecimalPlaces = (MinDecimalPlaces)Enum.Parse(typeof(MinDecimalPlaces), EClaimSession.ExgRateDecimalPoint.ToString(), true);
                    }

                }


            }
        }

        protected void gvCurrency_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // -1 means no row is in edit mode.
            gvCurrency.EditIndex = -1;
            BindData();
        }

        protected void gvCurrency_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Edited values are read from Controls[1] of each cell by direct cast, so a change to
            // the edit templates breaks this with an invalid cast. The code comes from the
            // drop-down, not the row, and Id from the grid's DataKeys.
            GridViewRow row = gvCurrency.Rows[e.RowIndex];

            CurrencyItem objCurrency = new CurrencyItem()
            {
                sCurrencyCode = ddlCurrencyCode.SelectedValue.Trim(),
                dtStartDate = ((Controls.WebDateChooser)row.Cells[DateFromCol].Controls[1]).Value.ToDateTime(),
                dtEndDate = ((Controls.WebDateChooser)row.Cells[DateToCol].Controls[1]).Value.ToDateTime(),
                dExgRate = ((Controls.WebCurrencyEdit)row.Cells[ExgRateCol].Controls[1]).Value.ToDouble(),
                Id = gvCurrency.DataKeys[e.RowIndex].Values[0].ToInt32()
            };

            // Only the date parts are compared, so a one-day range is allowed: start 10 Jan, end
            // 10 Jan passes; end 9 Jan is rejected.
            if (objCurrency.dtStartDate.Date > objCurrency.dtEndDate.Date)
            {
                MsgBox.MsgPrompt(this.Page, "End Date MUST greater than start Date.");
                return;
            }

            CurrencyAdapter objAdapter = new CurrencyAdapter();

            this.OpenDB();

            // The overlap check runs before Update, so an overlapping range never reaches the
            // adapter; every early return closes the connection first.
            if (objAdapter.IsOverlapped(ref DbConn, objCurrency.dtStartDate, objCurrency.dtEndDate, objCurrency.sCurrencyCode, objCurrency.Id))
            {
                MsgBox.MsgPrompt(this.Page, "Date is overlapped. Please select another date.");
                this.CloseDB();
                return;
            }

            if (!objAdapter.Update(ref DbConn, objCurrency))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                this.CloseDB();
                return;
            }

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            gvCurrency.EditIndex = -1;
            // BindData opens and closes its own connection, and the CloseDB after it runs
            // afterwards.
            BindData();
            this.CloseDB();
        }

        protected void gvCurrency_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The key comes from DataKeys; a row whose Id is not positive is skipped with no
            // message.
            int intId = gvCurrency.DataKeys[e.RowIndex].Values[0].ToInt32();

            if (intId > 0)
            {
                CurrencyAdapter objAdapter = new CurrencyAdapter();
                this.OpenDB();

                if (!objAdapter.Delete(ref DbConn, intId))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    this.CloseDB();
                    return;
                }

                MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
                this.CloseDB();
                BindData();
            }
        }

        private void BindData()
        {
            CurrencyAdapter objAdapter = new CurrencyAdapter();
            this.OpenDB();

            // With the blank first item selected this passes an empty string. A null result binds
            // the grid to null, so it shows no rows.
            var resultData = objAdapter.GetCurrencyItem(ref DbConn, ddlCurrencyCode.SelectedValue.Trim());
            DataTable dtResult = null;

            if (resultData != null)
            {
                dtResult = resultData.IEnumToDt();
            }

            gvCurrency.DataSource = dtResult;
            gvCurrency.DataBind();
            this.CloseDB();

        }

        private void FillDdlCurrency()
        {
            DropDownListDataManager DDLDataManager = new DropDownListDataManager();
            this.OpenDB();
            ddlCurrencyCode.DataSource = DDLDataManager.GetDropDownListCat(ref DbConn, "CURRENCY", string.Empty);
            ddlCurrencyCode.DataBind();
            // The blank item is added after binding at index 0, which is why other handlers treat
            // SelectedIndex 0 or below as no selection.
            ddlCurrencyCode.Items.Insert(0, new ListItem("", ""));
            this.CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlCurrencyCode.SelectedIndex <= 0)
            {
                MsgBox.MsgPrompt(this.Page, "Please select Currency Code.");
                return;
            }
            CurrencyAdapter objAdapter = new CurrencyAdapter();
            this.OpenDB();

            // Insert takes only the code, so the new row's dates and rate are entered afterwards
            // by editing it in the grid.
            if (objAdapter.Insert(ref DbConn, ddlCurrencyCode.SelectedValue.Trim()))
            {
                gvCurrency.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
            }
            this.CloseDB();
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            CurrencyAdapter objAdapter = new CurrencyAdapter();
            string strMsg = string.Empty;

            // Both fields are checked before OpenDB, so these early returns have no connection to
            // close.
            if (btnCommand.CommandName == "ADD" || btnCommand.CommandName == "EDIT")
            {
                if (string.IsNullOrEmpty(txtCurrencyCode.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Currency Code Cannot be empty.");
                    return;
                }

                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Description Cannot be empty.");
                    return;
                }


            }

            OpenDB();
            if (btnCommand.CommandName == "ADD")
            {
                // For ADD the new code alone is checked; the EDIT branch also passes the currently
                // selected code.
                if (objAdapter.IsCodeExist(ref DbConn, txtCurrencyCode.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Duplicate code found.");
                    CloseDB();
                    return;
                }

                if (!objAdapter.InsertCode(ref DbConn, txtCurrencyCode.Text, txtDescription.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
                    CloseDB();
                    return;
                }
                strMsg = "Record Added Successfully.";




            }
            else if (btnCommand.CommandName == "EDIT")
            {
                if (objAdapter.IsCodeExist(ref DbConn, txtCurrencyCode.Text, ddlCurrencyCode.SelectedValue))
                {
                    MsgBox.MsgPrompt(this.Page, "Duplicate code found.");
                    CloseDB();
                    return;
                }

                // Trimmed values are saved, while the duplicate checks above use the untrimmed
                // text.
                CurrencyCodeItem objItem = new CurrencyCodeItem()
                {
                    sCurrencyCode = txtCurrencyCode.Text.Trim(),
                    sCurrencyDesc = txtDescription.Text.Trim(),
                };


                if (!objAdapter.UpdateCode(ref DbConn, objItem, ddlCurrencyCode.SelectedValue))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                    CloseDB();
                    return;
                }

                strMsg = "Record Updated Successfully.";

            }

            // The panel reset and CloseDB after the prompt still run on the server before the
            // response is sent.
            MsgBox.PromptAndRedirect(this.Page, strMsg, "CurrencySetup.aspx");
            txtDescription.Text = string.Empty;
            txtCurrencyCode.Text = string.Empty;
            divSetup.Visible = false;
            divTop.Visible = true;
            CloseDB();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            divTop.Visible = false;
            divSetup.Visible = true;
            // btn_Click branches on CommandName; Text is only the button caption.
            btnCommand.CommandName = "ADD";
            btnCommand.Text = "Add New";

        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Does nothing unless a real code is selected; otherwise it fills the text boxes from
            // the first row returned for that code.
            if (ddlCurrencyCode.SelectedIndex > 0)
            {
                divTop.Visible = false;
                divSetup.Visible = true;
                btnCommand.CommandName = "EDIT";
                btnCommand.Text = "Update";


                CurrencyAdapter objAdapter = new CurrencyAdapter();
                this.OpenDB();
                var resultData = objAdapter.GetCurrencyCodeItem(ref DbConn, ddlCurrencyCode.SelectedValue.Trim());

                DataTable dtResult = null;

                if (resultData != null)
                {
                    dtResult = resultData.IEnumToDt();
                }

                if (dtResult.Rows.Count > 0)
                {
                    txtCurrencyCode.Text = dtResult.Rows[0]["sCurrencyCode"].ToString().Trim();
                    txtDescription.Text = dtResult.Rows[0]["sCurrencyDesc"].ToString().Trim();
                }

                this.CloseDB();
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlCurrencyCode.SelectedIndex > 0)
            {
                CurrencyAdapter objAdapter = new CurrencyAdapter();
                this.OpenDB();
                // Removes the selected code through DeleteCode, unlike gvCurrency_RowDeleting,
                // which removes one rate row by Id. On success the page reloads through the
                // redirect.
                if (!objAdapter.DeleteCode(ref DbConn, ddlCurrencyCode.SelectedValue.Trim()))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    this.CloseDB();
                    return;
                }
                this.CloseDB();
                MsgBox.PromptAndRedirect(this.Page, "Record Deleted!", "CurrencySetup.aspx");
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Reloading the same URL starts a fresh first load, which discards the setup panel
            // state and shows the top panel again.
            Response.Redirect(Request.RawUrl);
        }

        protected void ddlCurrencyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the edit index before the rebind keeps an edit position from the previous
            // code from being applied to the new code's rows.
            gvCurrency.EditIndex = -1;
            BindData();
        }
        #endregion



    }
}
