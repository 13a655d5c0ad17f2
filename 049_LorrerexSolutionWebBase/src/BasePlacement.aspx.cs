/*
 * Lets a user list, add, edit and delete placement records for the employee chosen in the
 * ddlGrouping filter control, using a GridView bound through BindData. The module in the request
 * keys decides which scheme column is shown and saved: Claim keeps the benefit scheme, Leave keeps
 * the leave scheme, and any other value hides both. Scheme drop-downs in edit rows are filled from
 * code categories, and read-only rows show each code's description. Every grid event sets
 * EditIndex and then calls BindData, so the grid is always rebuilt from the stored records.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Params;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BasePlacement : BasePage
    {
        #region Public Property

        /// <summary>
        /// Empty string when the module key is empty; compared with "Claim" and "Leave" throughout.
        /// </summary>
        private string Module
        {
            get { return !String.IsNullOrEmpty(RequestKeys["module"]) ? RequestKeys["module"] : String.Empty; }
        }

        /// <summary>
        /// Empty string when the filter control has no employee; used as the EmpNo for every query
        /// and save.
        /// </summary>
        protected string SelectedEmployee
        {
            get { return !String.IsNullOrEmpty(ddlGrouping.SelectedEmployee) ? ddlGrouping.SelectedEmployee : String.Empty; }
        }

        #endregion

        /// <summary>
        /// On postback, a grouping change only rebinds the employee lookup, while an employee
        /// lookup change rebinds the grid; other postbacks leave binding to the grid event
        /// handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }
                else if (ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }


        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Leaves edit mode before rebinding, so a half-edited row is dropped.
            gvPlacement.EditIndex = -1;
            BindData();
        }


        #region gvPlacement RegionMethod

        protected void gvPlacement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Insert")
            {
                //if befor edit then have to cancel edit first,else new row will appear on top.
                if (gvPlacement.EditIndex > -1) return;
                // Adds a blank row at the end of the grid and opens it for editing.
                BindData(true);
            }
        }


        protected void gvPlacement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Read before the edit check because both the edit and display branches use them.
                string strStartDate = ((DataRowView)e.Row.DataItem).Row["START_DATE"].ToTrim();
                string strEndDate = ((DataRowView)e.Row.DataItem).Row["END_DATE"].ToTrim();
                string strLeaveScheme = ((DataRowView)e.Row.DataItem).Row["LEAVE_SCHEME"].ToTrim();
                string strBenefitScheme = ((DataRowView)e.Row.DataItem).Row["BENEFIT_SCHEME"].ToTrim();

                // Edit rows get filled scheme lists and their current values; the handler returns
                // early if a scheme list is missing from the row template.
                if ((e.Row.RowState & DataControlRowState.Edit) > 0)
                {
                    DropDownList ddlBenefit = (DropDownList)e.Row.FindControl("ddlBenefit");
                    DropDownList ddlLeave = (DropDownList)e.Row.FindControl("ddlLeave");
                    UiDatePicker uiStartDate = (UiDatePicker)e.Row.FindControl("uiStartDate");
                    UiDatePicker uiEndDate = (UiDatePicker)e.Row.FindControl("uiEndDate");

                    if (ddlBenefit == null) return;
                    FillDdlScheme(ddlBenefit, "BEN");

                    if (ddlLeave == null) return;
                    FillDdlScheme(ddlLeave, "LSC");


                    // Stored dates are shown in short date format; an empty value leaves the
                    // picker blank.
                    if (!String.IsNullOrEmpty(strStartDate))
                        uiStartDate.Text = String.Format("{0:d}", strStartDate.ToDate());

                    if (!String.IsNullOrEmpty(strEndDate))
                        uiEndDate.Text = String.Format("{0:d}", strEndDate.ToDate());


                    // A stored scheme is selected only if it is among the loaded codes; otherwise
                    // the first item stays selected.
                    if (!String.IsNullOrEmpty(strLeaveScheme))
                    {
                        if (ddlLeave.Items.FindByValue(strLeaveScheme) != null)
                            ddlLeave.SelectedValue = strLeaveScheme;
                    }
                    if (!String.IsNullOrEmpty(strBenefitScheme))
                    {
                        if (ddlBenefit.Items.FindByValue(strBenefitScheme) != null)
                            ddlBenefit.SelectedValue = strBenefitScheme;
                    }

                }
                else
                {
                    // Display rows replace the raw codes in cell 5 (leave) and cell 6 (benefit)
                    // with their descriptions; these are the same cells RowCreated hides per
                    // module.
                    if (!string.IsNullOrEmpty(strLeaveScheme))
                        e.Row.Cells[5].Text = GetDescription("LSC", strLeaveScheme);

                    if (!string.IsNullOrEmpty(strBenefitScheme))
                        e.Row.Cells[6].Text = GetDescription("BEN", strBenefitScheme);
                }
            }
        }


        protected void gvPlacement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvPlacement.EditIndex = e.NewEditIndex;
            BindData();
        }


        protected void gvPlacement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvPlacement.EditIndex = -1;
            BindData();
        }

        protected void gvPlacement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            HiddenField hidUniqueId = (HiddenField)gvPlacement.Rows[e.RowIndex].FindControl("hidUniqueId");
            TextBox txtPlacementNo = (TextBox)gvPlacement.Rows[e.RowIndex].FindControl("txtPlacementNo");
            UiDatePicker uiStartDate = (UiDatePicker)gvPlacement.Rows[e.RowIndex].FindControl("uiStartDate");
            UiDatePicker uiEndDate = (UiDatePicker)gvPlacement.Rows[e.RowIndex].FindControl("uiEndDate");
            DropDownList ddlLeave = (DropDownList)gvPlacement.Rows[e.RowIndex].FindControl("ddlLeave");
            DropDownList ddlBenefit = (DropDownList)gvPlacement.Rows[e.RowIndex].FindControl("ddlBenefit");


            // Validation runs in order and stops at the first failure, leaving the row in edit
            // mode: placement no, start date, end date, then end not before start, so start on the
            // 10th and end on the 9th of the same month is rejected.
            if (String.IsNullOrEmpty(txtPlacementNo.Text.Trim()))
            {
                MsgBox.Prompt(this, String.Format(Resource.Messages.Alert.RequireInput, "Placement No"));
            }
            else if (String.IsNullOrEmpty(uiStartDate.Text.Trim()))
            {
                MsgBox.Prompt(this, String.Format(Resource.Messages.Alert.RequireInput, "Start Date"));
            }
            else if (String.IsNullOrEmpty(uiEndDate.Text.Trim()))
            {
                MsgBox.Prompt(this, String.Format(Resource.Messages.Alert.RequireInput, "End Date"));
            }
            else if (uiEndDate.Text.ToDate() < uiStartDate.Text.ToDate())
            {
                MsgBox.Prompt(this, String.Format(Resource.Messages.Alert.Invalid, "Date Range"));
            }
            else
            {
                // The duplicate check looks for a record with the same employee and the same start
                // and end dates.
                EmpPlacementParam param = new EmpPlacementParam() { Query = { EmpNo = SelectedEmployee, StartDate = uiStartDate.Text.ToDate(), EndDate = uiEndDate.Text.ToDate() } };

                EmpPlacementEntity entity = new EmpPlacementEntity();
                entity.EmpNo = SelectedEmployee;
                entity.PlacementNo = txtPlacementNo.Text.Trim();
                entity.StartDate = uiStartDate.Text.ToDate();
                entity.EndDate = uiEndDate.Text.ToDate();
                // Only the scheme for the current module is set; any other module saves neither
                // scheme.
                if (Module == "Claim")
                {
                    entity.BenefitScheme = ddlBenefit.Text.Trim();
                }
                else if (Module == "Leave")
                {
                    entity.LeaveScheme = ddlLeave.Text.Trim();
                }

                // An empty hidden Id marks the blank row from BindData(true). It is inserted only
                // if no matching record exists, and a duplicate returns without leaving edit mode.
                // A non-empty Id updates that record.
                if (String.IsNullOrEmpty(hidUniqueId.Value.Trim()))
                {
                    DataTable dt = new Lorrerex.Solution.Shared.Handlers.BaseHandler(Credential).Get<EmpPlacementEntity>(param);
                    if (dt.Rows.Count > 0)
                    {
                        MsgBox.Prompt(this, string.Format("Same record exists."));
                        return;
                    }
                    BaseHandler.Insert<EmpPlacementEntity>(entity);
                    MsgBox.Prompt(this, "Record has been inserted.");
                }
                else
                {
                    entity.Id = int.Parse(hidUniqueId.Value);
                    BaseHandler.Update<EmpPlacementEntity>(entity);

                    MsgBox.Prompt(this, "Record has been updated.");
                }

                // Leaves edit mode after saving and rebinds the grid from stored data.
                gvPlacement.EditIndex = -1;
                BindData();
            }

        }


        protected void gvPlacement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            HiddenField hidUniqueId = (HiddenField)gvPlacement.Rows[e.RowIndex].FindControl("hidUniqueId");

            // The blank insert row has no Id, so nothing is deleted for it and the rebind just
            // drops it, though the deleted message still shows.
            if (!String.IsNullOrEmpty(hidUniqueId.Value.Trim()))
            {
                BaseHandler.Delete<EmpPlacementEntity>(new EmpPlacementEntity() { Id = int.Parse(hidUniqueId.Value) });
            }

            MsgBox.Prompt(this, "Record has been deleted.");
            gvPlacement.EditIndex = -1;
            BindData();
        }

        protected void gvPlacement_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // The condition reduces to data and header rows, and hiding the same cells in both
            // keeps the headers aligned with the data. Claim hides leave (cell 5), Leave hides
            // benefit (cell 6), and anything else hides both.
            if (e.Row.RowType != DataControlRowType.Pager &&
                   (e.Row.RowType == DataControlRowType.DataRow || e.Row.RowType == DataControlRowType.Header))
            {
                switch (Module)
                {
                    case "Claim":
                        e.Row.Cells[5].Visible = false;
                        break;
                    case "Leave":
                        e.Row.Cells[6].Visible = false;
                        break;
                    default:
                        e.Row.Cells[5].Visible = false;
                        e.Row.Cells[6].Visible = false;
                        break;

                }
            }
        }
        #endregion

        #region Method
        private void BindData(bool isNew = false)
        {
            DataTable dt = BaseHandler.Get<EmpPlacementEntity>(new EmpPlacementParam() { Query = { EmpNo = SelectedEmployee } });

            // With isNew, an empty row is added to the loaded records and EditIndex points at the
            // last row, so the new row appears at the bottom in edit mode.
            if (isNew)
            {
                DataRow dr = dt.NewRow();
                dt.Rows.Add(dr);
                gvPlacement.EditIndex = dt.Rows.Count - 1;
            }
            gvPlacement.DataSource = dt;
            gvPlacement.DataBind();
        }


        private void FillDdlScheme(DropDownList ddl, String category)
        {
            // Lists the codes of the category ordered by code ascending, showing each description
            // with the code as its value.
            ddl.Items.Clear();
            CodeHandler _handler = new CodeHandler(Credential);
            CodeParam param = new CodeParam() { Field = CodeParam.Fields.Desc, Query = { Category = category }, OrderBy = CodeParam.OrderBys.CodeAsc };
            IEnumerable<CodeEntity> entities = _handler.GetEntities(param);
            foreach (CodeEntity entity in entities)
            {
                ddl.Items.Add(new ListItem(entity.Description, entity.Code));
            }
        }

        private String GetDescription(string category, String code)
        {
            // Returns DESC of the first matching code, or LONG_DESC when DESC is empty, and the
            // code itself when no row matches.
            CodeHandler _handler = new CodeHandler(Credential);
            CodeParam param = new CodeParam() { Field = CodeParam.Fields.Desc, Query = { Category = category, Code = code }, OrderBy = CodeParam.OrderBys.CodeAsc };
            DataTable dt = _handler.Get(param);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return String.IsNullOrEmpty(dr["DESC"].ToString()) ? dr["LONG_DESC"].ToString() : dr["DESC"].ToString();
            }
            return code;
        }
        #endregion
    }
}
