/*
 * Runs a grid page for setting up sub-claim codes, where the user can add, edit, update, cancel
 * and delete rows loaded through SubClaimAdapter. The method, map-claim and benefit-scheme lookup
 * tables are fetched on first use and cached in ViewState, so later postbacks reuse them. Each
 * handler opens the connection, does its work, rebinds through BindData and closes the connection.
 * Editing and deleting a row are refused when its code already appears in claim or travel tables,
 * unless EClaimSession.EnabledEditDeleteCode is set. Updating checks that a block-year count is
 * given and that the code is not a duplicate before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using WebTextEdit = Infragistics.WebUI.WebDataInput.WebTextEdit;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class SubClaimSetup : FrontEndBasePage
    {
        /// <summary>
        /// Column indexes into each gvSubClaim row's cells. Cells 0 and 1 hold the update and
        /// delete link buttons, so these indexes must follow the column order of the grid markup.
        /// </summary>
        const int BenefitSchemeCol = 2;
        const int MapClaimCol = 3;
        const int CodeCol = 4;
        const int DescCol = 5;
        const int AllowanceCodeCol = 6;
        const int LimitCol = 7;
        const int FormulaCol = 8;
        const int MethodCol = 9;
        const int BlockYearCol = 10;
        const int DefaultCol = 11;

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected TextBox txtFilter;
        protected GridView gvSubClaim;
        protected TSButton btnAddRow;

        /// <summary>
        /// On the first read it loads the method list from the adapter with no connection argument
        /// and stores it in ViewState. Later reads in the same page's postbacks return the cached
        /// table. RowDataBound uses its ID and NAME columns to turn a stored method ID into a
        /// display name.
        /// </summary>
        public DataTable DtMethod
        {
            get
            {
                if (ViewState["dtMethod"] != null)
                {
                    return (DataTable)ViewState["dtMethod"];
                }

                SubClaimAdapter adapter = new SubClaimAdapter();
                DataTable dtMethod = adapter.GetSubClaimMethodTable();
                ViewState.Add("dtMethod", dtMethod);
                return dtMethod;
            }
        }

        /// <summary>
        /// On the first read it loads the "MED" drop-down category and caches it in ViewState. The
        /// getter opens and closes the connection itself.
        /// </summary>
        public DataTable DtMapClaim
        {
            get
            {
                if (ViewState["dtMapClaim"] != null)
                {
                    return (DataTable)ViewState["dtMapClaim"];
                }

                DropDownListDataManager manager = new DropDownListDataManager();
                OpenDB();
                DataTable dtMapClaim = manager.GetDropDownListCat(ref DbConn, "MED").Table;
                ViewState.Add("dtMapClaim", dtMapClaim);
                CloseDB();
                return dtMapClaim;
            }
        }

        /// <summary>
        /// On the first read it loads the "BEN" drop-down category and caches it in ViewState. The
        /// getter opens and closes the connection itself. FillBenefitScheme and the multi-select
        /// benefit-scheme control both read NAME from it.
        /// </summary>
        public DataTable DtBenefitScheme
        {
            get
            {
                if (ViewState["dtBenefitScheme"] != null)
                {
                    return (DataTable)ViewState["dtBenefitScheme"];
                }

                DropDownListDataManager manager = new DropDownListDataManager();
                OpenDB();
                DataTable dtBenefitScheme = manager.GetDropDownListCat(ref DbConn, "BEN").Table;
                ViewState.Add("dtBenefitScheme", dtBenefitScheme);
                CloseDB();
                return dtBenefitScheme;
            }
        }

        /// <summary>
        /// No-cache headers are set on every request. Binding and the Default column's visibility
        /// happen only on the first request. Postbacks rely on the grid's ViewState, and each event
        /// handler rebinds for itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                gvSubClaim.Columns[DefaultCol].Visible = EClaimSession.SubClaimDefaultValue;
                CloseDB();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        /// <summary>
        /// The insert is given no item. On success the grid rebinds with EditIndex 0, which opens
        /// the first row of the reloaded data for editing. That is the new row only if GetSubClaim
        /// returns it first. A failed insert changes nothing on screen.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            SubClaimAdapter adapter = new SubClaimAdapter();

            OpenDB();
            if (adapter.Insert(ref DbConn))
            {
                gvSubClaim.EditIndex = 0;
                BindData();
            }

            CloseDB();
        }

        /// <summary>
        /// The caller must open DbConn before the call, because BindData reads through it and never
        /// opens or closes it.
        /// </summary>
        private void BindData()
        {
            SubClaimAdapter adapter = new SubClaimAdapter();
            DataTable dt = adapter.GetSubClaim(ref DbConn);
            gvSubClaim.DataSource = Helper.TrimDt(dt);
            gvSubClaim.DataBind();
        }

        /// <summary>
        /// While any row is in edit mode, the update and delete buttons stay visible only on that
        /// row. With no row in edit mode, every delete button gets a browser confirm prompt.
        /// </summary>
        protected void gvSubClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton btnUpdate = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton btnDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                if (gvSubClaim.EditIndex > -1)
                {
                    btnDelete.Visible = gvSubClaim.EditIndex == e.Row.RowIndex;
                    btnUpdate.Visible = gvSubClaim.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    btnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                DataRowView row = ((DataRowView)e.Row.DataItem);
                if (row != null)
                {
                    // The loop does not stop at a match, so if more than one method ID matches
                    // case-insensitively, the last match gives the label. For example, METHOD "by"
                    // matches ID "BY".
                    string sMethod = row["METHOD"].ToString().Trim();

                    Label lblMethod = e.Row.Cells[MethodCol].FindControl("lblMethod") as Label;
                    if (lblMethod != null && DtMethod.Rows.Count > 0 && !string.IsNullOrEmpty(sMethod))
                    {
                        for (int i = 0; i < DtMethod.Rows.Count; i++)
                        {
                            if (sMethod.EqualsIgnoreCase(DtMethod.Rows[i]["ID"].ToString().Trim()))
                            {
                                lblMethod.Text = DtMethod.Rows[i]["NAME"].ToString().Trim();
                            }
                        }
                    }

                    DropDownList ddlMethod = e.Row.Cells[MethodCol].FindControl("ddlMethod") as DropDownList;
                    if (ddlMethod != null)
                    {
                        ControlUtil.SelectByValue(ddlMethod, sMethod);
                    }

                    DropDownList ddlMapClaim = e.Row.Cells[MethodCol].FindControl("ddlMapClaim") as DropDownList;
                    if (ddlMapClaim != null)
                    {
                        ControlUtil.SelectByValue(ddlMapClaim, row["MAPCLAIM"].ToString());
                    }

                    Label lblLimit = e.Row.Cells[LimitCol].FindControl("lblLimit") as Label;
                    if (lblLimit != null)
                    {
                        // The limit always shows two decimals, so 1500 displays as "1500.00".
                        lblLimit.Text = $"{row["MAXBF"].ToDouble():0.00}";
                    }

                    Label lblBlockYear = e.Row.Cells[BlockYearCol].FindControl("lblBlockYear") as Label;
                    if (lblBlockYear != null)
                    {
                        // A DAY value of 0 or less shows as a blank label instead of "0".
                        int blockYear = row["DAY"].ToInt32();
                        lblBlockYear.Text = blockYear > 0 ? blockYear.ToString() : string.Empty;
                    }

                    // The read-only benefit-scheme select is filled from the cached scheme table,
                    // and the stored comma-separated names mark which options are selected.
                    HtmlSelect ddlBenefitScheme = (HtmlSelect)e.Row.Cells[BenefitSchemeCol].FindControl("ddlBenefitScheme");
                    if (ddlBenefitScheme != null)
                    {
                        FillBenefitScheme(ddlBenefitScheme, row["BENEFIT_SCHEME"].ToString().Trim());
                    }

                    if (EClaimSession.SubClaimDefaultValue)
                    {
                        Label lblDefault = e.Row.Cells[DefaultCol].FindControl("lblDefault") as Label;
                        if (lblDefault != null)
                        {
                            lblDefault.Text = $"{row["PERCENTS"].ToDouble():0.00}";
                        }
                    }
                }

                // This multi-select control is bound even when the row has no data item. Its text
                // is set from BENEFIT_SCHEME only when a data row exists.
                MultiSelectDropDownList ucBenefitScheme = (MultiSelectDropDownList)e.Row.Cells[BenefitSchemeCol].FindControl("ucBenefitScheme");

                if (ucBenefitScheme != null)
                {
                    ucBenefitScheme.TextFieldName = "NAME";
                    ucBenefitScheme.ValueFieldName = "ID";
                    ucBenefitScheme.DataBind(DtBenefitScheme);

                    if (row != null)
                    {
                        ucBenefitScheme.Text = row["BENEFIT_SCHEME"].ToString();
                    }
                }
            }
        }

        protected void gvSubClaim_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // DataKeys value 0 is the row ID and value 1 is its code. An empty ID makes the
            // handler do nothing.
            string sId = gvSubClaim.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            string sCode = gvSubClaim.DataKeys[e.RowIndex].Values[1].ToString().Trim();

            if (!string.IsNullOrEmpty(sId))
            {
                CodeSetupAdapter codeAdapter = new CodeSetupAdapter();
                SubClaimAdapter adapter = new SubClaimAdapter();
                ClmTravelExpSettingAdapter travelExpenseAdapter = new ClmTravelExpSettingAdapter();

                OpenDB();
                // The code is wrapped in single quotes for CheckCode, so TRV becomes "'TRV'". An
                // empty code is passed as an empty string.
                string checkCode = !string.IsNullOrEmpty(sCode) ? $"'{sCode}'" : string.Empty;

                // The three usage checks run in a fixed order, and the first table that uses the
                // code decides the message shown before the handler stops.
                if (!EClaimSession.EnabledEditDeleteCode && codeAdapter.CheckCode(ref DbConn, "MEDICAL", checkCode))
                {
                    MsgBox.MsgPrompt(Page, "Code is used in claim record.");
                    CloseDB();
                    return;
                }

                if (!EClaimSession.EnabledEditDeleteCode && codeAdapter.CheckCode(ref DbConn, "CLM_TRAVEL_TRX", checkCode))
                {
                    MsgBox.MsgPrompt(Page, "Code is used in travel request record.");
                    CloseDB();
                    return;
                }

                if (!EClaimSession.EnabledEditDeleteCode && codeAdapter.CheckCode(ref DbConn, "CLM_TRAVEL_REQ_DETAIL", checkCode))
                {
                    MsgBox.MsgPrompt(Page, "Code is used in travel request detail.");
                    CloseDB();
                    return;
                }

                // If the delete returns false, the error is shown and the handler ends before the
                // travel expense delete.
                if (adapter.Delete(ref DbConn, sId))
                {
                    gvSubClaim.EditIndex = -1;
                    BindData();
                }
                else
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // This delete runs after the sub-claim row has already been deleted and the grid
                // rebound. If it fails, only the error message is added. Travel expense settings
                // are matched by expense code, and none are deleted when the code is empty.
                if (!string.IsNullOrEmpty(sCode))
                {
                    ClmTravelExpSettingItem item = new ClmTravelExpSettingItem { ExpensesCode = sCode };
                    if (!travelExpenseAdapter.Delete(ref DbConn, item))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }

                CloseDB();
                MsgBox.MsgPrompt(this, "Record Deleted Successfully.");
            }
        }

        /// <summary>
        /// Validation runs in this order: block year, then duplicate code, then the save. Each
        /// failure shows a message, closes the connection and leaves the row in edit mode.
        /// </summary>
        protected void gvSubClaim_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string sId = gvSubClaim.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow row = gvSubClaim.Rows[e.RowIndex];
            OpenDB();

            HtmlSelect ddlBenSch = (HtmlSelect)row.Cells[BenefitSchemeCol].FindControl("ddlBenefitScheme");
            // The select's value is read straight from the posted form by its Name. For a multiple
            // select, the selected options arrive joined with commas, for example "A,B", which is
            // the same format FillBenefitScheme splits on. A posted "All" is saved as an empty
            // string.
            string sBenSch = Request[ddlBenSch.Name];

            if (sBenSch.EqualsIgnoreCase("All"))
            {
                sBenSch = string.Empty;
            }

            SubClaimAdapter adapter = new SubClaimAdapter();
            // If the limit box's value converts to NaN, the stored maximum claim is 0.
            SubClaimItem item = new SubClaimItem
            {
                Id = sId.ToInt32(),
                sBenefitScheme = sBenSch,
                sMapClaim = ((DropDownList)row.Cells[MapClaimCol].FindControl("ddlMapClaim")).SelectedValue.Trim(),
                sCode = ((TextBox)row.Cells[CodeCol].Controls[0].FindControl("txtCode")).Text,
                sDesc = ((TextBox)row.Cells[DescCol].Controls[0].FindControl("txtDesc")).Text,
                sAllowanceCode = ((TextBox)row.Cells[AllowanceCodeCol].FindControl("txtAllowanceCode")).Text,
                dMaxClaim = double.IsNaN(((WebTextEdit)row.Cells[LimitCol].FindControl("wneLimit")).Value.ToDouble()) ? 0 : ((WebTextEdit)row.Cells[LimitCol].FindControl("wneLimit")).Value.ToDouble(),
                sFormula = ((TextBox)row.Cells[FormulaCol].FindControl("txtFormula")).Text.Trim(),
                sMethod = ((DropDownList)row.Cells[MethodCol].FindControl("ddlMethod")).SelectedValue.Trim()
            };

            // The default percentage is read only when the Default column is enabled. Otherwise
            // dDefault keeps the value the new item starts with.
            if (EClaimSession.SubClaimDefaultValue)
            {
                item.dDefault = ((WebTextEdit)row.Cells[DefaultCol].FindControl("wneDefault")).Value.ToDouble();
            }

            // Only the "BY" method needs a block-year count of at least 1. For any other method,
            // sBlockYear is DBNull.Value.ToString(), which is an empty string.
            if (item.sMethod.EqualsIgnoreCase("BY"))
            {
                double dBlockYear = ((WebTextEdit)row.Cells[BlockYearCol].FindControl("wneBlockYear")).Value.ToDouble();
                if (dBlockYear < 1)
                {
                    MsgBox.MsgPrompt(this, "Please input number of block year.");
                    CloseDB();
                    return;
                }

                item.sBlockYear = dBlockYear.ToInt32().ToString();
            }
            else
            {
                item.sBlockYear = DBNull.Value.ToString();
            }

            // GetSubClaim is queried with the edited item. A code counts as a duplicate only when
            // rows come back and none of them carries this row's ID. For example, when editing ID
            // 7, a result of IDs {3} is refused, while {7} or {7, 3} passes.
            if (!string.IsNullOrEmpty(item.sCode))
            {
                DataTable dt = adapter.GetSubClaim(ref DbConn, item);
                if (dt.Rows.Count > 0 && !dt.Select().ToList().Exists(dr => dr["ID"].ToString().EqualsIgnoreCase(sId)))
                {
                    MsgBox.MsgPrompt(this, $"{item.sCode} code is duplicated.");
                    CloseDB();
                    return;
                }
            }

            if (adapter.Update(ref DbConn, item))
            {
                gvSubClaim.EditIndex = -1;
                BindData();
            }
            else
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            CloseDB();
            MsgBox.MsgPrompt(this, "Record Updated Successfully.");
        }

        protected void gvSubClaim_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvSubClaim.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Before the row opens for editing, the code shown in its read-only label goes through the
        /// same three usage checks as delete. Setting e.Cancel keeps the grid out of edit mode.
        /// </summary>
        protected void gvSubClaim_RowEditing(object sender, GridViewEditEventArgs e)
        {
            Label lblCode = gvSubClaim.Rows[e.NewEditIndex].Cells[CodeCol].FindControl("lblCode") as Label;
            CodeSetupAdapter codeAdapter = new CodeSetupAdapter();

            OpenDB();
            string checkCode = !string.IsNullOrEmpty(lblCode.Text) ? $"'{lblCode.Text}'" : string.Empty;
            if (!EClaimSession.EnabledEditDeleteCode && codeAdapter.CheckCode(ref DbConn, "MEDICAL", checkCode))
            {
                MsgBox.MsgPrompt(Page, "Code is used in claim record.");
                CloseDB();
                e.Cancel = true;
                return;
            }

            if (!EClaimSession.EnabledEditDeleteCode && codeAdapter.CheckCode(ref DbConn, "CLM_TRAVEL_TRX", checkCode))
            {
                MsgBox.MsgPrompt(Page, "Code is used in travel request record.");
                CloseDB();
                e.Cancel = true;
                return;
            }

            if (!EClaimSession.EnabledEditDeleteCode && codeAdapter.CheckCode(ref DbConn, "CLM_TRAVEL_REQ_DETAIL", checkCode))
            {
                MsgBox.MsgPrompt(Page, "Code is used in travel request detail.");
                CloseDB();
                e.Cancel = true;
                return;
            }

            gvSubClaim.EditIndex = e.NewEditIndex;
            BindData();
            CloseDB();
        }

        /// <summary>
        /// The caller's connection is used to join the "BEN" scheme names with commas and drop the
        /// trailing comma, so names A and B give "A,B,", which becomes "A,B". A null view or an
        /// empty view returns an empty string.
        /// </summary>
        public string GetAllBenSch(ref DbConnect DbConn)
        {
            DropDownListDataManager manager = new DropDownListDataManager();
            DataView dv = manager.GetDropDownListCat(ref DbConn, "BEN");

            string sBenSch = string.Empty;
            if (dv != null)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    sBenSch += dv[i].Row["Name"].ToString().Trim() + ",";
                }

                if (sBenSch.Length > 0)
                {
                    sBenSch = sBenSch.Substring(0, sBenSch.Length - 1);
                }
            }

            return sBenSch;
        }

        /// <summary>
        /// Each scheme name is used as both the text and the value of its option. Nothing is added
        /// when the cached table is empty.
        /// </summary>
        public void FillBenefitScheme(HtmlSelect ddl, string sSelectedValue)
        {
            if (DtBenefitScheme != null && DtBenefitScheme.Rows.Count > 0)
            {
                ddl.Multiple = true;
                ddl.SelectedIndex = 0;

                foreach (DataRow item in DtBenefitScheme.Rows)
                {
                    string name = item["NAME"].ToString().Trim();
                    ListItem li = new ListItem(name, name);

                    // The selected string is split on commas without trimming, so in "A, B" the
                    // part " B" does not select option "B".
                    BindSelectedValue(li, sSelectedValue.Split(','));
                    ddl.Items.Add(li);
                }
            }
        }

        /// <summary>
        /// The match is case-insensitive, and an item is selected if any part matches its value.
        /// </summary>
        private void BindSelectedValue(ListItem item, IEnumerable<string> sSelectedValue)
        {
            foreach (string value in sSelectedValue)
            {
                if (value.EqualsIgnoreCase(item.Value))
                {
                    item.Selected = true;
                }
            }
        }
    }
}
