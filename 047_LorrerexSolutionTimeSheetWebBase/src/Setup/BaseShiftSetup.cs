/*
 * Shows the shifts of one work group in a grid whose columns come from a layout table for the
 * "shiftSetup" type, which is loaded once per page instance and narrowed to the user's language.
 * On first load the work group list is filled and an item is preselected from the "wg" request
 * key. Data is then bound on every request, postbacks included. Adding or editing a shift
 * redirects to ShiftInput.aspx with an AES-encrypted query string. Deleting a shift removes it
 * through two handler calls and rebinds, and deleting a work group redirects back to
 * ShiftSetup.aspx.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using System.ServiceModel;
using System.Web.Configuration;
using CodeEntity = Lorrerex.Solution.TimeSheet.Entities.CodeEntity;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseShiftSetup : BasePage
    {
        protected Button btnEditWorkGroup;
        protected Button btnDeleteWorkGroup;
        protected DropDownList ddlWorkGroup;
        protected GridView gvShift;

        /// <summary>
        /// Cache for Layout; the first read fills it, and later reads in the same request reuse it.
        /// </summary>
        private DataTable _layout;
        private DataTable Layout
        {
            get
            {
                if (_layout != null)
                {
                    return _layout;
                }

                var param = new LayoutParam { Query = { Module = "TimeSheet", Type = "shiftSetup" } };
                _layout = new LayoutHandler(Credential).Get(param);
                // An empty language or "En" keeps every layout row. Any other language keeps only
                // rows whose LANGUAGE column equals it.
                if (!string.IsNullOrEmpty(SignInToken.Language) && SignInToken.Language != "En")
                {
                    _layout = new DataView(_layout) { RowFilter = "LANGUAGE='" + SignInToken.Language + "'" }.ToTable();
                }

                return _layout;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                FillDdlWorkGroup();
                InitControls();
                ddlWorkGroup.Focus();
            }
            // Binding runs outside the IsPostBack check, so InitGrid rebuilds the code-built
            // columns on every request before grid and dropdown events read them.
            BindData();
        }

        protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void gvShift_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Add")
            {
                // The work group's displayed text, not its ID, is passed to ShiftInput.aspx. It is
                // encoded first and then encrypted with the rest of the query string.
                string parameters = string.Format(@"wg={0}", Encode(ddlWorkGroup.SelectedItem.Text.Trim()));
                parameters = EncryptUtil.AesEncrypt(parameters);
                string pageUrl = string.Format("ShiftInput.aspx?{0}", parameters);
                Response.Redirect(pageUrl);
            }
        }

        protected void gvShift_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // The header row holds only the Add button that InitGrid places in the first column's
            // header; the gvShift_RowCommand "Add" branch handles its click.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                var addRow = (LinkButton)e.Row.FindControl("Add");
                if (addRow != null)
                {
                    addRow.CssClass = "btn-icon";
                    addRow.CommandName = "Add";
                    addRow.ToolTip = "Add";
                    addRow.Text = IsWeb2 ? "<i class='fa fa-plus'></i>" : "<img src='../../Images/addrow.gif' />";
                }
            }
            else if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var edit = (LinkButton)e.Row.FindControl("Edit");
                if (edit != null)
                {
                    edit.CssClass = "btn-icon";
                    // The command names "Edit" and "Delete" make the GridView raise RowEditing and
                    // RowDeleting, which are handled below.
                    edit.CommandName = "Edit";
                    edit.ToolTip = "Edit";
                    edit.Text = IsWeb2 ? "<i class='fa fa-pencil'></i>" : "<img src='../../Images/edit.gif' />";
                }

                var delete = (LinkButton)e.Row.FindControl("Delete");
                if (delete != null)
                {
                    delete.CssClass = "btn-icon";
                    delete.CommandName = "Delete";
                    delete.ToolTip = "Delete";
                    delete.Text = IsWeb2 ? "<i class='fa fa-trash'></i>" : "<img src='../../Images/trash.gif' />";
                    delete.OnClientClick = @"return confirm('Are you sure you want to delete this shift?')";
                }

                var master = (LinkButton)e.Row.FindControl("Copy");
                if (master != null)
                {
                    var id = DataBinder.Eval(e.Row.DataItem, "ID").ToString();
                    // The client script gets the row's ID. The value returned by CopyShift decides
                    // whether the click posts back.
                    master.Attributes.Add("OnClick", string.Format("return CopyShift('{0}')", id));
                    master.CssClass = "btn-icon";
                    master.CommandName = "Copy";
                    master.ToolTip = "Save As";
                    master.Text = IsWeb2 ? "<i class='fa fa-clone'></i>" : "<img src='../../Images/Copy.png' />";
                }

                var image = (LinkButton)e.Row.FindControl("IMAGEBTN");
                if (image != null)
                {
                    image.CssClass = "btn-icon";
                    image.Text = "<i class='fa fa-info-circle'></i>";
                    // Returning false keeps this info icon on the client, so it never posts back.
                    image.OnClientClick = "return false;";
                }
            }
        }

        protected void gvShift_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Values[0] is the key value sent as id, so ShiftInput.aspx opens that shift for
            // editing.
            DataKey dtk = gvShift.DataKeys[e.NewEditIndex];
            if (dtk == null)
            {
                return;
            }

            string parameters = string.Format(@"wg={0}&id={1}", Encode(ddlWorkGroup.SelectedItem.Text.Trim()), dtk.Values[0].ToTrim());
            parameters = EncryptUtil.AesEncrypt(parameters);
            string pageUrl = string.Format("ShiftInput.aspx?{0}", parameters);
            Response.Redirect(pageUrl);
        }

        protected void gvShift_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataKey dtk = gvShift.DataKeys[e.RowIndex];
            if (dtk == null)
            {
                return;
            }

            // The first key value deletes the shift entity. Key values 1 to 3 then go to
            // DeleteShift, so the grid's data keys need at least four values.
            var shift = new ShiftEntity { Id = dtk.Values[0].ToIntNull() };
            Handler.Delete<ShiftEntity>(shift);
            new ShiftHandler(Credential).DeleteShift(dtk.Values[1].ToTrim(), dtk.Values[2].ToTrim(), dtk.Values[3].ToTrim());
            MsgBox.Prompt(this, "Record has been deleted.");
            BindData();
        }


        /// <summary>
        ///     Delete the selected work group
        /// </summary>
        protected void btnDeleteWorkGroup_Click(object sender, EventArgs e)
        {
            // The dropdown value holds the code record's ID, so that code record is what gets
            // deleted.
            if (ddlWorkGroup.SelectedIndex > -1)
            {
                var workGroup = new CodeEntity { Id = ddlWorkGroup.SelectedValue.Trim().ToIntNull() };
                new CodeHandler(Credential).Delete(workGroup);
                MsgBox.Prompt(this, "Record has been deleted.");

                // The redirect carries no "wg" key, so on first load the dropdown keeps its
                // default first item.
                Response.Redirect("ShiftSetup.aspx");
            }
        }

        private void InitControls()
        {
            // When the decoded "wg" text matches no dropdown item, the default selection stays.
            string workgroup = Decode(RequestKeys["wg"]);
            if (ddlWorkGroup.Items.FindByText(workgroup) != null)
            {
                ddlWorkGroup.Items.FindByText(workgroup).Selected = true;
            }

            EnableButton();
        }

        private void InitGrid()
        {
            // Columns are cleared first so that repeated BindData calls don't stack duplicates. An
            // empty layout leaves the grid with no columns at all.
            gvShift.Columns.Clear();
            if (Layout.Rows.Count > 0)
            {
                //Add
                var editLinkTemplate = new TemplateField
                {
                    ItemTemplate = new GvLinkButtonTemplate("Edit"),
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center, Width = 30 },
                    HeaderTemplate = new GvLinkButtonTemplate("Add"),
                    HeaderStyle = { HorizontalAlign = HorizontalAlign.Center }
                };
                gvShift.Columns.Add(editLinkTemplate);

                //Delete
                var deleteLinkTemplate = new TemplateField
                {
                    ItemTemplate = new GvLinkButtonTemplate("Delete"),
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center, Width = 30 }
                };
                gvShift.Columns.Add(deleteLinkTemplate);

                //Copy
                var copyLinkTemplate = new TemplateField
                {
                    ItemTemplate = new GvLinkButtonTemplate("Copy"),
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center, Width = 30 }
                };
                gvShift.Columns.Add(copyLinkTemplate);

                //Dynamic layout with Auto Generate column
                var view = new DataView(Layout) { Sort = "SORT_NO" };
                foreach (DataRowView dr in view)
                {
                    if (dr["VISIBLE"].ToTrim() != "1")
                    {
                        continue;
                    }

                    //Auto Generate
                    var fieldName = dr["FIELD_NAME"].ToTrim();

                    TemplateField templateField = new TemplateField();
                    templateField.ItemStyle.Width = dr["WIDTH"].ToInt();
                    // "$IMAGEBTN" in any letter case becomes a headerless link button named
                    // "IMAGEBTN". gvShift_RowDataBound finds it by that name and turns it into an
                    // info icon.
                    if (fieldName.ToUpper() == "$IMAGEBTN")
                    {
                        templateField.ItemTemplate = new GvLinkButtonTemplate(fieldName.Replace("$", ""));
                        templateField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    else
                    {
                        templateField.HeaderTemplate = new GvHeaderTemplate(fieldName, dr["DISPLAY_NAME"].ToTrim(), dr["RESPONSIVE"].ToTrim());
                        templateField.ItemTemplate = new GvItemTemplate(fieldName);

                        // Contains is case-sensitive, so only names with upper-case "TIME", such
                        // as "START_TIME", are centred.
                        if (fieldName.Contains("TIME"))
                        {
                            templateField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                    }

                    gvShift.Columns.Add(templateField);
                }
            }
        }

        private void FillDdlWorkGroup()
        {
            CodeParam param = new CodeParam { Query = { Category = "WGP" }, OrderBy = CodeParam.OrderBys.DescriptionAndCode };

            DataTable dt = new CodeHandler(Credential).Get(param);

            ddlWorkGroup.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                // With WorkgroupDesc "1", descriptions are shown. Otherwise codes are shown. The
                // item value is always the record ID.
                string text = TimeSheetToken.WorkgroupDesc == "1" ? dr["DESC"].ToTrim() : dr["CODE"].ToTrim();

                ddlWorkGroup.Items.Add(new ListItem(text, dr["ID"].ToTrim()));
            }
        }

        private void BindData()
        {
            // No selection exists when the work group list is empty; in that case nothing is
            // bound.
            if (ddlWorkGroup.SelectedIndex > -1)
            {
                string value = ddlWorkGroup.SelectedItem.Text.Trim();

                //use code
                if (TimeSheetToken.WorkgroupDesc == "1")
                {
                    CodeParam param = new CodeParam { Query = { Category = "WGP", LikeDescription = ddlWorkGroup.SelectedItem.Text.Trim() }, OrderBy = CodeParam.OrderBys.DescriptionAndCode };
                    DataTable dt = new CodeHandler(Credential).Get(param);
                    DataRow match = dt.AsEnumerable().FirstOrDefault(r => r["ID"].ToTrim() == ddlWorkGroup.SelectedValue.Trim());
                    if (match != null)
                    {
                        value = match["CODE"].ToTrim();
                    }
                }


                // Example: layout fields SHIFT_CODE, START_TIME and $IMAGEBTN give CustomField
                // "ID,WORKGROUP,SHIFT_CODE,START_TIME". Names starting with "$" are grid-only
                // buttons, not data columns.
                ShiftParam shiftParam = new ShiftParam
                {
                    Field = ShiftParam.Fields.DynamicFields,
                    Column = { CustomField = "ID,WORKGROUP," + string.Join(",", Layout.AsEnumerable().Where(l => !l.Field<string>("FIELD_NAME").ToTrim().StartsWith("$")).Select(l => l.Field<string>("FIELD_NAME").ToTrim()).ToArray()) },
                    Query = { WorkGroup = value },
                    OrderBy = ShiftParam.OrderBys.workgroup
                };

                var dtShift = Handler.Get<ShiftEntity>(shiftParam);

                // A null result leaves the grid as it was. Columns are rebuilt only when data came
                // back.
                if (dtShift != null)
                {
                    InitGrid();
                    gvShift.DataSource = dtShift;
                    gvShift.DataBind();

                    if (dtShift.Rows.Count > 0)
                    {
                        // Responsive formatting is applied only when at least one shift row was
                        // bound.
                        ResponsiveGridView(gvShift);
                    }

                }
            }
        }

        private void EnableButton()
        {
            // Both work group buttons are enabled only when a work group is selected, which needs
            // at least one item in the list.
            bool allowDelete = ddlWorkGroup.SelectedIndex > -1;
            btnEditWorkGroup.Enabled = allowDelete;
            btnDeleteWorkGroup.Enabled = allowDelete;
        }
    }
}
