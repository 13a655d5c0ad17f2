/*
 * Shows company-and-currency records in an editable grid and lets the user add a row, edit a row's
 * company and country code through drop-down lists, or delete it. Every handler follows the same
 * pattern: open the connection, call a CurrencyAdapter method with DbConn by reference, close the
 * connection, then rebind through BindData, which opens and closes its own connection. Company and
 * country lookup tables are loaded once through DtCompanyCode and DtCountryCode and kept in
 * ViewState, so later postbacks reuse them. Row binding uses those tables to turn stored codes
 * into names on read-only rows and to preselect the drop-downs on the edit row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    public partial class BudgetCheckSetup : FrontEndBasePage
    {
        /// <summary>
        /// ViewState keys under which the two lookup tables are kept between postbacks.
        /// </summary>
        const string VsDtCompanyCode = "VsDtCompanyCode";
        const string VsDtCountryCode = "VsDtCountryCode";

        /// <summary>
        /// Grid cell positions of the company code and country code columns; RowDataBound and
        /// RowUpdating both read controls from these cells, so they must match the column order in
        /// the markup.
        /// </summary>
        const int CompanyCodeCol = 2;
        const int CountryCodeCol = 3;

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            // Data is bound only on the first request; on postbacks the grid handlers call
            // BindData themselves after they change EditIndex or the stored records.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        #endregion

        #region Protected Function

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        #endregion

        #region Gridview

        /// <summary>
        /// Puts the clicked row into edit mode; the rebind is needed so the grid renders that row
        /// with its edit template.
        /// </summary>
        protected void gvCompanyCurrency_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvCompanyCurrency.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvCompanyCurrency_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header and footer rows, so the cast yields null there, and that
            // null is checked before the row's data is used.
            var rowView = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var linkbutton = (LinkButton)e.Row.Cells[(int)eGrdCol.Action].Controls[0];
                var linkButtonDelete = (LinkButton)e.Row.Cells[(int)eGrdCol.Delete].Controls[0];

                // While a row is being edited (EditIndex above eGrdCol.N1), the action and delete
                // links are hidden on every other row; when no row is edited, delete asks for
                // browser confirmation before posting back.
                if (gvCompanyCurrency.EditIndex > (int)eGrdCol.N1)
                {
                    linkButtonDelete.Visible = gvCompanyCurrency.EditIndex == e.Row.RowIndex;
                    linkbutton.Visible = gvCompanyCurrency.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    linkButtonDelete.Attributes.Add("OnClick",
                                                    "return confirm('Are you sure you want to delete?');");
                }

                if (rowView != null)
                {
                    var psCompanyCode = rowView["CompanyCode"].ToString().Trim();
                    var psCurrency = rowView["CountryCode"].ToString().Trim();

                    var ddCompanyCode = (DropDownList)e.Row.Cells[CompanyCodeCol].FindControl("ddlCompanyCode");
                    var ddCurrency = (DropDownList)e.Row.Cells[CountryCodeCol].FindControl("ddlCountryCode");

                    // The drop-downs exist only in the edit row, so on other rows FindControl
                    // returns null and this step is skipped; each list's DataSource must be a
                    // DataTable with an ID column for GetSelectedIndex.
                    if (ddCompanyCode != null && ddCurrency != null)
                    {
                        ddCompanyCode.SelectedIndex = GetSelectedIndex((DataTable)ddCompanyCode.DataSource, psCompanyCode);
                        ddCurrency.SelectedIndex = GetSelectedIndex((DataTable)ddCurrency.DataSource, psCurrency);
                    }
                }

                // On read-only rows the labels are bound to codes; DataTableSelect replaces each
                // code with its name from the cached lookup tables.
                var lblCompanyCode = (Label)e.Row.Cells[CompanyCodeCol].FindControl("lblCompanyCode");
                var lblCountryCode = (Label)e.Row.Cells[CountryCodeCol].FindControl("lblCountryCode");
                if (lblCountryCode != null && lblCompanyCode != null)
                {
                    DataTableSelect(DtCountryCode, lblCountryCode);
                    DataTableSelect(DtCompanyCode, lblCompanyCode);
                }
            }
        }

        /// <summary>
        /// Leaves edit mode without saving; rebinding redraws every row read-only.
        /// </summary>
        protected void gvCompanyCurrency_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvCompanyCurrency.EditIndex = -1;
            BindData();
        }

        protected void gvCompanyCurrency_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var gvRow = gvCompanyCurrency.Rows[e.RowIndex];
            var adapter = new CurrencyAdapter();

            // Values come from the drop-downs at Controls[1] of the two code cells, and the record
            // key is the first DataKeys value of the row.
            OpenDB();
            var item = new CompanyCurrencyItem
            {
                CompanyCode = ((DropDownList)gvRow.Cells[CompanyCodeCol].Controls[1]).SelectedValue.Trim(),
                CountryCode = ((DropDownList)gvRow.Cells[CountryCodeCol].Controls[1]).SelectedValue.Trim(),
                Id = gvCompanyCurrency.DataKeys[e.RowIndex].Values[0].ToString().ToInt32()
            };

            // When the company-currency pair already exists, the update stops; EditIndex is left
            // unchanged, so the row stays in edit mode with the message shown.
            if (adapter.CheckCompanyCurrencyCode(ref DbConn, item))
            {
                ErrMsg = "Company ID with the Currency exists.";
                CloseDB();
                return;
            }

            if (!adapter.UpdateCompanyCurrency(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }

            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            // Success leaves edit mode; the connection is closed before BindData because BindData
            // opens its own.
            gvCompanyCurrency.EditIndex = -1;
            CloseDB();
            BindData();
        }

        protected void gvCompanyCurrency_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The key comes from DataKeys; an empty key skips the delete with no message.
            var id = gvCompanyCurrency.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!string.IsNullOrEmpty(id))
            {
                OpenDB();
                if (
                    !new CurrencyAdapter().DeleteCompanyCurrency(ref DbConn,
                                                                                         id.ToInt32()))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }

                MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                CloseDB();
                BindData();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads all company-currency items and binds them; a null or empty result binds null, so
        /// the grid shows no rows.
        /// </summary>
        private void BindData()
        {
            OpenDB();
            var items = new CurrencyAdapter().GetCompanyCurrencyItem(ref DbConn);
            DataTable dt = null;

            if (items != null && items.Any())
            {
                dt = items.IEnumToDt();
            }

            gvCompanyCurrency.DataSource = dt;
            gvCompanyCurrency.DataBind();
            CloseDB();
        }

        /// <summary>
        /// Finds the drop-down position of a stored code by scanning the ID column after TrimDt and
        /// comparing with EqualsIgnoreCase. With IDs A, B, C and sSelected b, the result is 1. A
        /// code that is not found returns 0, so the first entry is shown selected instead.
        /// </summary>
        private int GetSelectedIndex(DataTable dt, string sSelected)
        {
            dt.TrimDt();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["ID"].ToString().EqualsIgnoreCase(sSelected))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Turns the ID shown in a label into its NAME from dt. Quotes are doubled to keep the
        /// RowFilter literal intact, so O'K becomes ID='O''K'. When no row matches, the label is
        /// cleared.
        /// </summary>
        private void DataTableSelect(DataTable dt, Label lbl)
        {
            var dvDept = new DataView(dt)
            {
                RowFilter = "ID='" + lbl.Text.Trim().Replace("'", "''") + "'"
            };
            lbl.Text = dvDept.Count > 0 ? dvDept[0].Row["NAME"].ToString().Trim() : "";
        }

        /// <summary>
        /// Asks the adapter to insert a record with no values taken from the page; on success the
        /// grid leaves edit mode and is rebound so the new record appears.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var adapter = new CurrencyAdapter();

            OpenDB();

            if (adapter.InsertCompanyCurrency(ref DbConn))
            {
                gvCompanyCurrency.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
            }

            CloseDB();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Company lookup table, read from the COM category on first use and stored in ViewState so
        /// later calls and postbacks skip the database.
        /// </summary>
        public DataTable DtCompanyCode
        {
            get
            {
                if (ViewState[VsDtCompanyCode] != null)
                {
                    return (DataTable)ViewState[VsDtCompanyCode];
                }

                OpenDB();
                var ddlManager = new DropDownListDataManager();
                DataTable dTable = ddlManager.GetDropDownListCat(ref DbConn, Tables.COM.ToString(),
                                                                 string.Empty).ToTable();
                ViewState.Add(VsDtCompanyCode, dTable);
                CloseDB();

                return dTable;
            }
        }

        /// <summary>
        /// Country-code lookup table, loaded from the CURRENCY category and cached in ViewState the
        /// same way as DtCompanyCode.
        /// </summary>
        public DataTable DtCountryCode
        {
            get
            {
                if (ViewState[VsDtCountryCode] != null)
                {
                    return (DataTable)ViewState[VsDtCountryCode];
                }

                OpenDB();
                var ddlManager = new DropDownListDataManager();
                DataTable dTable = ddlManager.GetDropDownListCat(ref DbConn, "CURRENCY", string.Empty).ToTable();
                ViewState.Add(VsDtCountryCode, dTable);
                CloseDB();

                return dTable;
            }
        }

        #endregion
    }
}
