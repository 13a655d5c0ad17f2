/*
 * Runs an admin grid that edits GL export template rows, each pairing a header text with a source
 * table, a field, a format, a sort order and a start/end index range. On the first request,
 * Initialization builds three lookup tables in ViewState: VsEmployee and VsMapClaim from the code
 * table plus the Gl.xml template, and VsOther from a resource list. RowDataBound and FillDdlField
 * depend on those lookup tables on every postback. The table dropdown drives which lookup fills
 * the field dropdown. Grid events set EditIndex, write through Handler and rebind via BindData.
 */
namespace Lorrerex.Solution.Claim.Web.Setup
{
    #region

    using System;
    using System.Data;
    using System.Web.UI.WebControls;

    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Shared.Handlers;
    using Lorrerex.Solution.Claim.Core;
    using Lorrerex.Solution.Claim.Core.Entities;
    using Lorrerex.Solution.Claim.Core.Params;
    using Lorrerex.Solution.Claim.Core.Utils;
    using Lorrerex.Solution.Claim.Web.Core;
    using Lorrerex.Solution.Claim.Web.Core.Utils;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc.MsgBoxs;

    #endregion

    [RoleAttribute("admin")]
    public partial class GlTemplateSetup : BasePage
    {
        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls may already have hidden the page for an empty role. The switch below
            // then hides it again and returns.
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                    break;

                case "admin":
                    break;

                default:
                    Page.Visible = false;
                    return;
            }

            // Initialization must run before the first BindData, because RowDataBound reads the
            // ViewState lookup tables that it fills. On postbacks those tables come back from
            // ViewState rather than being rebuilt.
            if (!Page.IsPostBack)
            {
                Initialization();
                BindData(false);
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvTemplate_RowCommand(object sender, GridViewCommandEventArgs e) {}

        protected void gvTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView)e.Row.DataItem;

                var lblHeaderText = (Label)e.Row.FindControl("lblHeaderText");
                if (lblHeaderText != null && !string.IsNullOrEmpty(drv["HEADER"].ToTrim()))
                {
                    lblHeaderText.Text = drv["HEADER"].ToTrim();
                }

                var txtHeaderText = (TextBox)e.Row.FindControl("txtHeaderText");
                if (txtHeaderText != null && !string.IsNullOrEmpty(drv["HEADER"].ToTrim()))
                {
                    txtHeaderText.Text = drv["HEADER"].ToTrim();
                }

                var lblTable = (Label)e.Row.FindControl("lblTable");
                if (lblTable != null && !string.IsNullOrEmpty(drv["TABLE"].ToTrim()))
                {
                    lblTable.Text = drv["TABLE"].ToTrim();
                }

                var ddlTable = (DropDownList)e.Row.FindControl("ddlTable");
                if (ddlTable != null)
                {
                    // The table dropdown gets the GL table resource list plus a blank first item.
                    // It is preselected to the stored TABLE, which must happen before the field
                    // dropdown is filled below.
                    BindDdl(ddlTable, Resource.GetGlTable, false);
                    ddlTable.Items.Insert(0, new ListItem("", ""));
                    ddlTable.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlTable, drv["TABLE"].ToTrim());
                }

                // Bind Fields
                var lblField = (Label)e.Row.FindControl("lblField");
                // The field label resolves the stored FIELD code against the lookup for the row's
                // table, using the label text set just above. If TABLE was empty or is not one of
                // the three known names, the label is left unchanged.
                if (lblTable != null && lblField != null && !string.IsNullOrEmpty(drv["FIELD"].ToTrim()))
                {
                    switch (lblTable.Text)
                    {
                        case "EMPLOYEE":
                            lblField.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsEmployee"],
                                                                  drv["FIELD"].ToTrim());
                            break;

                        case "MEDICAL":
                            lblField.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsMapClaim"],
                                                                  drv["FIELD"].ToTrim());
                            break;

                        case "OTHER":
                            var dv = new DataView((DataTable)ViewState["VsOther"]);
                            // For OTHER rows the stored FIELD is a DATABASE1 key, and the display
                            // text is that row's FIELD column. When no row matches, the label
                            // becomes empty.
                            dv.RowFilter = "DATABASE1='" + drv["FIELD"].ToTrim() + "'";
                            lblField.Text = dv.Count > 0 ? dv[0].Row["FIELD"].ToTrim() : string.Empty;
                            break;
                    }
                }

                var ddlField = (DropDownList)e.Row.FindControl("ddlField");
                // The field list depends on the table dropdown's current selection, so it is built
                // only after ddlTable has been matched to the stored TABLE. It starts on the blank
                // item, then moves to the stored FIELD if present.
                if (ddlTable != null && ddlField != null)
                {
                    FillDdlField(ddlField, ddlTable.SelectedValue);
                    ddlField.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlField, drv["FIELD"].ToTrim());
                }

                var lblOrder = (Label)e.Row.FindControl("lblOrder");
                // SORT_NO, START_INDEX and END_INDEX are shown only when non-empty, and their edit
                // boxes are filled by the same rule.
                if (lblOrder != null && !string.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                {
                    lblOrder.Text = drv["SORT_NO"].ToTrim();
                }

                var txtOrder = (CustomTextBox)e.Row.FindControl("txtOrder");
                if (txtOrder != null && !string.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                {
                    txtOrder.Text = drv["SORT_NO"].ToTrim();
                }

                var lblFormat = (Label)e.Row.FindControl("lblFormat");
                if (lblFormat != null && !string.IsNullOrEmpty(drv["FORMAT"].ToTrim()))
                {
                    lblFormat.Text = drv["FORMAT"].ToTrim();
                }

                var txtFormat = (TextBox)e.Row.FindControl("txtFormat");
                if (txtFormat != null && !string.IsNullOrEmpty(drv["FORMAT"].ToTrim()))
                {
                    txtFormat.Text = drv["FORMAT"].ToTrim();
                }

                var lblIndexFrom = (Label)e.Row.FindControl("lblIndexFrom");
                if (lblIndexFrom != null && !string.IsNullOrEmpty(drv["START_INDEX"].ToTrim()))
                {
                    lblIndexFrom.Text = drv["START_INDEX"].ToTrim();
                }

                var txtIndexFrom = (CustomTextBox)e.Row.FindControl("txtIndexFrom");
                if (txtIndexFrom != null && !string.IsNullOrEmpty(drv["START_INDEX"].ToTrim()))
                {
                    txtIndexFrom.Text = drv["START_INDEX"].ToTrim();
                }

                var lblIndexTo = (Label)e.Row.FindControl("lblIndexTo");
                if (lblIndexTo != null && !string.IsNullOrEmpty(drv["END_INDEX"].ToTrim()))
                {
                    lblIndexTo.Text = drv["END_INDEX"].ToTrim();
                }

                var txtIndexTo = (CustomTextBox)e.Row.FindControl("txtIndexTo");
                if (txtIndexTo != null && !string.IsNullOrEmpty(drv["END_INDEX"].ToTrim()))
                {
                    txtIndexTo.Text = drv["END_INDEX"].ToTrim();
                }
            }
        }

        protected void gvTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvTemplate.EditIndex = e.NewEditIndex;
            BindData(false);
        }

        protected void gvTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvTemplate.EditIndex = -1;
            BindData(false);
        }

        protected void gvTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // As in the other grids, the Id comes from the first DataKey value, or 0 when none
            // exists. A zero Id means Insert rather than Update.
            int iD = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0
                          ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToInt()
                          : 0;

            var dr = gvTemplate.Rows[e.RowIndex];
            // The edit controls are read straight from the row being updated. Order and index text
            // goes through ToInt before it is stored in the numeric fields.
            var entity = new GlTemplateEntity
                             {
                                 Id = iD,
                                 Header = ((TextBox)dr.FindControl("txtHeaderText")).Text,
                                 TableName = ((DropDownList)dr.FindControl("ddlTable")).SelectedValue,
                                 Field = ((DropDownList)dr.FindControl("ddlField")).SelectedValue,
                                 Format = ((TextBox)dr.FindControl("txtFormat")).Text,
                                 SortNo = ((TextBox)dr.FindControl("txtOrder")).Text.ToInt(),
                                 StartIndex = ((TextBox)dr.FindControl("txtIndexFrom")).Text.ToInt(),
                                 EndIndex = ((TextBox)dr.FindControl("txtIndexTo")).Text.ToInt()
                             };

            // The Id decides both the handler call and the confirmation message text.
            if (entity.Id > 0) Handler.Update(entity);
            else Handler.Insert(entity);

            gvTemplate.EditIndex = -1;
            BindData(false);

            MsgBox.Prompt(Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        protected void gvTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int iD = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0
                          ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToInt()
                          : 0;

            var entity = new GlTemplateEntity { Id = iD };

            // Rows without a positive Id are ignored, with no delete, rebind or message.
            if (entity.Id > 0)
            {
                Handler.Delete(entity);
                gvTemplate.EditIndex = -1;
                BindData(false);
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData(false);
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData(false);
        }

        protected void ddlTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the table in the edited row rebuilds its field list so the choices match
            // the new table.
            BindDdlField();
        }

        #endregion

        #region Methods

        private void BindDdlField()
        {
            // Does nothing when no row is in edit mode, because only the edit template has the
            // table and field dropdowns.
            if (gvTemplate.EditIndex > -1)
            {
                GridViewRow gvr = gvTemplate.Rows[gvTemplate.EditIndex];
                var ddlTable = (DropDownList)gvr.FindControl("ddlTable");
                string tableName = ddlTable.SelectedValue;
                var ddlField = (DropDownList)gvr.FindControl("ddlField");
                FillDdlField(ddlField, tableName);
            }
        }

        /// <summary>
        /// Picks the lookup for the chosen table: code tables bound by CODE/DESC for EMPLOYEE and
        /// MEDICAL, and DATABASE1/FIELD pairs for OTHER. For any other name, including the blank
        /// selection, no source is bound.
        /// </summary>
        private void FillDdlField(DropDownList ddlField, string tableName)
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

            // A blank entry is always inserted at index 0, so SelectedIndex = 0 in RowDataBound
            // selects it.
            ddlField.Items.Insert(0, new ListItem("", ""));
        }

        private void InitControls()
        {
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
            #region DataSource

            // Gl.xml under the ledger template path supplies the extra column names. A null
            // DataSet skips only the XML append, not the tables below.
            string rootPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateLedgerPath + "Gl.xml");
            DataSet ds = XmlUtil.GetXml(rootPath);

            // getGl Table
            var param = new RTableParam
                            {
                                Field = RTableParam.Fields.TableName,
                                Query = { InDatabase = Resource.GetGlTableList },
                                OrderBy = RTableParam.OrderBys.DescendingByTableName
                            };

            // Returns GL tables in the resource list, ordered by table name descending. Only its
            // schema is used below.
            DataTable dtGl = Handler.Get<RTableEntity>(param);

            if (ViewState["VsEmployee"] == null)
            {
                DataTable dtCode = DataUtil.GetCodeTable();
                // The code table is passed by ref so AppendColName can extend it with template
                // entries tagged EMPLOYEE, and the result is stored sorted by DESC. The null check
                // on ViewState keeps an existing table from being rebuilt.
                if (ds != null) GlUtil.AppendColName(ref dtCode, ds.Tables["Template"], "EMPLOYEE");
                var dv = new DataView(dtCode);
                dv.Sort = "DESC";
                ViewState.Add("VsEmployee", dv.ToTable());
            }

            if (ViewState["VsMapClaim"] == null)
            {
                DataTable dtCode = DataUtil.GetCodeTable();
                if (ds != null) GlUtil.AppendColName(ref dtCode, ds.Tables[0], "MEDICAL");
                var dv = new DataView(dtCode);
                dv.Sort = "DESC";
                ViewState.Add("VsMapClaim", dv.ToTable());
            }

            if (ViewState["VsOther"] == null)
            {
                // Clone copies only the column layout of the GL table result, so dtOther starts
                // empty with DATABASE1 and FIELD columns. Each resource key/value pair then
                // becomes one row.
                DataTable dtOther = dtGl.Clone();
                foreach (var otherField in Resource.GetGlOtherField)
                {
                    DataRow dr = dtOther.NewRow();
                    dr["DATABASE1"] = otherField.Key;
                    dr["FIELD"] = otherField.Value;
                    dtOther.Rows.Add(dr);
                }

                // Stored sorted by FIELD, so the OTHER dropdown lists entries alphabetically by
                // their display text.
                var dv = new DataView(dtOther);
                dv.Sort = "FIELD";
                ViewState.Add("VsOther", dv.ToTable());
            }

            #endregion
        }

        #endregion
    }
}
