/*
 * Maintains groups of template fields for a chosen claim code and sub-claim. They are shown in an
 * editable GridView where each row pairs a group name with one template column and a required
 * flag. The claim code list is filled from the "MED" category. The sub-claim list comes from a
 * table cached in view state, which ddlClaimCode_SelectedIndexChanged later filters by MAPCLAIM.
 * TemplateTable loads the claim template from the file named for the selected claim code. The
 * template turns stored column names into "HEADER - FIELD" labels and builds the ID/NAME list of
 * columns to choose from. Add, update and delete go through GroupFieldAdapter and, on success, end
 * edit mode and rebind the grid with BindData.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class FieldGrouping : FrontEndBasePage
    {
        #region "CONSTANTS..."

        /// <summary>
        /// View state key under which FillDdl caches the full sub-claim table.
        /// </summary>
        private const string VsTemplate = "vsTemplate";

        /* Grid View Constants */
        private const int GroupNameCol = 2;
        /// <summary>
        /// Cell indexes that gvGroupField_RowUpdating uses to find a row's edit controls.
        /// </summary>
        private const int ColumnNameCol = 3;
        private const int ReqFieldCol = 4;

        #endregion

        #region "PROPERTIES..."

        private DataTable TemplateTable
        {
            // Returns null until both lists have a non-blank choice, since index 0 is the blank
            // item inserted by FillDdl. Every read looks up the template file name and loads the
            // template again, opening and closing the connection itself.
            get
            {
                if (this.ddlClaimCode.SelectedIndex > 0 && this.ddlSubClaim.SelectedIndex > 0)
                {
                    OpenDB();

                    // Get the template table
                    DataTable dtTemplate = Helper.LoadTemplate(
                        PathHelper.AssembleTemplatePath(
                            new ClaimTemplateAdapter().GetClaimTemplateFileName(ref this.DbConn, this.ddlClaimCode.SelectedValue.Trim()).Trim()
                        )
                    );

                    CloseDB();
                    return dtTemplate;
                }

                return null;
            }
        }

        public DataView dvTemplate
        {
            get
            {
                // Null when TemplateTable is null; otherwise a view over the ID/NAME table built
                // by CreateTemplateTable.
                if (this.TemplateTable != null)
                {
                    return new DataView(this.CreateTemplateTable(this.TemplateTable));
                }

                return null;
            }
        }

        #endregion

        #region "EVENT HANDLERS..."

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitializeControl runs on every request, but the lists and grid are filled only on
            // the first.
            InitializeControl();

            if (!IsPostBack)
            {
                FillDdl();
                BindData();
            }
        }

        /// <summary>
        /// Initialize the general page controls
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);    // set no cache
        }

        protected void dgGroupField_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only plain and alternating data rows get the link handling below.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton lkEdit = (LinkButton)e.Item.Cells[0].Controls[0];
                LinkButton lkDelete = (LinkButton)e.Item.Cells[1].Controls[0];

                // While a row is being edited, only that row keeps its Edit and Delete links, so
                // no other row can be edited or deleted meanwhile.
                if (this.gvGroupField.EditIndex > -1)
                {
                    lkDelete.Visible = (this.gvGroupField.EditIndex == e.Item.DataSetIndex);
                    lkEdit.Visible = (this.gvGroupField.EditIndex == e.Item.DataSetIndex);
                }
                else
                {
                    // Outside edit mode, deleting asks the browser for confirmation first; a false
                    // result from confirm cancels the postback.
                    lkDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                if (this.TemplateTable != null)
                {
                    DataRowView drvRow = e.Item.DataItem as DataRowView;

                    if (drvRow != null)
                    {
                        // Process the header-text and column name
                        DataView dvCols = new DataView(this.TemplateTable)
                        {
                            RowFilter = ("UseField = '" + drvRow["COLUMN_NAME"].ToString().Trim() + "'")
                        };

                        // The template row whose UseField equals the stored COLUMN_NAME supplies
                        // the header text. Example: COLUMN_NAME "amt" matching HeaderText "Amount"
                        // shows "AMOUNT - AMT". Without a match, the cells keep their bound text.
                        if (dvCols.Count > 0)
                        {
                            e.Item.Cells[3].Text = (dvCols[0].Row["HeaderText"].ToString().Trim().ToUpper() + " - " + dvCols[0].Row["UseField"].ToString().Trim().ToUpper());

                            /* Mandatory checkbox */
                            Label rfChkBox = (Label)e.Item.Cells[4].Controls[0];
                            rfChkBox.Text = Helper.ReturnYesNo(rfChkBox.Text);
                        }
                    }
                }
            }
        }

        protected void gvGroupField_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The grid is rebound after the edit index changes so the chosen row renders in edit
            // mode.
            this.gvGroupField.EditIndex = e.NewEditIndex;

            OpenDB();
            this.BindData();
            CloseDB();
        }

        protected void gvGroupField_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Same link rules as the DataGrid handler above, but RowIndex identifies the edited
            // row.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lkEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lkDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                if (this.gvGroupField.EditIndex > -1)
                {
                    lkDelete.Visible = (this.gvGroupField.EditIndex == e.Row.RowIndex);
                    lkEdit.Visible = (this.gvGroupField.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    lkDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                DataRowView drvRow = (DataRowView)e.Row.DataItem;

                if (drvRow != null)
                {
                    Label lblReqField = e.Row.Cells[4].FindControl("lblRequiredField") as Label;   // required field

                    if (lblReqField != null)
                    {
                        // The stored required-flag value is shown through Helper.ReturnYesNo.
                        lblReqField.Text = Helper.ReturnYesNo(lblReqField.Text);
                    }

                    // refilter the datatable
                    DataView dv = new DataView(this.TemplateTable)
                    {
                        RowFilter = ("UseField = '" + drvRow["COLUMN_NAME"].ToString().Trim() + "'")
                    };

                    // Runs only when the template has a column whose UseField equals the row's
                    // COLUMN_NAME. Otherwise the label keeps its bound text and the drop-down
                    // keeps its default selection.
                    if (dv.Count > 0)
                    {
                        //  Process the header-text and column name
                        Label lblColName = e.Row.Cells[4].FindControl("lblColumnName") as Label;

                        if (lblColName != null)
                        {
                            lblColName.Text = (dv[0].Row["HeaderText"].ToString().Trim().ToUpper() + " - " + dv[0].Row["UseField"].ToString().Trim().ToUpper());
                        }

                        DropDownList ddlColName = e.Row.Cells[4].FindControl("ddlColumnName") as DropDownList;

                        if (ddlColName != null)
                        {
                            // Preselects the stored column so an edit starts from the current
                            // value.
                            ddlColName.SelectedValue = drvRow["COLUMN_NAME"].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void gvGroupField_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

            // -1 ends edit mode.
            this.gvGroupField.EditIndex = -1;

            OpenDB();
            this.BindData();
            CloseDB();
        }

        protected void gvGroupField_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

            // The first data key is the group field id and the second is the group column id; both
            // are parsed with ToInt32.
            String gsGroupFieldId = this.gvGroupField.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            String gsGroupFieldColId = this.gvGroupField.DataKeys[e.RowIndex].Values[1].ToString().Trim();

            GridViewRow gvRow = this.gvGroupField.Rows[e.RowIndex];

            // The group record takes its claim code and sub-claim from the current list
            // selections, not from the row.
            GroupFieldItem objGroupField = new GroupFieldItem
            {
                Id = gsGroupFieldId.ToInt32(), 
                sGroupName = ((TextBox)gvRow.Cells[GroupNameCol].FindControl("txtGroupName")).Text, 
                sSubCode = this.ddlSubClaim.SelectedValue.Trim(),
                sClaimCode = this.ddlClaimCode.SelectedValue.Trim()
            };

            // GroupFieldFid ties this column to the group built above.
            GroupFieldColItem objGroupCol = new GroupFieldColItem
            {
                Id = gsGroupFieldColId.ToInt32(), 
                GroupFieldFid = objGroupField.Id, 
                bRequired = ((CheckBox)gvRow.Cells[ReqFieldCol].FindControl("chkReqField")).Checked,
                sColName = ((DropDownList)gvRow.Cells[ColumnNameCol].FindControl("ddlColumnName")).SelectedValue.Trim()
            };

            GroupFieldAdapter adpGroupField = new GroupFieldAdapter();

            OpenDB();

            // Edit mode ends only on success. On failure the row stays in edit mode and no message
            // is shown.
            if (adpGroupField.UpdateGroupFieldColumn(ref DbConn, objGroupField, objGroupCol))
            {
                this.gvGroupField.EditIndex = -1;
                this.BindData();
            }

            CloseDB();
        }

        protected void gvGroupField_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            if (this.gvGroupField.DataKeys[e.RowIndex] != null)
            {
                Int32 gsGroupFieldId = this.gvGroupField.DataKeys[e.RowIndex].Values[0].ToString().ToInt32();
                Int32 gsGroupFieldColId = this.gvGroupField.DataKeys[e.RowIndex].Values[1].ToString().ToInt32();

                GroupFieldAdapter adpGroupField = new GroupFieldAdapter();

                OpenDB();

                // As with update, the grid is rebound only on success and otherwise left unchanged
                // without a message.
                if (adpGroupField.RemoveGroupFieldColumn(ref DbConn, gsGroupFieldId, gsGroupFieldColId))
                {
                    this.gvGroupField.EditIndex = -1;
                    this.BindData();
                }

                CloseDB();
            }
        }
        #endregion

        #region "FUNCTIONS..."

        /// <summary>
        /// Binding the dataset to the gridview
        /// </summary>
        public void BindData()
        {
            GroupFieldAdapter adpGroupField = new GroupFieldAdapter();
            // Either selected value is an empty string when the blank item is chosen, and it is
            // passed on as it is. Because this uses DbConn, callers open the connection first. The
            // result goes through TrimDt before binding.
            DataTable dtGroup =  adpGroupField.GetGroupField(ref DbConn, this.ddlClaimCode.SelectedValue.Trim(), this.ddlSubClaim.SelectedValue.Trim());

            this.gvGroupField.DataSource = dtGroup.TrimDt();
            this.gvGroupField.DataBind();
        }

        private void FillDdl()
        {
            DropDownListDataManager ddlDataMgr = new DropDownListDataManager();
            
            OpenDB();

            SubClaimAdapter adpSubClaim = new SubClaimAdapter();
            
            /* Claim Code */
            this.ddlClaimCode.DataSource = ddlDataMgr.GetDropDownListCat(ref DbConn, "MED", string.Empty);
            this.ddlClaimCode.DataBind();
            this.ddlClaimCode.Items.Insert(0, new ListItem("", ""));

            /* Load template */
            DataTable dtSubClaim;

            // The sub-claim table is read from the database once and kept in view state, so
            // ddlClaimCode_SelectedIndexChanged can filter it without a query; that handler relies
            // on this entry existing.
            if (this.ViewState[FieldGrouping.VsTemplate] == null)
            {
                dtSubClaim = adpSubClaim.GetSubClaim(ref DbConn, null, null);
                this.ViewState.Add(FieldGrouping.VsTemplate, dtSubClaim);
            }
            else
            {
                dtSubClaim = (DataTable)this.ViewState[FieldGrouping.VsTemplate];
            }
            
            // Sorted by SUBCLAIM. This first list holds every sub-claim, whatever the claim code.
            DataView dvSubClaim = new DataView(dtSubClaim)
            {
                Sort = "SUBCLAIM"
            };

            this.ddlSubClaim.DataSource = dvSubClaim.ToTable();
            this.ddlSubClaim.DataBind();
            this.ddlSubClaim.Items.Insert(0, new ListItem("", ""));

            CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank item, so both lists need a real choice before a row is
            // inserted.
            if (this.ddlClaimCode.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select claim type.");
            }
            else if (this.ddlSubClaim.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select sub claim.");
            }
            else
            {
                GroupFieldAdapter adpGroupField = new GroupFieldAdapter();

                OpenDB();

                // Inserts an empty row for the selected pair, then leaves edit mode and rebinds so
                // the new row appears.
                if (adpGroupField.InsertNewGroupFieldColumn(ref DbConn, this.ddlClaimCode.SelectedValue.Trim(), this.ddlSubClaim.SelectedValue.Trim()))
                {
                    this.gvGroupField.EditIndex = -1;
                    this.BindData();
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                }

                CloseDB();
            }
        }

        /// <summary>
        /// Turns template rows into an ID/NAME table: ID is the upper-case USEFIELD, and NAME is
        /// the upper-case HEADERTEXT, " - " and ID. Example: USEFIELD "amt" with HEADERTEXT
        /// "Amount" gives ID "AMT" and NAME "AMOUNT - AMT". A null input returns null.
        /// </summary>
        private DataTable CreateTemplateTable(DataTable dtTemplate)
        {
            DataTable dtTemp = null;

            if (dtTemplate != null)
            {
                TsList<MethodTableItem> lstMethod = new TsList<MethodTableItem>();

                // Inserting all the template columns into table

                for (Int32 i = 0; i < dtTemplate.Rows.Count; ++i)
                {
                    String gsColName = dtTemplate.Rows[i]["USEFIELD"].ToString().Trim().ToUpper();
                    String gsColHeaderText = (dtTemplate.Rows[i]["HEADERTEXT"].ToString().Trim().ToUpper() + " - " + gsColName);

                    lstMethod.Add(new MethodTableItem(gsColName, gsColHeaderText));
                }

                // The list is assigned to the DataTable variable, and its first two columns are
                // renamed ID and NAME for binding.
                dtTemp = lstMethod;
                dtTemp.Columns[0].ColumnName = "ID";
                dtTemp.Columns[1].ColumnName = "NAME";
            }

            return dtTemp;
        }

        #endregion

        #region "EVENT HANDLERS..."

        /// <summary>
        /// SelectedIndexChanged handler of the claim code drop down list (ddlClaimCode)
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the blank item changes nothing, so the sub-claim list and grid keep their
            // previous content.
            if (this.ddlClaimCode.SelectedIndex > 0)
            {
                // Keeps only the cached sub-claims whose MAPCLAIM equals the chosen claim code.
                DataView dv1 = new DataView((DataTable)this.ViewState[FieldGrouping.VsTemplate])
                {
                    Sort = "SUBCLAIM",
                    RowFilter = ("MAPCLAIM = '" + ddlClaimCode.SelectedValue.Trim() + "'")
                };

                // Cleared first so sub-claims of the previous claim code do not remain. When none
                // match, the list stays empty with no blank item.
                this.ddlSubClaim.Items.Clear();

                if (dv1.Count > 0)
                {
                    this.ddlSubClaim.DataSource = dv1.ToTable();
                    this.ddlSubClaim.DataBind();
                    this.ddlSubClaim.Items.Insert(0, new ListItem("", ""));
                }

                // The grid is rebound at once, and since no sub-claim is picked yet in the
                // refilled list, GetGroupField receives an empty sub-claim value.
                this.OpenDB();
                this.BindData();
                this.CloseDB();
            }
        }

        /// <summary>
        /// SelectedIndexChanged handler of the sub claim drop down list (ddlSubClaim)
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void ddlSubClaim_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a sub-claim only rebinds the grid for the new pair.
            this.OpenDB();
            this.BindData();
            this.CloseDB();
        }

        #endregion
    }
}
