/*
 * Runs an admin page for keeping currencies and their dated exchange rates. A dropdown picks a
 * currency, and a grid lists its rate periods, which are edited in place and saved through
 * Handler. A second panel adds, renames or re-describes the currency itself. The dropdown
 * selection is the shared state: every grid action reads ddlCurrencyCode, and BindData must run
 * after the dropdown is filled. btnSave's CommandName, set by the Add or Edit button, tells the
 * save handler which branch to run on the next postback.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    #region 

    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Shared.Items;
    using static Lorrerex.Shared.Resource.Messages;
    using Lorrerex.Solution.Claim.Business.Managers;
    using Lorrerex.Solution.Claim.Core.Entities;
    using Lorrerex.Solution.Claim.Core.Params;
    using Lorrerex.Solution.Claim.Core.Utils;
    using Lorrerex.Solution.Claim.Web.Base.Core;
    using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc.MsgBoxs;

    #endregion

    /// <summary>
    /// Besides the attribute, Page_Load hides the page for any role other than "hr" or "admin".
    /// </summary>
    [RoleAttribute("admin")]
    public class BaseCurrencySetup : BasePage
	{
		#region === CONTROLS ===
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl mainHeader;
        protected Label lblCurrencyCode;
        protected DropDownList ddlCurrencyCode;
        protected Button btnAddNew;
        protected Button btnEdit;
        protected Button btnDelete;
        protected HtmlGenericControl subHeader;
        protected Label lblNewCurrencyCode;
        protected TextBox txtNewCurrencyCode;
        protected Label lblNewCurrencyDesc;
        protected TextBox txtNewCurrencyDesc;
        protected Button btnSave;
        protected Button btnBack;
        protected HtmlGenericControl mainContent;
        protected GridView gvCurrency;
		#endregion
		
		#region === PAGE EVENT ===
		/// <summary>
		/// InitControls runs on every request, before the role check, so the no-cache setting and
		/// the delete confirmation are always applied. On first load the dropdown is filled before
		/// binding because BindData reads its selection. The blank item sits at index 0, so the
		/// first bind gets SelectedIndex 0 and shows an empty grid.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (this.Credential.Role)
            {
                case "hr": break;
                case "admin": break;
                // Any role other than "hr" or "admin", including the empty role already hidden by
                // InitControls, ends here with nothing bound.
                default: Page.Visible = false; return;
            }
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
		
		#region === GridView Event ===
        protected void gvCurrency_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }
        /// <summary>
        /// Runs for each bound row in both display and edit templates. Each FindControl result is
        /// null-checked because a row carries either the labels or the editors, depending on
        /// EditIndex.
        /// </summary>
        protected void gvCurrency_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView) e.Row.DataItem;

                Label lblFrom = (Label) e.Row.FindControl("lblFrom");
                // Dates are filled only when ToDateTimeNull yields a value, so a null START_DATE
                // leaves the label or picker empty.
                if (lblFrom != null && drv["START_DATE"].ToDateTimeNull().HasValue)
                {
                    lblFrom.Text = drv["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }
                UiDatePicker dpFrom = (UiDatePicker) e.Row.FindControl("dpFrom");
                if (dpFrom != null && drv["START_DATE"].ToDateTimeNull().HasValue)
                {
                    dpFrom.Text = drv["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                Label lblTo = (Label) e.Row.FindControl("lblTo");
                if (lblTo != null && drv["END_DATE"].ToDateTimeNull().HasValue)
                {
                    lblTo.Text = drv["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }
                UiDatePicker dpTo = (UiDatePicker) e.Row.FindControl("dpTo");
                if (dpTo != null && drv["END_DATE"].ToDateTimeNull().HasValue)
                {
                    dpTo.Text = drv["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                // ReturnDecimal is given ClaimToken.ExgRateDecimalPoint here and in the text box
                // below, so shown and edited rates use the same precision.
                Label lblExgRate = (Label) e.Row.FindControl("lblExgRate");
                if (lblExgRate != null && drv["EXCHANGE_RATE"].ToDoubleNull().HasValue)
                {
                    lblExgRate.Text = drv["EXCHANGE_RATE"].ToDouble().ReturnDecimal(ClaimToken.ExgRateDecimalPoint);
                }
                CustomTextBox txtExgRate = (CustomTextBox) e.Row.FindControl("txtExgRate");
                if (txtExgRate != null)
                {
                    // DecimalPoint is set even when the rate is empty, so the blank row added by
                    // BindData(true) still gets the configured precision.
                    txtExgRate.DecimalPoint = ClaimToken.ExgRateDecimalPoint;
                    if (drv["EXCHANGE_RATE"].ToDoubleNull().HasValue)
                        txtExgRate.Text = drv["EXCHANGE_RATE"].ToDouble().ReturnDecimal(ClaimToken.ExgRateDecimalPoint);
                }
            }
        }
        protected void gvCurrency_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvCurrency.EditIndex = e.NewEditIndex;
            this.BindData();
        }
        protected void gvCurrency_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvCurrency.EditIndex = -1;
            this.BindData();
        }
        /// <summary>
        /// Saves the row in edit mode. The key comes from the first DataKeys value, or 0 when the
        /// row has none. An id of 0 takes the insert branch below, and a positive id takes the
        /// update branch.
        /// </summary>
        protected void gvCurrency_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            int id = gvCurrency.DataKeys[e.RowIndex].Values.Count > 0 ?
                   gvCurrency.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            GridViewRow row = gvCurrency.Rows[e.RowIndex];

            // Empty picker text becomes a null date rather than a parse, so either end of a period
            // may be left open.
            string from = ((UiDatePicker) row.FindControl("dpFrom")).Text;
            string to = ((UiDatePicker) row.FindControl("dpTo")).Text;
            var item = new CurrencyDetailEntity
                {
                    Id = id,
                    CurrencyCode = ddlCurrencyCode.SelectedValue,
                    StartDate = (string.IsNullOrEmpty(from) ? (DateTime?)null : from.ToDateTime()),
                    EndDate = (string.IsNullOrEmpty(to) ? (DateTime?)null : to.ToDateTime()),
                    ExchangeRate = ((TextBox) row.FindControl("txtExgRate")).Text.ToDouble()
                };
            // Only a start strictly after the end is rejected. For example, start 10/01/2024 and
            // end 05/01/2024 is refused, while equal dates pass.
            if (item.StartDate.HasValue && item.EndDate.HasValue && item.StartDate.Value > item.EndDate.Value)
            {
                MsgBox.Prompt(this.Page, string.Format("{0} must be greater than {1}.", "End Date", "Start Date"));
            }
            else
            {
                var manager = new CurrencyManager(this.Credential);
                // The overlap check runs only when both dates are present, and passes the row's
                // own id, so an open-ended period skips it.
                if (item.StartDate.HasValue && item.EndDate.HasValue && manager.IsDateOverlapped(item.Id, item.CurrencyCode, item.StartDate, item.EndDate))
                {
                    MsgBox.Prompt(this.Page, string.Format("{0} is overlapped.", "Date"));
                }
                else
                {
                    if (item.Id > 0)
                        Handler.Update<CurrencyDetailEntity>(item);
                    else
                        Handler.Insert<CurrencyDetailEntity>(item);

                    // EditIndex is reset before rebinding so the grid returns to display mode
                    // after a successful save. After a rejected date the row stays in edit mode.
                    gvCurrency.EditIndex = -1;
                    this.BindData();
                    MsgBox.Prompt(this.Page, item.Id > 0 ? "Record has been updated." : "Record has been inserted.");
                }
            }
        }
        /// <summary>
        /// Deletes one rate period. A row whose key gives 0 or less, such as an unsaved blank row,
        /// is ignored with no message.
        /// </summary>
        protected void gvCurrency_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int id = gvCurrency.DataKeys[e.RowIndex].Values.Count > 0 ?
                   gvCurrency.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var item = new CurrencyDetailEntity
                {
                    Id = id
                };

            if (item.Id > 0)
            {
                Handler.Delete<CurrencyDetailEntity>(item);

                gvCurrency.EditIndex = -1;
                this.BindData();
                MsgBox.Prompt(this.Page, "Record has been deleted.");
            }
        }
		#endregion
		
		#region === BUTTON CLICK ===
        /// <summary>
        /// Index 0 is the blank placeholder, so "&lt;= 0" means no currency is chosen. Otherwise
        /// the grid is rebound with a blank editable row on top.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlCurrencyCode.SelectedIndex <= 0)
            {
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "Currency Code"));
                return;
            }
            BindData(true);
        }
        /// <summary>
        /// Switches to the currency form. The "ADD" CommandName is kept in the button's view state
        /// and read by btnSave_Click on the next postback.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            SetVisibleControl();
            btnSave.CommandName = "ADD";
            btnSave.Text = @"Insert";
        }
        /// <summary>
        /// Loads the selected currency's code and description into the form for editing. If
        /// GetEntity returns null, the fields keep whatever they held.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (ddlCurrencyCode.SelectedIndex <= 0)
            {
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "Currency Code"));
                return;
            }
            SetVisibleControl();
            btnSave.CommandName = "EDIT";
            btnSave.Text = @"Update";
            var param = new CurrencyParam
            {
                Query = { Code = ddlCurrencyCode.SelectedValue }
            };
            var item = Handler.GetEntity<CurrencyEntity>(param);
            if (item != null)
            {
                txtNewCurrencyCode.Text = item.Code.ToTrim();
                txtNewCurrencyDesc.Text = item.Description.ToTrim();
            }
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlCurrencyCode.SelectedIndex <= 0)
            {
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "Currency Code"));
                return;
            }
            // The header is deleted by a Code condition and the detail rows by a CurrencyCode
            // condition, so the currency goes together with all its rate periods. The client-side
            // confirm set in InitControls runs before this postback.
            var mfc = new CurrencyEntity
                          {
                              Code = ddlCurrencyCode.SelectedValue,
                              Conditions = new ConditionItem[]
                                               {
                                                   new ConditionItem{ Name = "Code", Value = ddlCurrencyCode.SelectedValue },
                                               }
                          };
            var cd = new CurrencyDetailEntity
            {
                CurrencyCode = ddlCurrencyCode.SelectedValue,
                Conditions = new ConditionItem[]
                                                   {
                                                       new ConditionItem{ Name = "CurrencyCode", Value = ddlCurrencyCode.SelectedValue },
                                                   }
            };
            Handler.Delete<CurrencyEntity>(mfc);
            Handler.Delete<CurrencyDetailEntity>(cd);

            gvCurrency.EditIndex = -1;
            // The dropdown is refilled so the deleted code no longer appears, then the grid is
            // rebound from the refreshed selection.
            FillDdlCurrency();
            this.BindData();
            MsgBox.Prompt(this.Page, "Record has been deleted.");
        }

        /// <summary>
        /// Validation covers both ADD and EDIT. Each failure returns early, before BackToMain, so
        /// the form stays open with what the user typed.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
            {
                if (string.IsNullOrEmpty(txtNewCurrencyCode.Text.Trim()))
                {
                    MsgBox.Prompt(this.Page, string.Format(Alert.RequireInput, "New Currency Code"));
                    return;
                }
                if (string.IsNullOrEmpty(txtNewCurrencyDesc.Text.Trim()))
                {
                    MsgBox.Prompt(this.Page, string.Format(Alert.RequireInput, "Description"));
                    return;
                }
            }
            if (btnSave.CommandName.Equals("ADD"))
            {
                var manager = new CurrencyManager(this.Credential);
                // Codes are trimmed and uppercased before the existence check and the insert, so "
                // usd " is checked and stored as "USD".
                var it = manager.IsCodeExist(txtNewCurrencyCode.Text.Trim().ToUpper());
                if (it)
                {
                    MsgBox.Prompt(this.Page, "Same record exists.");
                    return;
                }
                var mfc = new CurrencyEntity
                              {
                                  Code = txtNewCurrencyCode.Text.Trim().ToUpper(),
                                  Description = txtNewCurrencyDesc.Text.Trim(),
                              };
                Handler.Insert<CurrencyEntity>(mfc);
                MsgBox.Prompt(this.Page, "Record has been inserted.");
            }
            if (btnSave.CommandName.Equals("EDIT"))
            {
                var manager = new CurrencyManager(this.Credential);
                // The old code from the dropdown is passed along with the new one, and both
                // updates match on that old code. This lets a rename carry over to the detail
                // rows.
                var it = manager.IsCodeExist(txtNewCurrencyCode.Text.Trim().ToUpper(), ddlCurrencyCode.SelectedValue);
                if (it)
                {
                    MsgBox.Prompt(this.Page, "Same record exists.");
                    return;
                }
                var mfc = new CurrencyEntity
                {
                    Code = txtNewCurrencyCode.Text.Trim().ToUpper(),
                    Description = txtNewCurrencyDesc.Text.Trim(),
                    Conditions = new ConditionItem[]
                                                   {
                                                       new ConditionItem{ Name = "Code", Value = ddlCurrencyCode.SelectedValue },
                                                   }
                };
                var cd = new CurrencyDetailEntity
                {
                    CurrencyCode = mfc.Code,
                    Conditions = new ConditionItem[]
                                                   {
                                                       new ConditionItem{ Name = "CurrencyCode", Value = ddlCurrencyCode.SelectedValue },
                                                   }
                };
                // The header is updated first, then the detail rows, whose CurrencyCode is set to
                // the new code wherever it matched the old one.
                Handler.Update<CurrencyEntity>(mfc);
                Handler.Update<CurrencyDetailEntity>(cd);
                MsgBox.Prompt(this.Page, "Record has been updated.");
            }
            // Runs after either branch: the form is cleared and hidden, the dropdown is refilled
            // to show renamed or new codes, and the grid is rebound.
            this.BackToMain();
            FillDdlCurrency();
            this.BindData();
        }
        protected void btnBack_Click(object sender, EventArgs e)
        {
            this.BackToMain();
        }
        #endregion
		
		#region === OTHERS ===
        /// <summary>
        /// EditIndex is cleared so an edit position from the previous currency is not applied to
        /// the new currency's rows.
        /// </summary>
        protected void ddlCurrencyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvCurrency.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Rebinds the grid for the selected currency, ordered by start date. With isInserting, a
        /// blank row is put at position 0, carrying only the currency code, and opened for editing.
        /// RowUpdating then saves it through the id-0 insert branch.
        /// </summary>
        private void BindData(bool isInserting = false)
        {

            #region === BIND SCHEME ===

            if (ddlCurrencyCode.SelectedIndex > 0)
            {
                var param = new CurrencyDetailParam
                {
                    Field = CurrencyDetailParam.Fields.All,
                    Query = { CurrencyCode = ddlCurrencyCode.SelectedValue.Trim() },
                    OrderBy = CurrencyDetailParam.OrderBys.StartDate,
                };
                var dt = Handler.Get<CurrencyDetailEntity>(param);
                if (isInserting)
                {
                    var newRow = dt.NewRow();
                    newRow["CURRENCY_CODE"] = ddlCurrencyCode.SelectedValue;
                    dt.Rows.InsertAt(newRow, 0);
                    gvCurrency.EditIndex = 0;
                }
                gvCurrency.DataSource = dt;
            }
            else
            {
                // With no currency chosen, an empty DataTable is bound so earlier rows are
                // cleared.
                gvCurrency.DataSource = new DataTable();
            }
            gvCurrency.DataBind();

            #endregion

        }

        /// <summary>
        /// Binds the "CURRENCY" list with CODE as value and DESC as text. The blank item is
        /// inserted at index 0 after binding, and the "&lt;= 0" guards elsewhere depend on that.
        /// </summary>
        private void FillDdlCurrency()
        {
            var manager = new DropDownListManager(Credential, ClaimToken);
            var dt = manager.Get("CURRENCY").ToTable();
            BindDdl(ddlCurrencyCode, dt, false, "CODE", "DESC");
            ddlCurrencyCode.Items.Insert(0, new ListItem("", ""));
        }

        private void InitControls()
        {
            #region === Prevent From Caching ===
            WebUtil.SetNoCache(this);
            #endregion

            #region === Invalid Access ===
            // An empty role hides the page and skips the rest of setup, including the delete
            // confirmation.
            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            #endregion

            #region === TOKEN ===
            SignInToken.Location = "Currency Setup";
            #endregion

            // Sets the browser confirm on the delete button, so a cancelled dialog never posts
            // back to btnDelete_Click.
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }

        /// <summary>
        /// Undoes SetVisibleControl and clears the form, so the next Add starts empty. Both are
        /// also used by Back, which makes no save.
        /// </summary>
        private void BackToMain()
        {
            txtNewCurrencyCode.Text = string.Empty;
            txtNewCurrencyDesc.Text = string.Empty;
            mainHeader.Visible = true;
            mainContent.Visible = true;
            subHeader.Visible = false;
        }

        /// <summary>
        /// Hides the dropdown area and grid and shows the form. These panels are only ever shown
        /// one set at a time.
        /// </summary>
        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainContent.Visible = false;
            subHeader.Visible = true;
        }
		#endregion
	}
}
