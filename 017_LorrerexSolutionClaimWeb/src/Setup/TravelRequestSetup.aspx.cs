/*
 * An admin setup page for two travel forms, a request form and an expense form. Each form has a
 * header (code, description, XML template) saved as a code record, and a grid of sub-claim rows
 * (expense category, sort number, predefined flag) saved per claim code. Page_Load checks the
 * role, and on the first request it fills the template lists and calls BindData. Every grid action
 * sets the grid's EditIndex and then calls BindData, which re-queries both headers and both grids.
 * BindData also caches lookup tables in ViewState: "VsExpense" is read by both RowDataBound
 * handlers, and "VsRequestId"/"VsExpenseId" are read by Save to choose between update and insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [RoleAttribute("admin")]
    public partial class TravelRequestSetup : BasePage
    {
        #region Private Member

        /// <summary>
        /// Trimmed column list of the MEDICAL table, built once in BindData and restored from
        /// ViewState by InitControls on later requests.
        /// </summary>
        private DataTable _fieldNameTable;

        #endregion

        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs before the role check, so the no-cache setting and the restore of
            // _fieldNameTable happen on every request; an empty role hides the page there, and the
            // switch's default case below then stops the load.
            InitControls();

            // Only the "hr" and "admin" roles go on to load data; any other role hides the page
            // and returns before anything is bound.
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
                
            // FillDdl appends items, so it runs only on the first request; postbacks keep dropdown
            // items and grid rows from ViewState, and each event handler rebinds on its own.
            if (!this.Page.IsPostBack)
            {
                FillDdl();
                BindData();
            }

        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #endregion

        #region Request Grid View Event

        protected void gvRequest_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvRequest_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a DataItem; header, footer and pager rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // View-mode and edit-mode templates hold different controls, and FindControl
                // returns null for a control absent from the current row's template, hence each
                // null check below.
                DataRowView drv = (DataRowView)e.Row.DataItem;
                
                #region View Mode

                //Expense Control
                Label lblExpense = (Label)e.Row.FindControl("lblExpense");
                if (lblExpense != null)
                {
                    // The SUB_CLAIM code is shown as its description, looked up in the "VsExpense"
                    // category table that BindData caches; that table stays null when no expense
                    // form exists or it has no categories.
                    if (!string.IsNullOrEmpty(drv["SUB_CLAIM"].ToTrim()))
                        lblExpense.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsExpense"], drv["SUB_CLAIM"].ToTrim());
                }

                #endregion

                #region Edit Mode

                //Expense Control Combo Box
                DropDownList ddlExpense = (DropDownList)e.Row.FindControl("ddlExpense");
                if (ddlExpense != null)
                {
                    // A missing "VsExpense" table is passed on as null, so the list can end up
                    // with only the blank entry added next.
                    DataTable dt = ViewState["VsExpense"] != null ? (DataTable)ViewState["VsExpense"] : null;
                    BindDdl(ddlExpense, dt, false, "CODE", "DESC");
                    // The blank first entry is selected before SelectByValue tries the stored
                    // code, so a blank row appended for insertion starts with no category chosen.
                    ddlExpense.Items.Insert(0,new ListItem("",""));
                    ddlExpense.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlExpense, drv["SUB_CLAIM"].ToTrim());
                }

                //Order No Control
                Label lblOrdering = (Label)e.Row.FindControl("lblOrdering");
                if (lblOrdering != null)
                {
                    if (!string.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                        lblOrdering.Text = drv["SORT_NO"].ToTrim();
                }

                CustomTextBox txtOrdering = (CustomTextBox)e.Row.FindControl("txtOrdering");
                if (txtOrdering != null)
                {
                    if (!string.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                        txtOrdering.Text = drv["SORT_NO"].ToTrim();
                }

                //Is PreDefined Control
                Label lblPredefined = (Label)e.Row.FindControl("lblPredefined");
                if (lblPredefined != null)
                {
                    if (!string.IsNullOrEmpty(drv["IS_PREDEFINED"].ToTrim()))
                        lblPredefined.Text = AppUtil.ReturnYesNo(drv["IS_PREDEFINED"].ToTrim());
                }

                CheckBox chkPredefined = (CheckBox)e.Row.FindControl("chkPredefined");
                if (chkPredefined != null)
                {
                    if (!string.IsNullOrEmpty(drv["IS_PREDEFINED"].ToTrim()))
                        chkPredefined.Checked = drv["IS_PREDEFINED"].ToBoolean();
                }

                #endregion
            }
        }

        /// <summary>
        /// A GridView renders a row's edit template only when it is bound, so the index change
        /// needs the rebind that follows.
        /// </summary>
        protected void gvRequest_RowEditing(object sender, GridViewEditEventArgs e)
        {
            //Put the gridview row into edit mode
            gvRequest.EditIndex = e.NewEditIndex;

            //Rebind the control
            BindData();
        }

        /// <summary>
        /// An EditIndex of -1 means no row is in edit mode.
        /// </summary>
        protected void gvRequest_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            //Set the gridview into viewable state
            gvRequest.EditIndex = -1;

            //Rebind the control
            BindData();
        }

        /// <summary>
        /// Reads the edited row's controls into a request-form setting and saves it; ClaimCode is
        /// fixed to the request code, so the row reappears under gvRequest's CLAIM_CODE filter in
        /// BindData.
        /// </summary>
        protected void gvRequest_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            //Get primary key value for updating
            int id = gvRequest.DataKeys[e.RowIndex].Values.Count > 0 ? gvRequest.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            //Access the edited gridview row
            GridViewRow grdrw = gvRequest.Rows[e.RowIndex];

            //Create values of my properties based on the controls on the Gridview
            TravelSettingEntity rfReq2 = new TravelSettingEntity()
                                             {
                                                Id = id,
                                                SubClaim = ((DropDownList)grdrw.FindControl("ddlExpense")).SelectedValue,
                                                SortNo = ((TextBox)grdrw.FindControl("txtOrdering")).Text.ToInt(),
                                                ClaimCode = ClaimToken.TravelRequestCode,
                                                IsPreDefined = ((CheckBox) grdrw.FindControl("chkPredefined")).Checked
                                            };

            // An id above zero updates the stored row; any other id inserts, which is how the
            // blank row appended by btnAddRowRequest_Click is saved.
            if (rfReq2.Id > 0) 
                Handler.Update<TravelSettingEntity>(rfReq2, null, true);
            else
                Handler.Insert<TravelSettingEntity>(rfReq2, null, true);

            //Set the gridview back to view mode.
            gvRequest.EditIndex = -1;

            //Rebinds the gridview
            BindData();
            // The message is picked from the id the row had before saving.
            this.Page.Prompt(rfReq2.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        /// <summary>
        /// A row without a positive id (such as an unsaved blank row) is not deleted; no rebind or
        /// prompt happens, so the grid stays as it is.
        /// </summary>
        protected void gvRequest_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get primary key value for delete
            int id = gvRequest.DataKeys[e.RowIndex].Values.Count > 0 ? gvRequest.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            TravelSettingEntity rfReq2 = new TravelSettingEntity() { Id = id };
            if (rfReq2.Id > 0)
            {
                Handler.Delete<TravelSettingEntity>(rfReq2, null, true);

                //Set the gridview back to view mode.
                gvRequest.EditIndex = -1;

                //Rebind the gridview with new values.
                BindData();
                this.Page.Prompt("Record has been deleted.");
            }
        }

        #endregion

        #region Expense Grid View Event

        protected void gvExpense_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Same binding logic as gvRequest_RowDataBound; both grids take their category list from
        /// the expense form's "VsExpense" table.
        /// </summary>
        protected void gvExpense_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                #region View Mode

                //Expense Control
                Label lblExpense = (Label)e.Row.FindControl("lblExpense");
                if (lblExpense != null)
                {
                    if (!string.IsNullOrEmpty(drv["SUB_CLAIM"].ToTrim()))
                        lblExpense.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsExpense"], drv["SUB_CLAIM"].ToTrim());
                }

                #endregion

                #region Edit Mode

                //Expense Control Combo Box
                DropDownList ddlExpense = (DropDownList)e.Row.FindControl("ddlExpense");
                if (ddlExpense != null)
                {
                    DataTable dt = ViewState["VsExpense"] != null ? (DataTable)ViewState["VsExpense"] : null;
                    BindDdl(ddlExpense, dt, false, "CODE", "DESC");
                    ddlExpense.Items.Insert(0, new ListItem("", ""));
                    ddlExpense.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlExpense, drv["SUB_CLAIM"].ToTrim());
                }

                //Order No Control
                Label lblOrdering = (Label)e.Row.FindControl("lblOrdering");
                if (lblOrdering != null)
                {
                    if (!string.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                        lblOrdering.Text = drv["SORT_NO"].ToTrim();
                }

                CustomTextBox txtOrdering = (CustomTextBox)e.Row.FindControl("txtOrdering");
                if (txtOrdering != null)
                {
                    if (!string.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                        txtOrdering.Text = drv["SORT_NO"].ToTrim();
                }

                //Is PreDefined Control
                Label lblPredefined = (Label)e.Row.FindControl("lblPredefined");
                if (lblPredefined != null)
                {
                    if (!string.IsNullOrEmpty(drv["IS_PREDEFINED"].ToTrim()))
                        lblPredefined.Text = AppUtil.ReturnYesNo(drv["IS_PREDEFINED"].ToTrim());
                }

                CheckBox chkPredefined = (CheckBox)e.Row.FindControl("chkPredefined");
                if (chkPredefined != null)
                {
                    if (!string.IsNullOrEmpty(drv["IS_PREDEFINED"].ToTrim()))
                        chkPredefined.Checked = drv["IS_PREDEFINED"].ToBoolean();
                }

                #endregion
            }
        }

        /// <summary>
        /// Same as the request grid: the new index takes effect only after BindData rebinds.
        /// </summary>
        protected void gvExpense_RowEditing(object sender, GridViewEditEventArgs e)
        {
            //Put the gridview row into edit mode
            gvExpense.EditIndex = e.NewEditIndex;

            //Rebind the control
            BindData();
        }

        protected void gvExpense_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            //Set the gridview into viewable state
            gvExpense.EditIndex = -1;

            //Rebind the control
            BindData();
        }

        /// <summary>
        /// Same as gvRequest_RowUpdating, but ClaimCode is the expense code, so the row lands in
        /// gvExpense after rebinding.
        /// </summary>
        protected void gvExpense_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            //Get primary key value for updating
            int id = gvExpense.DataKeys[e.RowIndex].Values.Count > 0 ? gvExpense.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            //Access the edited gridview row
            GridViewRow grdrw = gvExpense.Rows[e.RowIndex];

            //Create values of my properties based on the controls on the Gridview
            TravelSettingEntity rfrExp2 = new TravelSettingEntity()
                                             {
                                                Id = id,
                                                SubClaim = ((DropDownList)grdrw.FindControl("ddlExpense")).SelectedValue,
                                                SortNo = ((TextBox)grdrw.FindControl("txtOrdering")).Text.ToInt(),
                                                ClaimCode = ClaimToken.TravelExpenseCode,
                                                IsPreDefined = ((CheckBox)grdrw.FindControl("chkPredefined")).Checked
                                            };

            // Id above zero updates; otherwise the row is inserted as new.
            if (rfrExp2.Id > 0)
                Handler.Update<TravelSettingEntity>(rfrExp2, null, true);
            else
                Handler.Insert<TravelSettingEntity>(rfrExp2, null, true);

            //Set the gridview back to view mode.
            gvExpense.EditIndex = -1;

            //Rebinds the gridview
            BindData();
            this.Page.Prompt(rfrExp2.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        protected void gvExpense_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get primary key value for delete
            int id = gvExpense.DataKeys[e.RowIndex].Values.Count > 0 ? gvExpense.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            TravelSettingEntity rfrExp2 = new TravelSettingEntity() { Id = id };

            // Only rows with a stored id are deleted; an unsaved blank row is left alone with no
            // prompt.
            if (rfrExp2.Id > 0)
            {
                //Perform the delete operation in your DAL.
                Handler.Delete<TravelSettingEntity>(rfrExp2, null, true);

                //Set the gridview back to view mode.
                gvExpense.EditIndex = -1;

                //Rebind the gridview with new values.
                BindData();
                this.Page.Prompt("Record has been deleted.");
            }
        }

        #endregion

        #region Button Save Click

        protected void btnSaveRequest_Click(object sender, EventArgs e)
        {
            // Save uses "REQ" to pick the request header controls and "VsRequestId"; any other
            // value takes the expense controls and "VsExpenseId".
            Save("REQ");
        }

        protected void btnSaveExpense_Click(object sender, EventArgs e)
        {
            Save("EXP");
        }

        #endregion

        #region Button Add Row Click
        protected void btnAddRowRequest_Click(object sender, EventArgs e)
        {
            // Rebinds with one extra blank row in the request grid only, already in edit mode.
            BindData(true, ClaimToken.TravelRequestCode);
        }

        protected void btnAddRowExpense_Click(object sender, EventArgs e)
        {
            BindData(true, ClaimToken.TravelExpenseCode);
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Loads both form headers from the travel expense settings, caches lookup tables once in
        /// ViewState, then fetches the setting rows of both claim codes and splits them into the
        /// two grids. With isInserting and a matching category, one blank row is appended to that
        /// grid and put in edit mode.
        /// </summary>
        private void BindData(bool isInserting = false, string category = null)
        {
            //Field Name
            if (ViewState["VsFieldName"] == null)
            {
                // Built only while the ViewState key is absent, so the table query runs once per
                // page lifetime.
                _fieldNameTable = DataUtil.FilterMedicalTableField(Handler.GetTableColumn("MEDICAL")).Trim();
                ViewState.Add("VsFieldName", _fieldNameTable.Trim());
            }

            //Field Type
            if (ViewState["VsFieldType"] == null)
            {
                // The ControlMode enum turned into a table, cached the same way.
                DataTable fieldType = typeof(ControlMode).ToTable(true, true);
                ViewState.Add("VsFieldType", fieldType.Trim());
            }

            CodeManager cm = new CodeManager(Credential);
            // The first row with IS_REQUEST_FORM=1 fills the request header and the first with
            // IS_REQUEST_EXP_FORM=1 fills the expense header; because grid actions also call
            // BindData, these text boxes are reloaded from the database each time, replacing
            // header edits that were not yet saved.
            var dtTRS = cm.GetTravelExpenseSetting();
            if (dtTRS != null && dtTRS.Rows.Count > 0)
            {
                DataView dv = new DataView(dtTRS) { RowFilter = "IS_REQUEST_FORM=1" };
                if (dv.Count > 0)
                {
                    txtReqCode.Text = dv[0]["CODE"].ToTrim();
                    txtReqDescription.Text = dv[0]["DESC"].ToTrim();
                    // TEMPLATE_FILE is stored without extension (Save strips it), so ".xml" is
                    // appended to match the FillDdl item values; e.g. stored "T1" selects item
                    // "T1.xml".
                    WebUtil.SelectByValue(ddlReqTemplateFile, dv[0]["TEMPLATE_FILE"].ToTrim() + ".xml");
                    // StateBag.Add overwrites an existing key; this id is what makes later Save
                    // calls update the form instead of inserting another.
                    ViewState.Add("VsRequestId", dv[0]["ID"].ToTrim());
                }

                dv = new DataView(dtTRS) { RowFilter = "IS_REQUEST_EXP_FORM=1" };
                if (dv.Count > 0)
                {
                    txtExpCode.Text = dv[0]["CODE"].ToTrim();
                    txtExpDescription.Text = dv[0]["DESC"].ToTrim();
                    WebUtil.SelectByValue(ddlExpTemplateFile, dv[0]["TEMPLATE_FILE"].ToTrim() + ".xml");
                    ViewState.Add("VsExpenseId", dv[0]["ID"].ToTrim());

                    //Expense Claim
                    if (ViewState["VsExpense"] == null)
                    {
                        DropDownListManager dm = new DropDownListManager(Credential, ClaimToken);
                        // Categories of type "SUB" under the expense code just loaded; they are
                        // cached only when rows exist, so an empty result is queried again on the
                        // next bind.
                        var dt = dm.GetCategory("SUB", txtExpCode.Text, null, false);
                        if (dt.Rows.Count > 0)
                        {
                            ViewState.Add("VsExpense", dt);
                        }
                    }
                }
            }

            // One query for both claim codes, ordered by ascending sort number, so each grid's
            // rows keep that order after filtering.
            TravelSettingParam param = new TravelSettingParam()
                                        {
                                            Query =
                                                {
                                                    InClaimCode =
                                                        new List<string>()
                                                            {
                                                                ClaimToken.TravelExpenseCode,
                                                                ClaimToken.TravelRequestCode
                                                            }
                                                },
                                            OrderBy = TravelSettingParam.OrderBys.SORTINCREMENT
                                        };
            // When this returns null, neither grid is rebound and both keep their previous rows
            // and edit state.
            DataTable all = Handler.Get<TravelSettingEntity>(param, null);
            if (all != null)
            {
                //Expense
                DataView dv1 = new DataView(all) { RowFilter = "CLAIM_CODE='" + ClaimToken.TravelExpenseCode + "'" };
                // ToTable copies the filtered rows, so a blank row can be added without touching
                // the shared result.
                DataTable dt1 = dv1.ToTable();

                if (isInserting && !string.IsNullOrEmpty(category))
                {
                    if (category.Equals(ClaimToken.TravelExpenseCode))
                    {
                        // The blank row goes last and becomes the edit row; e.g. with three saved
                        // rows the new row has index 3 and EditIndex becomes 3.
                        dt1.Rows.Add(dt1.NewRow());
                        gvExpense.EditIndex = dt1.Rows.Count - 1;
                    }
                }

                gvExpense.DataSource = dt1;
                gvExpense.DataBind();

                //Request
                DataView dv2 = new DataView(all) { RowFilter = "CLAIM_CODE='" + ClaimToken.TravelRequestCode + "'"};
                DataTable dt2 = dv2.ToTable();

                if (isInserting && !string.IsNullOrEmpty(category))
                {
                    if (category.Equals(ClaimToken.TravelRequestCode))
                    {
                        // Same as the expense grid: the appended blank row at index Count - 1 is
                        // put in edit mode.
                        dt2.Rows.Add(dt2.NewRow());
                        gvRequest.EditIndex = dt2.Rows.Count - 1;
                    }
                }

                gvRequest.DataSource = dt2;
                gvRequest.DataBind();
            }

        }

        private void FillDdl()
        {
            //Template File 
            DirectoryInfo dp = new DirectoryInfo(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXml));
            // Only XML files in the template folder whose names start with the company token are
            // listed; the file name is both text and value.
            FileInfo[] fia = dp.GetFiles(SignInToken.Company +"*.xml");

            // Both lists start with a blank entry so a form without a template selects nothing.
            ddlReqTemplateFile.Items.Insert(0, new ListItem("", ""));
            ddlExpTemplateFile.Items.Insert(0, new ListItem("", ""));
            foreach (FileInfo fileInfo in fia)
            {
                ddlReqTemplateFile.Items.Add(new ListItem(fileInfo.Name,fileInfo.Name));
                ddlExpTemplateFile.Items.Add(new ListItem(fileInfo.Name, fileInfo.Name));
            }

        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            //Check session
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }

            SignInToken.Location = @"Travel Requisition Setup";

            // Restores the column table cached by BindData, since fields are not kept between
            // requests.
            if (ViewState["VsFieldName"] != null)
                _fieldNameTable = (DataTable)ViewState["VsFieldName"];
        }

        /// <summary>
        /// Validates the chosen form's code and description in that order, stopping at the first
        /// empty one, then rejects a duplicate code. Otherwise it inserts or updates the form's
        /// code record, depending on whether BindData has stored its id.
        /// </summary>
        private void Save(string type)
        {
            string code = type.Equals("REQ") ? txtReqCode.Text.Trim() : txtExpCode.Text.Trim();
            string desc = type.Equals("REQ") ? txtReqDescription.Text.Trim() : txtExpDescription.Text.Trim();
            string template = type.Equals("REQ") ? ddlReqTemplateFile.SelectedValue.Trim() : ddlExpTemplateFile.SelectedValue.Trim();
            string viewStateName = type.Equals("REQ") ? "VsRequestId" : "VsExpenseId";
            // Null until BindData has found this form in the travel expense settings.
            int? id = ViewState[viewStateName] != null ? ViewState[viewStateName].ToIntNull() : null;

            if (string.IsNullOrEmpty(code))
            {
                this.Page.Prompt(string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Code"));
            }

            else if (string.IsNullOrEmpty(desc))
            {
                this.Page.Prompt(string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Description"));
            }

            else
            {
                // Check existing code.
                CodeManager catManager = new CodeManager(Credential);
                // The check gets the code, the form's id (null for a new form) and the "MED"
                // category, the same category the record is saved under.
                if (catManager.IsCodeExist(code, null, id, "MED", "Claim"))
                {
                    this.Page.Prompt(string.Format("Same record exists.", new object[] { }));
                }

                else
                {
                    // The request form is flagged IsTravelRequest with process method
                    // "default_travel" and the expense form IsTravelExpense with "default";
                    // prorating is "F" when a financial-year start month above zero is set, else
                    // "C"; the ".xml" extension is stripped from the template name.
                    var code2 = new Lorrerex.Solution.Claim.Core.Entities.CodeEntity
                    {
                        Code = code,
                        Description = desc,
                        Category = "MED",
                        IsTravelRequest = type.Equals("REQ"),
                        IsTravelExpense = type.Equals("EXP"),
                        TemplateFile = Path.GetFileNameWithoutExtension(template),
                        ProrateMethod = (ClaimToken.FinancialYearStartMonth > 0 ? "F" : "C"),
                        ProcessMethod = (type.Equals("EXP") ? "default" : "default_travel"),
                        IsTransportClaim = false,
                        IsIncludePending = false,
                    };

                    if (id == null)
                    {
                        Handler.Insert<Lorrerex.Solution.Claim.Core.Entities.CodeEntity>(code2, null, true);
                        // Reloading stores the new form's id in view state, so a later save updates it.
                        BindData();
                        // Mail templates are populated only when a form is first inserted, using
                        // its code and description.
                        this.PopulateMailTemplate(this.Page, code, desc);
                    }
                    else
                    {
                        // The id is stored by BindData when the form is loaded or first inserted,
                        // so saving again updates the same form.
                        code2.Id = id.ToInt();
                        Handler.Update<Lorrerex.Solution.Claim.Core.Entities.CodeEntity>(code2, null, true);
                    }

                    this.Page.Prompt("Record has been saved.");
                }

            }

        }

        #endregion

    }
}
