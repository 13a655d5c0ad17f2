/*
 * Administers the "org_chart_mapping" rows of the "System" module. Each row maps an employee field
 * name (Value1) to a short code (Value2), with a free-text Value3 and a sort number. Every request
 * checks the role and hides the page unless it is "hr" or "admin"; the first request binds the
 * grid through BaseHandler. Row binding fills both dropdowns from Mappings. Update, insert and
 * delete each rebind the grid and show a prompt.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseOrgChartSetup : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected GridView gvOrgChart;

        /// <summary>
        /// Used as the query filter and stamped on every saved row, so all rows of this page share
        /// it.
        /// </summary>
        public string Code = "org_chart_mapping";
        /// <summary>
        /// A new dictionary is built on each read. Its keys fill the Value1 dropdown and its
        /// distinct values fill Value2. The values include an empty string, which sorts first and
        /// so becomes the default Value2 choice.
        /// </summary>
        public Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>() {
                    { "EMP_NO"              , "" },
                    { "EMP_NAME"            , "" },
                    { "COMPANY_CODE"        , "COM" },
                    { "BRANCH_CODE"         , "BRH" },
                    { "DIVISION_CODE"       , "DIV" },
                    { "DEPARTMENT_CODE"     , "DEP" },
                    { "SECTION_CODE"        , "SEC" },
                    { "CATEGORY_CODE"       , "CAT" },
                    { "COST_CENTRE_CODE"    , "CST" },
                    { "LOCATION_CODE"       , "LOC" },
                    { "JOB_GRADE_CODE"      , "JOB" },
                    { "CLASSIFICATION_CODE" , "CLS" },
                    { "OCCUPATION_CODE"     , "OCU" },
                    { "PAY_TYPE"            , "" },
                    { "TEL_NO"              , "" },
                    { "EMAIL_AC_NO"         , "" }

                };
            }
        }

        #region [Page Events]
        /// <summary>
        /// InitControls runs on every request. Its early return only leaves InitControls, so an
        /// empty role is stopped here by the default case.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "hr":
                    break;
                case "admin":
                    break;
                default:
                    this.Page.Visible = false;
                    return;
            }
            if (!this.Page.IsPostBack)
            {
                BindData();
            }
        }
        #endregion

        #region [Gridview Events]
        protected void gvOrgChart_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }
        /// <summary>
        /// A label takes the column value only when it is non-empty; otherwise the template's own
        /// text stays.
        /// </summary>
        protected void gvOrgChart_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rowView = (DataRowView)e.Row.DataItem;

                #region [Value1 Items Logic]
                Label lblValue1 = (Label)e.Row.FindControl("lblValue1");
                if (lblValue1 != null && !string.IsNullOrEmpty(rowView["VALUE1"].ToTrim()))
                {
                    lblValue1.Text = rowView["VALUE1"].ToTrim();
                }
                DropDownList ddlValue1 = (DropDownList)e.Row.FindControl("ddlValue1");
                if (ddlValue1 != null)
                {
                    // Sorted keys put "BRANCH_CODE" first. It is the fallback selection when the
                    // stored Value1 is empty or unknown, as on a newly added row.
                    List<string> keys = Mappings.Keys.ToList();
                    keys.Sort();
                    ddlValue1.Items.Clear();
                    foreach (string key in keys) ddlValue1.Items.Add(new ListItem(key, key));
                    // The selection is cleared first so that only the matched item is marked
                    // selected.
                    ddlValue1.SelectedIndex = -1;
                    ListItem li = ddlValue1.Items.FindByValue(rowView["VALUE1"].ToTrim());
                    if (li != null) li.Selected = true;
                    else ddlValue1.SelectedIndex = 0;
                }
                #endregion

                #region [Value2 Items Logic]
                Label lblValue2 = (Label)e.Row.FindControl("lblValue2");
                if (lblValue2 != null && !string.IsNullOrEmpty(rowView["VALUE2"].ToTrim()))
                {
                    lblValue2.Text = rowView["VALUE2"].ToTrim();
                }
                DropDownList ddlValue2 = (DropDownList)e.Row.FindControl("ddlValue2");
                if (ddlValue2 != null)
                {
                    // Distinct collapses the repeated empty values into one "" item, which sorts
                    // ahead of the codes and is the fallback selection.
                    List<string> keys = Mappings.Values.Distinct().ToList();
                    keys.Sort();
                    ddlValue2.Items.Clear();
                    foreach (string key in keys) ddlValue2.Items.Add(new ListItem(key, key));
                    ddlValue2.SelectedIndex = -1;
                    ListItem li = ddlValue2.Items.FindByValue(rowView["VALUE2"].ToTrim());
                    if (li != null) li.Selected = true;
                    else ddlValue2.SelectedIndex = 0;
                }
                #endregion

                #region [Value3 Items Logic]
                Label lblValue3 = (Label)e.Row.FindControl("lblValue3");
                if (lblValue3 != null && !string.IsNullOrEmpty(rowView["VALUE3"].ToTrim()))
                {
                    lblValue3.Text = rowView["VALUE3"].ToTrim();
                }
                TextBox txtValue3 = (TextBox)e.Row.FindControl("txtValue3");
                if (txtValue3 != null && !string.IsNullOrEmpty(rowView["VALUE3"].ToTrim()))
                {
                    txtValue3.Text = rowView["VALUE3"].ToTrim();
                }
                #endregion

                #region [Sort No Items Logic]
                Label lblSortNo = (Label)e.Row.FindControl("lblSortNo");
                if (lblSortNo != null && !string.IsNullOrEmpty(rowView["SORT_NO"].ToTrim()))
                {
                    lblSortNo.Text = rowView["SORT_NO"].ToTrim();
                }
                CustomTextBox txtSortNo = (CustomTextBox)e.Row.FindControl("txtSortNo");
                if (txtSortNo != null && !string.IsNullOrEmpty(rowView["SORT_NO"].ToTrim()))
                {
                    txtSortNo.Text = rowView["SORT_NO"].ToTrim();
                }
                #endregion
            }
        }
        protected void gvOrgChart_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvOrgChart.EditIndex = e.NewEditIndex;
            BindData();
        }
        protected void gvOrgChart_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvOrgChart.EditIndex = -1;
            BindData();
        }
        /// <summary>
        /// An id of 0, from a missing or empty data key, marks the blank added row. It is saved by
        /// Insert, and the prompt then reads "inserted".
        /// </summary>
        protected void gvOrgChart_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            int id = gvOrgChart.DataKeys[e.RowIndex].Values.Count > 0 ? gvOrgChart.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            GridViewRow row = gvOrgChart.Rows[e.RowIndex];
            ParamEntity entity = new ParamEntity()
            {
                Module = "System",
                Id = id,
                Code = Code,
                Value1 = ((DropDownList)row.FindControl("ddlValue1")).SelectedValue,
                Value2 = ((DropDownList)row.FindControl("ddlValue2")).SelectedValue,
                Value3 = ((TextBox)row.FindControl("txtValue3")).Text.Trim(),
                SortNo = ((TextBox)row.FindControl("txtSortNo")).Text.ToInt().ToInt()
            };
            if (entity.Id > 0) BaseHandler.Update<ParamEntity>(entity);
            else BaseHandler.Insert<ParamEntity>(entity);
            gvOrgChart.EditIndex = -1;
            BindData();
            MsgBox.Prompt(this.Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }
        /// <summary>
        /// Only rows with a positive id are deleted; on the unsaved blank row nothing happens and
        /// no prompt is shown.
        /// </summary>
        protected void gvOrgChart_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int id = gvOrgChart.DataKeys[e.RowIndex].Values.Count > 0 ? gvOrgChart.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            ParamEntity entity = new ParamEntity()
            {
                Id = id
            };
            if (entity.Id > 0)
            {
                BaseHandler.Delete<ParamEntity>(entity);
                gvOrgChart.EditIndex = -1;
                BindData();
                MsgBox.Prompt(this.Page, "Record has been deleted.");
            }
        }
        #endregion

        #region [GridView Controls Events]
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }
        #endregion

        #region [Methods]
        /// <summary>
        /// When isInserting is true, a blank row carrying only CODE is put at index 0 and opened
        /// for editing. In an ascending DataView sort, a null SORT_NO sorts before any value, which
        /// keeps that row at index 0 unless a saved row also has an empty sort number.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            ParamParam param = new ParamParam()
            {
                Query =
                {
                    Module = "System",
                    Code = Code
                }
            };
            DataTable data = BaseHandler.Get<ParamEntity>(param);
            #region [Inserting]
            if (isInserting)
            {
                DataRow row = data.NewRow();
                row["CODE"] = Code;
                data.Rows.InsertAt(row, 0);
                gvOrgChart.EditIndex = 0;
            } 
            #endregion
            data = new DataView(data)
            {
                Sort = "SORT_NO"
            }.ToTable();
            gvOrgChart.DataSource = data;
            gvOrgChart.DataBind();
            // Makes the header row render as a table header section.
            gvOrgChart.HeaderRow.TableSection = TableRowSection.TableHeader;
        }
        /// <summary>
        /// An empty role hides the page. Otherwise the token's Location is set to this page's
        /// title.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }
            SignInToken.Location = "Org Chart Setup";
        }
        #endregion
    }
}
