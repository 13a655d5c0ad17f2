/*
 * Provides an admin setup page for GL template rows, shown in a paged grid that can be sorted and
 * searched, with rows edited in place. On the first request for an allowed role, Page_Load builds
 * three lookup tables in ViewState: employee codes, medical codes and "other" fields. It then
 * binds the grid. BindData loads every template row, sorts and filters it in memory, and can put a
 * blank row at the top for adding. RowDataBound fills each row's labels or editors, using the
 * ViewState lookups to show field descriptions and to fill the field list for the chosen table.
 * RowUpdating inserts or updates based on the row key, and RowDeleting deletes.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Resource = Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseGlTemplateSetup : BasePage
    {
        /// <summary>
        /// Controls bound from the page markup; pager drives the grid's page size and index through
        /// pager_PageChanged.
        /// </summary>
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Label lblSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSearch;
        protected System.Web.UI.WebControls.TextBox txtSearch;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.GridView gvTemplate;
        protected BaseCustomPager pager;
        protected System.Web.UI.WebControls.Label lblMsg;

        #region Protected Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included; an empty role hides the page here and
            // again through the default branch below.
            InitControls();

            // Only the "hr" and "admin" roles get content. The lookups and the first bind happen
            // only on the first request, and postbacks rely on ViewState and the grid's own state.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":

                    if (!Page.IsPostBack)
                    {
                        // Must come before BindData, because RowDataBound and FillDdlField cast
                        // the VsEmployee, VsMapClaim and VsOther ViewState entries and would get
                        // null tables without it.
                        Initialization();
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

        protected void gvTemplate_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Each data row renders either its read-only template (labels) or its edit template (text
        /// boxes and dropdowns), so every FindControl result is null-checked. A column that is
        /// empty after ToTrim leaves its control at its markup default.
        /// </summary>
        protected void gvTemplate_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                // DataItem is a DataRowView because BindData always binds a DataTable.
                var rowView = (DataRowView)e.Row.DataItem;

                //HEADER
                var lblHeaderText = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblHeaderText");
                if (lblHeaderText != null && !string.IsNullOrEmpty(rowView["HEADER"].ToTrim()))
                {
                    lblHeaderText.Text = rowView["HEADER"].ToTrim();
                }
                var txtHeaderText = (System.Web.UI.WebControls.TextBox)e.Row.FindControl("txtHeaderText");
                if (txtHeaderText != null && !string.IsNullOrEmpty(rowView["HEADER"].ToTrim()))
                {
                    txtHeaderText.Text = rowView["HEADER"].ToTrim();
                }

                //TABLE
                var lblTable = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblTable");
                if (lblTable != null && !string.IsNullOrEmpty(rowView["TABLE"].ToTrim()))
                {
                    lblTable.Text = rowView["TABLE"].ToTrim();
                }
                var ddlTable = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("ddlTable");
                if (ddlTable != null)
                {
                    // The table list is rebuilt for each edit row, with a blank first item
                    // selected as the default before the stored TABLE value is matched.
                    BindDdl(ddlTable, Resource.GetGlTable, false);
                    ddlTable.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                    ddlTable.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlTable, rowView["TABLE"].ToTrim());
                }

                //FIELD
                var lblField = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblField");
                // lblTable.Text is set above only in the read-only template, so the table name
                // chooses the lookup that turns the stored FIELD code into display text. Any other
                // table name leaves the label empty.
                if (lblTable != null && lblField != null && !string.IsNullOrEmpty(rowView["FIELD"].ToTrim()))
                {
                    switch (lblTable.Text)
                    {
                        case "EMPLOYEE":
                            lblField.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsEmployee"], rowView["FIELD"].ToTrim());
                            break;
                        case "MEDICAL":
                            lblField.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsMapClaim"], rowView["FIELD"].ToTrim());
                            break;
                        case "OTHER":
                            // VsOther keeps the stored key in DATABASE1 and the display text in
                            // FIELD. For example, TABLE "OTHER" with FIELD "K" filters on
                            // DATABASE1='K' and shows that row's FIELD, or an empty string when
                            // nothing matches.
                            var dv = new DataView((DataTable)ViewState["VsOther"]) { RowFilter = string.Format("{0}='{1}'", "DATABASE1", rowView["FIELD"].ToTrim()) };
                            lblField.Text = dv.Count <= 0 ? string.Empty : dv[0].Row["FIELD"].ToTrim();
                            break;
                    }
                }
                var ddlField = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("ddlField");
                // Depends on ddlTable having just been bound and selected, because the field list
                // is chosen from its SelectedValue. FillDdlField always inserts a blank item at
                // index 0, so SelectedIndex 0 is valid.
                if (ddlTable != null && ddlField != null)
                {
                    FillDdlField(ddlField, ddlTable.SelectedValue);
                    ddlField.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlField, rowView["FIELD"].ToTrim());
                }

                //ORDER
                var lblOrder = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblOrder");
                // SORT_NO, FORMAT, START_INDEX and END_INDEX follow the same pattern: the label in
                // read-only mode, the text box in edit mode.
                if (lblOrder != null && !string.IsNullOrEmpty(rowView["SORT_NO"].ToTrim()))
                {
                    lblOrder.Text = rowView["SORT_NO"].ToTrim();
                }
                var txtOrder = (CustomTextBox)e.Row.FindControl("txtOrder");
                if (txtOrder != null && !string.IsNullOrEmpty(rowView["SORT_NO"].ToTrim()))
                {
                    txtOrder.Text = rowView["SORT_NO"].ToTrim();
                }

                //FORMAT
                var lblFormat = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblFormat");
                if (lblFormat != null && !string.IsNullOrEmpty(rowView["FORMAT"].ToTrim()))
                {
                    lblFormat.Text = rowView["FORMAT"].ToTrim();
                }
                var txtFormat = (System.Web.UI.WebControls.TextBox)e.Row.FindControl("txtFormat");
                if (txtFormat != null && !string.IsNullOrEmpty(rowView["FORMAT"].ToTrim()))
                {
                    txtFormat.Text = rowView["FORMAT"].ToTrim();
                }

                //INDEX FROM
                var lblIndexFrom = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblIndexFrom");
                if (lblIndexFrom != null && !string.IsNullOrEmpty(rowView["START_INDEX"].ToTrim()))
                {
                    lblIndexFrom.Text = rowView["START_INDEX"].ToTrim();
                }
                var txtIndexFrom = (CustomTextBox)e.Row.FindControl("txtIndexFrom");
                if (txtIndexFrom != null && !string.IsNullOrEmpty(rowView["START_INDEX"].ToTrim()))
                {
                    txtIndexFrom.Text = rowView["START_INDEX"].ToTrim();
                }

                //INDEX TO
                var lblIndexTo = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblIndexTo");
                if (lblIndexTo != null && !string.IsNullOrEmpty(rowView["END_INDEX"].ToTrim()))
                {
                    lblIndexTo.Text = rowView["END_INDEX"].ToTrim();
                }
                var txtIndexTo = (CustomTextBox)e.Row.FindControl("txtIndexTo");
                if (txtIndexTo != null && !string.IsNullOrEmpty(rowView["END_INDEX"].ToTrim()))
                {
                    txtIndexTo.Text = rowView["END_INDEX"].ToTrim();
                }
            }
        }

        protected void gvTemplate_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            // Setting EditIndex and rebinding switches that row to its edit template, and
            // RowDataBound then fills its editors.
            gvTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvTemplate_RowCancelingEdit(object sender, System.Web.UI.WebControls.GridViewCancelEditEventArgs e)
        {
            // -1 means no row is in edit mode. Rebinding without isInserting also drops an unsaved
            // blank row added by btnAddRow.
            gvTemplate.EditIndex = -1;
            BindData();
        }

        protected void gvTemplate_RowUpdating(object sender, System.Web.UI.WebControls.GridViewUpdateEventArgs e)
        {
            // The first data key value is the record id; it falls back to 0 when the key has no
            // values.
            var id = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var thisRow = gvTemplate.Rows[e.RowIndex];

            // The casts assume the row is in its edit template, where these editors exist. The
            // numeric fields are parsed from text with ToInt.
            var entity = new GlTemplateEntity
                             {
                                 Id = id,
                                 Header = ((System.Web.UI.WebControls.TextBox)thisRow.FindControl("txtHeaderText")).Text,
                                 TableName = ((System.Web.UI.WebControls.DropDownList)thisRow.FindControl("ddlTable")).SelectedValue,
                                 Field = ((System.Web.UI.WebControls.DropDownList)thisRow.FindControl("ddlField")).SelectedValue,
                                 Format = ((System.Web.UI.WebControls.TextBox)thisRow.FindControl("txtFormat")).Text,
                                 SortNo = ((CustomTextBox)thisRow.FindControl("txtOrder")).Text.ToInt(),
                                 StartIndex = ((CustomTextBox)thisRow.FindControl("txtIndexFrom")).Text.ToInt(),
                                 EndIndex = ((CustomTextBox)thisRow.FindControl("txtIndexTo")).Text.ToInt()
                             };

            // A positive id means an existing record is updated; otherwise the row came from
            // btnAddRow and is inserted.
            if (entity.Id > 0)
                Handler.Update<GlTemplateEntity>(entity);
            else
                Handler.Insert<GlTemplateEntity>(entity);

            // Edit mode is cleared before rebinding so the saved data shows read-only.
            gvTemplate.EditIndex = -1;
            BindData();

            MsgBox.Prompt(Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        protected void gvTemplate_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            var id = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            var entity = new GlTemplateEntity { Id = id };
            // A row with id 0 (not yet stored) is ignored: nothing is deleted, rebound or
            // prompted.
            if (entity.Id > 0)
            {
                Handler.Delete<GlTemplateEntity>(entity);
                gvTemplate.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Rebinds with the current search text and column; the filter itself is applied in
            // BindData.
            BindData();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Rebinds with a blank row opened for editing at the top.
            BindData(true);
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the field choices of the row being edited when its table changes; the
            // earlier field selection is not kept.
            BindDdlField();
        }

        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            // Edit mode is cleared so the edit index does not point at a row on the new page.
            gvTemplate.EditIndex = -1;
            gvTemplate.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so page 3 becomes PageIndex 2;
            // values below 1 clamp to 0.
            gvTemplate.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            BindData(false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Binds the grid data.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            // Fetches all template rows; sorting, searching and paging are then done in memory on
            // the returned table.
            var param = new GlTemplateParam
                            {
                                OrderBy = GlTemplateParam.OrderBys.NoAsc,
                            };
            var dt = Handler.Get<GlTemplateEntity>(param);

            // ddlSortBy's selected value is used directly as the DataView sort expression.
            var dw = new DataView(dt) { Sort = ddlSortBy.SelectedValue };
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                dw.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            // ToTable copies the sorted, filtered rows, so the blank row inserted next and the
            // pager both work on that order.
            dt = dw.ToTable();

            if (isInserting)
            {
                // The new blank row goes first and EditIndex 0 opens it in the edit template; its
                // key is empty, so RowUpdating inserts it.
                dt.Rows.InsertAt(dt.NewRow(), 0);
                gvTemplate.EditIndex = 0;
            }

            // The pager receives the final table before the grid binds to it.
            pager.SetPager(dt, null, gvTemplate);
            gvTemplate.DataSource = dt;
            gvTemplate.DataBind();
        }

        /// <summary>
        /// Binds the ddl Field.
        /// </summary>
        private void BindDdlField()
        {
            // Does nothing unless a row is in edit mode, because only that row has the table and
            // field dropdowns.
            if (gvTemplate.EditIndex > -1)
            {
                var thisRow = gvTemplate.Rows[gvTemplate.EditIndex];
                var tableName = ((System.Web.UI.WebControls.DropDownList)thisRow.FindControl("ddlTable")).SelectedValue;
                var ddlField = (System.Web.UI.WebControls.DropDownList)thisRow.FindControl("ddlField");

                FillDdlField(ddlField, tableName);
            }
        }

        /// <summary>
        /// Chooses the ViewState lookup for the table name. EMPLOYEE and MEDICAL bind CODE as value
        /// and DESC as text, while OTHER binds DATABASE1 as value and FIELD as text. Any other
        /// name, including blank, binds nothing and only adds the blank item.
        /// </summary>
        private void FillDdlField(System.Web.UI.WebControls.DropDownList ddlField, string tableName)
        {
            DataTable dt;
            switch (tableName)
            {
                case "EMPLOYEE":
                    dt = (DataTable)ViewState["VsEmployee"];
                    BindDdl(ddlField, dt, false, "CODE", "DESC");
                    break;
                case "MEDICAL":
                    dt = (DataTable)ViewState["VsMapClaim"];
                    BindDdl(ddlField, dt, false, "CODE", "DESC");
                    break;
                case "OTHER":
                    dt = (DataTable)ViewState["VsOther"];
                    BindDdl(ddlField, dt, false, "DATABASE1", "FIELD");
                    break;
            }
            // A blank entry is always placed first, so callers can reset the list with
            // SelectedIndex 0.
            ddlField.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
        }

        #endregion

        #region Initialization

        private void InitControls()
        {
            // Runs before the role check in Page_Load. An empty role hides the page, and otherwise
            // the page's location is recorded on SignInToken.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "GL Template Setup";
        }

        private void Initialization()
        {
            // Loads the GL template XML from the ledger template folder; the result may be null,
            // which the lookup code below checks.
            var glTemplateDir = WebPathUtil.ServerMapPath(WebPathUtil.TemplateLedgerPath + "Gl.xml");
            var ds = XmlUtil.GetXml(glTemplateDir);

            #region LOV-Ds

            // These rows are not read here; only Clone uses the table's columns, as the schema for
            // VsOther.
            var param = new RTableParam
                            {
                                Field = RTableParam.Fields.Database1,
                                Query = { InDatabase = Resource.GetGlTableList },
                                OrderBy = RTableParam.OrderBys.AnyAsc
                            };
            var dtTable = Handler.Get<RTableEntity>(param);

            // Each lookup is built only while its ViewState entry is missing and is then reused
            // across postbacks. The tables are sorted by DESC so dropdowns list descriptions
            // alphabetically.
            if (ViewState["VsEmployee"] == null)
            {
                var dt = DataUtil.GetCodeTable();

                // Appends names from the XML's "Template" table tagged EMPLOYEE, while the medical
                // lookup below uses the first table tagged MEDICAL.
                if (ds != null)
                    GlUtil.AppendColName(ref dt, ds.Tables["Template"], "EMPLOYEE");
                var dv = new DataView(dt) { Sort = "DESC" };
                ViewState.Add("VsEmployee", dv.ToTable());
            }

            if (ViewState["VsMapClaim"] == null)
            {
                var dt = DataUtil.GetCodeTable();

                if (ds != null)
                    GlUtil.AppendColName(ref dt, ds.Tables[0], "MEDICAL");
                var dv = new DataView(dt) { Sort = "DESC" };
                ViewState.Add("VsMapClaim", dv.ToTable());
            }

            if (ViewState["VsOther"] == null)
            {
                // Clone copies the columns without rows. Each GetGlOtherField entry adds one row
                // with its key in DATABASE1 and its value in FIELD, and the rows are then sorted
                // by FIELD.
                var dt = dtTable.Clone();
                foreach (var item in Resource.GetGlOtherField)
                {
                    var row = dt.NewRow();
                    row["DATABASE1"] = item.Key;
                    row["FIELD"] = item.Value;
                    dt.Rows.Add(row);
                }

                var dv = new DataView(dt) { Sort = "FIELD" };
                ViewState.Add("VsOther", dv.ToTable());
            }
            #endregion
        }

        #endregion
    }
}
