/*
 * Maintains the mapping from claim codes to email templates in an editable grid. BindData loads
 * every mapping and binds it. The row handler then turns stored IDs into the selected dropdown
 * item in the edit row, or into display names in read-only rows, using lookup tables for claim
 * codes and templates. The DtMed and DtTemplate properties load those lookup tables once, cache
 * them in view state, and open and close their own connection. Updates reject a claim code that
 * another mapping already uses before saving.
 */
namespace Lorrerex.eSolution.eClaim
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI.WebControls;
    using Controls;
    using Core;
    using Data;
    using Business;
    using Class;
    using Lorrerex.WebUtil;

    public partial class EmailMappingSetup : BasePage
    {
        /// <summary>
        /// Grid cell positions of the claim code and template columns; cells 0 and 1 hold the edit
        /// and delete links.
        /// </summary>
        private const int ClaimCodeCol = 2;
        private const int EmailTemplateCol = 3;
        /// <summary>
        /// View state keys for the cached lookup tables.
        /// </summary>
        private const string VsDtMed = "VsDtMed";
        private const string VsDtTemplate = "VsDtTemplate";

        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitializeControl();
            if (!this.IsPostBack)
            {
                // Only the first request binds here; on postbacks the grid is restored from view
                // state and rebound by the handlers that change it.
                this.BindData();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        /// <summary>
        /// Claim code lookup with ID and NAME columns. The first read loads the MED category and
        /// stores it in view state, so later reads, on this request and later postbacks, skip the
        /// database. The getter opens and closes its own connection.
        /// </summary>
        public DataTable DtMed
        {
            get
            {
                if (this.ViewState[VsDtMed] != null)
                    return (DataTable)ViewState[VsDtMed];

                this.OpenDB();
                var dataAdapter = new DropDownListDataManager();
                DataTable dt = dataAdapter.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();

                this.ViewState.Add(VsDtMed, dt);
                this.CloseDB();
                return dt;
            }
        }

        /// <summary>
        /// Uses the same caching as DtMed, for the EMAILTEMPLATE category.
        /// </summary>
        public DataTable DtTemplate
        {
            get
            {
                if (this.ViewState[VsDtTemplate] != null)
                    return (DataTable)ViewState[VsDtTemplate];

                this.OpenDB();
                var dataAdapter = new DropDownListDataManager();
                DataTable dt = dataAdapter.GetDropDownListCat(ref DbConn, "EMAILTEMPLATE", string.Empty).ToTable();
                this.ViewState.Add(VsDtTemplate, dt);
                this.CloseDB();
                return dt;
            }
        }

        /// <summary>
        /// Rebinds after changing EditIndex, since the grid keeps no data source across postbacks.
        /// </summary>
        protected void gvEmailMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            this.gvEmailMapping.EditIndex = e.NewEditIndex;
            this.BindData();
        }

        protected void gvEmailMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header and footer rows. Casting null succeeds, and the row type
            // check below keeps those rows out.
            DataRowView drv = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var lnkEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                var lnkDelete = (LinkButton)e.Row.Cells[1].Controls[0];
                // While a row is being edited, only that row keeps its links visible.
                if (this.gvEmailMapping.EditIndex > -1)
                {
                    lnkDelete.Visible = this.gvEmailMapping.EditIndex == e.Row.RowIndex;
                    lnkEdit.Visible = this.gvEmailMapping.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    lnkDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                if (drv != null)
                {
                    string sClaimCode = drv["sClaimCode"].ToString().Trim();
                    string sTemplateFID = drv["iEmailTemplateFID"].ToString().Trim();
                    var ddlClaimCode = (DropDownList)e.Row.Cells[ClaimCodeCol].FindControl("ddlClaimCode");
                    var ddlTemplate = (DropDownList)e.Row.Cells[EmailTemplateCol].FindControl("ddlTemplate");
                    if (ddlClaimCode != null && ddlTemplate != null)
                    {
                        // Selects the stored claim code and template in the edit row's dropdowns
                        // by their position in the bound tables. GetSelectedIndex falls back to
                        // the first item when the ID is absent.
                        ddlClaimCode.SelectedIndex = this.GetSelectedIndex((DataTable)ddlClaimCode.DataSource, sClaimCode);
                        ddlTemplate.SelectedIndex = this.GetSelectedIndex((DataTable)ddlTemplate.DataSource, sTemplateFID);
                    }
                }

                if (this.gvEmailMapping.EditIndex > -1 || e.Row.RowIndex > -1)
                {
                    var lblClaimCode = (Label)e.Row.Cells[ClaimCodeCol].FindControl("lblClaimCode");
                    var lblTemplateFID = (Label)e.Row.Cells[EmailTemplateCol].FindControl("lblTemplateFID");

                    if (lblTemplateFID != null && lblClaimCode != null)
                    {
                        // A template ID of 0 means the row has no template, which is shown as an
                        // empty label.
                        if (lblTemplateFID.Text.EqualsIgnoreCase("0"))
                        {
                            lblTemplateFID.Text = string.Empty;
                            return;
                        }
                        // Replaces the IDs in the read-only labels with names from the cached
                        // lookup tables.
                        this.DataTableSelect(this.DtTemplate, lblTemplateFID);
                        this.DataTableSelect(this.DtMed, lblClaimCode);
                    }
                }
            }
        }

        protected void gvEmailMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            this.gvEmailMapping.EditIndex = -1;
            this.BindData();
        }

        /// <summary>
        /// Saves the edit row after checking that no other mapping already uses the chosen claim
        /// code.
        /// </summary>
        protected void gvEmailMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            this.OpenDB();

            GridViewRow gvRow = this.gvEmailMapping.Rows[e.RowIndex];
            var emailAdapter = new EmailMappingAdapter();
            EmailMappingItem eItem = new EmailMappingItem
                {
                    sClaimCode = ((DropDownList)gvRow.Cells[ClaimCodeCol].Controls[1]).SelectedValue.Trim().Trim(),
                    iEmailTemplateFID = ((DropDownList)gvRow.Cells[EmailTemplateCol].Controls[1]).SelectedValue.ToInt32(),
                    iEmailMappingID = this.gvEmailMapping.DataKeys[e.RowIndex].Values[0].ToString().ToInt32()
                };

            var mapTypeList = Extensionz.IEnumToDt(emailAdapter.GetEmailMappingItem(ref this.DbConn)); //from db

            bool sExisted = false;
            if(mapTypeList != null && mapTypeList.Rows.Count > 0)
            {
                // Matches rows with the same claim code but a different mapping ID, so saving a
                // row with its own unchanged code passes. Example: editing mapping 7 to code OPD
                // while mapping 3 has OPD gives one match, and the update is refused.
                string filterExpression = string.Concat("sClaimCode='", eItem.sClaimCode, "' AND iEmailMappingID<>", eItem.iEmailMappingID);

                var dvExisting = new DataView(mapTypeList)
                {
                    RowFilter = filterExpression
                };
                sExisted = dvExisting.Count > 0;
            }

            if (sExisted == true)
            {
                MsgBox.MsgPrompt(this.Page, string.Concat(eItem.sClaimCode, " already existed in database."));
                this.CloseDB();
                return;
            }

            if (!emailAdapter.Update(ref this.DbConn, eItem))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                this.CloseDB();
                return;
            }

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");

            this.gvEmailMapping.EditIndex = -1;
            // Closed before BindData, which opens its own connection.
            this.CloseDB();
            this.BindData();
        }

        protected void gvEmailMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // An empty key leaves the grid and database untouched. After a delete, the connection
            // is closed before BindData opens its own.
            string rowID = this.gvEmailMapping.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(rowID))
            {
                var emailAdapter = new EmailMappingAdapter();
                this.OpenDB();
                if (!emailAdapter.Delete(ref this.DbConn, rowID))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    this.CloseDB();
                    return;
                }
                MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
                this.CloseDB();
                this.BindData();
            }
        }

        /// <summary>
        /// Loads all mappings; when there are none the grid binds to null and shows no rows.
        /// </summary>
        private void BindData()
        {
            this.OpenDB();

            var einfoAdapter = new EmailMappingAdapter();
            IEnumerable<EmailMappingItem> einfoItems = einfoAdapter.GetEmailMappingItem(ref this.DbConn);
            DataTable dtEmailMapping = null;
            if (einfoItems != null && einfoItems.Any())
            {
                dtEmailMapping = Extensionz.IEnumToDt(einfoItems);
            }

            // Closed before binding, since the row handler may load the lookup tables with their own connection.
            this.CloseDB();
            this.gvEmailMapping.DataSource = dtEmailMapping;
            this.gvEmailMapping.DataBind();
        }

        /// <summary>
        /// Returns the position of the first row whose ID matches sSelected, ignoring case, or 0
        /// when none does. That position is used as the dropdown index, so the dropdown's items
        /// must follow the table's row order with no item added in front.
        /// </summary>
        private int GetSelectedIndex(DataTable dt, string sSelected)
        {
            Helper.TrimDt(dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["ID"].ToString().EqualsIgnoreCase(sSelected))
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Filters dt on the label's ID and writes the matching NAME back into the label, or an
        /// empty string when nothing matches. Example: a label showing 5 becomes the NAME of the
        /// row with ID '5'.
        /// </summary>
        private void DataTableSelect(DataTable dt, Label lbl)
        {
            var dv = new DataView(dt)
            {
                RowFilter = "ID='" + lbl.Text.Trim() + "'"
            };
            lbl.Text = dv.Count > 0 ? dv[0].Row["NAME"].ToString().Trim() : "";
        }

        /// <summary>
        /// Inserts a new mapping, then rebinds with no row in edit mode. The connection is closed
        /// before BindData opens its own.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var emailAdapter = new EmailMappingAdapter();
            this.OpenDB();
            bool inserted = emailAdapter.Insert(ref this.DbConn);
            this.CloseDB();
            if (inserted)
            {
                this.gvEmailMapping.EditIndex = -1;
                this.BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
            }
        }
    }
}
