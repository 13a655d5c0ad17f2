/*
 * Shows an admin grid of codes in category "CST" and lets the user assign each row a department,
 * card number, clock count and set of rate tables. The grouping filter is set up in Page_Init, so
 * that Page_Load can ask whether it caused the postback and so that BindData can read its "CST"
 * selection. RowDataBound fills each row's department list and rate-table checkboxes from separate
 * queries and preselects the row's stored values. btnSave_Click reads every grid row back, writes
 * it, and also copies the card number and rate list onto the chosen department's code record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;

using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;

using Lorrerex.Shared.Items;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.CasualLabour.Web.Base.Core;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Entities;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Setup
{
    [Role("admin")]
    public class BaseCostCentreSetup : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected BaseDataFilter ddlGrouping;
        protected GridView gvCostCentre;
        protected Button btnSave;

        /// <summary>
        /// Index of the grid column that InitControls shows or hides.
        /// </summary>
        protected struct Column { public const int Clocks = 5; }

        /// <summary>
        /// Comma-separated codes picked in the filter's "CST" multi-select, or "" when that field
        /// is absent.
        /// </summary>
        private string SelectedCostCentre
        {
            get 
            {
                string result = "";
                if (ddlGrouping.GetMapFieldMultiSelect("CST") != null)
                {
                    result = ddlGrouping.GetMapFieldMultiSelect("CST").Values;
                }
                return result;
            }
        }

        /// <summary>
        /// Runs during Init, before Page_Load calls IsPostBackGrouping and before BindData reads
        /// SelectedCostCentre.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = CasualLabourToken;
            ddlGrouping.FlowType = "event";
            ddlGrouping.MapFieldGroupingSetting = GetGrouping("");
            if (!string.IsNullOrEmpty(CasualLabourToken.CoMode)) ddlGrouping.GroupingBindMode = CasualLabourToken.CoMode;
        }

        /// <summary>
        /// Binds only on first load or on a filter postback; other postbacks, such as Save, keep
        /// the posted grid so btnSave_Click can read the user's edits.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            if (!this.Page.IsPostBack)
            {
                BindData();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    BindData();
                }
            }
        }

        protected void gvCostCentre_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
        }

        protected void gvCostCentre_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no data item, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dr = (DataRowView)e.Row.DataItem;

                DropDownList ddlDepartment = (DropDownList)e.Row.FindControl("ddlDepartment");
                if (ddlDepartment != null)
                {
                    // Department codes are queried again for every row, ordered by description.
                    CodeParam param = new CodeParam();
                    ((CodeQuerys)param.Query).Category = "DEP";
                    param.Field = CodeParam.Fields.CODE_DESC;
                    param.OrderBy = CodeParam.OrderBys.DESC;

                    DataTable dtDepartment = Handler.Get<CodeEntity>(param);

                    ddlDepartment.Items.Clear();
                    // The leading blank item lets a row have no department; btnSave_Click treats
                    // an empty SelectedValue as "no department update".
                    ddlDepartment.Items.Add("");

                    ddlDepartment.Items.AddRange((from o in dtDepartment.AsEnumerable() select new ListItem { Text = o["DESC"].ToTrim() + " [" + o["CODE"].ToTrim() + "]", Value = o["CODE"].ToTrim() }).ToArray());

                    // A stored MCODE that is not among the current department codes leaves the
                    // blank item selected.
                    if (!string.IsNullOrEmpty(dr["MCODE"].ToTrim()) && ddlDepartment.Items.FindByValue(dr["MCODE"].ToTrim()) != null)
                    {
                        ddlDepartment.Items.FindByValue(dr["MCODE"].ToTrim()).Selected = true;
                    }
                }

                CheckBoxList ckbRateTables = (CheckBoxList)e.Row.FindControl("chkRateTable");
                if (ckbRateTables != null)
                {
                    // Only active rate tables are offered, ordered by ID; each checkbox value is
                    // the rate table ID.
                    RateParam param = new RateParam() { Query = { Active = true } , OrderBy = RateParam.OrderBys.ID};
                    DataTable dtDepartment = Handler.Get<RateEntity>(param);

                    ckbRateTables.Items.Clear();
                    ckbRateTables.Items.AddRange((from o in dtDepartment.AsEnumerable() select new ListItem { Text = o["CODE"].ToTrim(), Value = o["ID"].ToTrim() }).ToArray());

                    if (!string.IsNullOrEmpty(dr["RATETABLE"].ToTrim()))
                    {
                        // For example, a RATETABLE of "3,7" checks the items whose values are 3
                        // and 7; IDs not in the list are ignored.
                        string[] rates = dr["RATETABLE"].ToTrim().Split(',');

                        foreach (ListItem li in
                            from li in ckbRateTables.Items.Cast<ListItem>().SelectMany(li => rates, (li, rate) => new { li, rate })
                            where li.rate == li.li.Value
                            select li.li)
                        {
                            li.Selected = true;
                        }
                    }
                }
            }
        }

        protected void gvCostCentre_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void gvCostCentre_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }

        protected void gvCostCentre_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }

        protected void gvCostCentre_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        /// <summary>
        /// Walks every rendered row, so rows hidden by the filter are not written.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow row in gvCostCentre.Rows)
            {
                CheckBoxList chkRateTables = (CheckBoxList)row.FindControl("chkRateTable");

                // Checked rate-table IDs are joined back into the same comma-separated form that
                // RowDataBound splits.
                string rateTables = string.Join(",", (from li in chkRateTables.Items.Cast<ListItem>() where li.Selected == true select li.Value).ToList());

                var entity = new CodeEntity()
                {
                    Id = ((HiddenField)row.FindControl("hidId")).Value.ToIntNull(),
                    CardNo = ((TextBox)row.FindControl("txtPCard")).Text.Trim(),
                    Rate = rateTables,
                    DepartmentCode = ((DropDownList)row.FindControl("ddlDepartment")).SelectedValue,
                    Clocks = ((TextBox)row.FindControl("txtClocks")).Text.ToInt()
                };

                // A row whose hidden ID yields null is not updated itself, but its department copy
                // below still runs.
                if (entity.Id != null)
                {
                    Handler.Update<CodeEntity>(entity);
                }

                if (!string.IsNullOrEmpty(entity.DepartmentCode))
                {
                    // The Conditions select the "DEP" code whose Code equals the chosen
                    // department, and only CardNo and Rate are given for it.
                    var pCarEntity = new CodeEntity()
                    {
                        Conditions = new ConditionItem[] {
                            new ConditionItem { Name = "Category", Value = "DEP" },
                            new ConditionItem { Name = "Code", Value = entity.DepartmentCode }
                        },
                        CardNo = entity.CardNo,
                        Rate = rateTables
                    };
                    Handler.Update<CodeEntity>(pCarEntity);
                }
            }

            // Rebinding reloads the saved values, because Page_Load does not bind on this
            // postback.
            BindData();
            MsgBox.Prompt(this, "Record has been saved.");
        }

        #region methods
        private void BindData()
        {
            CodeParam param = new CodeParam();
            ((CodeQuerys)param.Query).Category = "CST";
            param.OrderBy = CodeParam.OrderBys.CODE;
            param.Field = CodeParam.Fields.CODE;    

            // For example, a selection of "A01,B02" narrows the query to those two codes; an empty
            // selection lists every "CST" code.
            if (!string.IsNullOrEmpty(SelectedCostCentre)) ((CodeQuerys)param.Query).InCode = SelectedCostCentre.Split(',').ToList<string>();

            DataTable dt = Handler.Get<CodeEntity>(param);

            gvCostCentre.DataSource = dt;
            gvCostCentre.DataBind();
        }

        private void InitControls()
        {
            // A request with no role hides the whole page instead of redirecting.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Cost Centre Setup";
                // The Clocks column is shown only when the token's CheckClocks flag is exactly
                // "1".
                gvCostCentre.Columns[Column.Clocks].Visible = (CasualLabourToken.CheckClocks == "1");
            }
        }
        #endregion
    }
}
