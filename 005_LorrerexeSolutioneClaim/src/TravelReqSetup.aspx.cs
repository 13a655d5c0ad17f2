/*
 * Drives an admin page that configures two travel settings forms, a request form and an expense
 * form, plus two grids of expense and request item rows. On every request `Initialization` sets
 * the approval flow rows' visibility and restores the cached field-name table. On the first load
 * it opens the database, fills the dropdowns, binds the data and closes the database. ViewState
 * caches the field names, the field types, the expense code list and the IDs of the loaded
 * settings rows, and those IDs decide whether a save inserts or updates. Each grid or button
 * handler opens the database, does its work, calls `BindData` to reload both forms and both grids,
 * then closes the database.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class TravelReqSetup : FrontEndBasePage
    {
        /// <summary>
        /// ViewState keys. `VsId` and `VsExpId` hold the IDs of the loaded request and expense
        /// settings rows. `SaveEvent` reads them through the literal strings "VsId" and "VsExpId",
        /// so changing a value here also needs a change there.
        /// </summary>
        private const string VsId = "VsId";
        private const string VsExpId = "VsExpId";
        private const string VsExpenses = "VsExpenses";
        private const string VsFieldName = "VsFieldName";
        private const string VsFieldType = "VsFieldType";

        /// <summary>
        /// `Initialization` restores this table from ViewState on postbacks. On the first load
        /// `BindData` fills it.
        /// </summary>
        public DataTable DtFieldName;
        public DataTable DtExchangeRate;
        public DataTable DtLocalAmount;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the `IsPostBack` check, so event handlers on postback already see the
            // right row visibility and the restored field-name table.
            Initialization();

            if (!IsPostBack)
            {
                OpenDB();

                // `FillDdl` must run before `BindData`, because `BindData` selects the saved
                // template and flow by value, and a value can only be selected if its item already
                // exists in the list.
                FillDdl();
                BindData();

                // The connection is held only while the page first loads. Each postback handler
                // opens and closes its own.
                CloseDB();
            }
        }

        protected void BindData()
        {
            // Loads once per page lifetime. Later calls reuse the trimmed copy kept in ViewState.
            if (ViewState[VsFieldName] == null)
            {
                // Gets the column names of "MEDICAL" and passes them through the helper's filter.
                DtFieldName = Helper.FilterMedicalTableField((Helper.GetColumnNameTable(ref DbConn, "MEDICAL")));
                // The view has no filter, so `ToTable` makes a copy with the same rows. It is
                // skipped when the table is empty, and the original table is kept.
                DataView dtView = new DataView(DtFieldName);
                if (dtView.Count > 0)
                {
                    DtFieldName = dtView.ToTable();
                }
                ViewState.Add(VsFieldName, Helper.TrimDt(DtFieldName));
            }
            if (ViewState[VsFieldType] == null)
            {
                // Builds a table with ID and NAME columns from the control type enum. These become
                // the field types offered by the page.
                DataTable dt = EnumHelper.ToTable(typeof(ControlTypeEnum));

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Adds one extra type, ID "EXPENSES", shown as "Expenses Type", next to the
                    // enum values.
                    DataRow dr = dt.NewRow();
                    dr["ID"] = "EXPENSES";
                    dr["NAME"] = "Expenses Type";
                    dt.Rows.Add(dr);

                    // Removes the "MultiSelectDDL" row so that control type is not offered.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["ID"].ToString().EqualsIgnoreCase("MultiSelectDDL"))
                        {
                            dt.Rows.RemoveAt(i);
                        }
                    }
                    // Commits the added and removed rows, so the table stored in ViewState holds
                    // plain rows with no pending changes.
                    dt.AcceptChanges();

                    ViewState.Add(VsFieldType, Helper.TrimDt(dt));
                }
            }

            ClmTravelRequestAdapter adap = new ClmTravelRequestAdapter();
            // `OpenSetting` fills `DbConn.dbDataSet` with a table named "dtTravelSetting". On
            // failure the page shows the error and returns before either grid is bound.
            if (!adap.OpenSetting(ref DbConn, "dtTravelSetting"))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, false, Request.RawUrl);
                CloseDB();
                return;
            }
            DataTable dtTravelSetting = DbConn.dbDataSet.Tables["dtTravelSetting"];
            if (dtTravelSetting != null && dtTravelSetting.Rows.Count > 0)
            {
                // Request form
                DataView dv = new DataView(dtTravelSetting) { RowFilter = "IS_REQUEST_FORM = 1" };
                // Only the first row flagged as the request form is used. Any other flagged rows
                // are ignored.
                if (dv.Count > 0)
                {
                    txtCode.Text = dv[0]["CODE"].ToString().Trim();
                    txtDescription.Text = dv[0]["DESC"].ToString().Trim();

                    // `TEMPLATE_FILE` is stored without its extension, so ".xml" is added to match
                    // the file names listed by `FillDdl`. For example, "Xtravel" selects
                    // "Xtravel.xml".
                    ControlUtil.SelectByValue(ddlTemplate, (dv[0]["TEMPLATE_FILE"].ToString().Trim() + ".xml"));
                    // With this ID stored, a later save of the request form updates this row
                    // instead of inserting a new one.
                    ViewState.Add(VsId, dv[0]["ID"].ToString().Trim());
                    if (!EClaimSession.IsLimitApprovalFlowApproach)
                        ControlUtil.SelectByValue(ddlApprovalFlow, dv[0]["FLOW_GROUP"].ToString().Trim());
                }
                // Expense form
                dv = new DataView(dtTravelSetting) { RowFilter = "IS_REQUEST_EXP_FORM = 1" };
                if (dv.Count > 0)
                {
                    txtExpCode.Text = dv[0]["CODE"].ToString().Trim();
                    txtExpDesc.Text = dv[0]["DESC"].ToString().Trim();

                    ControlUtil.SelectByValue(ddlExpTemplate, (dv[0]["TEMPLATE_FILE"].ToString().Trim() + ".xml"));
                    ViewState.Add(VsExpId, dv[0]["ID"].ToString().Trim());

                    if (!EClaimSession.IsLimitApprovalFlowApproach)
                        ControlUtil.SelectByValue(ddlExpApprovalFlow, dv[0]["FLOW_GROUP"].ToString().Trim());

                    // Loads the expense code list once: the "SUB" dropdown category keyed by the
                    // expense form code. An empty result is not cached, so it is queried again on
                    // each bind.
                    if (ViewState[VsExpenses] == null)
                    {
                        DropDownListDataManager ddm = new DropDownListDataManager();
                        DataTable dt = ddm.GetDropDownListCat(ref DbConn, "SUB", txtExpCode.Text).ToTable();
                        if (dt.Rows.Count > 0)
                        {
                            ViewState.Add(VsExpenses, dt);
                        }
                    }
                }
            }

            ClmTravelExpSettingAdapter adap1 = new ClmTravelExpSettingAdapter();
            ClmTravelExpSettingAdapter.Parameter param = new ClmTravelExpSettingAdapter.Parameter();
            // Fetches both categories in one query, then splits the rows by `CATEGORY` into the
            // two grids below.
            param.Query.InCategory = "EXP,REQ";
            if (adap1.Open(ref DbConn, param, "dtTravelSettingCode"))
            {
                DataTable dtTravelSettingCode = DbConn.dbDataSet.Tables["dtTravelSettingCode"];
                // Expenses
                DataView dv = new DataView(dtTravelSettingCode) { RowFilter = "CATEGORY = 'EXP'" };
                if (dv.Count > 0)
                {
                    gvExpenses.DataSource = dv.ToTable();
                    gvExpenses.DataBind();
                }
                else
                {
                    // Binds an empty table when there are no rows, so the grid is still rebound
                    // and drops the rows it showed before.
                    gvExpenses.DataSource = new DataTable();
                    gvExpenses.DataBind();
                }
                // Request Item
                dv = new DataView(dtTravelSettingCode) { RowFilter = "CATEGORY = 'REQ'" };
                if (dv.Count > 0)
                {
                    gvRequestItem.DataSource = dv.ToTable();
                    gvRequestItem.DataBind();
                }
                else
                {
                    gvRequestItem.DataSource = new DataTable();
                    gvRequestItem.DataBind();
                }
            }
            else
            {
                // On a query failure both grids keep whatever they last showed.
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
        }

        protected void Initialization()
        {
            // When the limit approach is on, the flow rows are hidden, and `SaveEvent` then skips
            // the flow check and saves an empty flow group.
            trApprovalFlow.Visible = !EClaimSession.IsLimitApprovalFlowApproach;
            trTravelExpAppFlow.Visible = !EClaimSession.IsLimitApprovalFlowApproach;
            if (ViewState[VsFieldName] != null)
            {
                DtFieldName = (DataTable)ViewState[VsFieldName];
            }
        }

        protected void FillDdl()
        {
            // Looks for templates in an "XML" folder next to the page's folder, listing only files
            // whose names start with the current company code.
            DirectoryInfo di = new DirectoryInfo(HttpContext.Current.Server.MapPath("") + "/../XML");
            FileInfo[] fiArray = di.GetFiles(LoginSession.Company + "*.xml");
            // The blank first entry means no template. `Path.GetFileNameWithoutExtension` of ""
            // gives "", so an empty template name is saved.
            ddlTemplate.Items.Insert(0, new ListItem("", ""));
            ddlExpTemplate.Items.Insert(0, new ListItem("", ""));
            foreach (FileInfo fi in fiArray)
            {
                ddlTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
                //REQ & EXP
                ddlExpTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
            }
            DropDownListDataManager ddm = new DropDownListDataManager();
            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                // The approval flow table is loaded only when flows are in use. Both flow lists
                // bind the same table, so their IDs match.
                DataTable dt = ddm.GetDropDownListCat(ref DbConn, "APPFLOW", string.Empty).ToTable();
                if (dt.Rows.Count > 0)
                {
                    // Request form
                    ddlApprovalFlow.DataTextField = "NAME";
                    ddlApprovalFlow.DataValueField = "ID";
                    ddlApprovalFlow.DataSource = dt;
                    ddlApprovalFlow.DataBind();
                    // The blank item is inserted after `DataBind`, so it sits at index 0.
                    // `SaveEvent` treats `SelectedIndex` below 1 as no flow chosen.
                    ddlApprovalFlow.Items.Insert(0, new ListItem("", ""));
                    //Expense form
                    ddlExpApprovalFlow.DataTextField = "NAME";
                    ddlExpApprovalFlow.DataValueField = "ID";
                    ddlExpApprovalFlow.DataSource = dt;
                    ddlExpApprovalFlow.DataBind();
                    ddlExpApprovalFlow.Items.Insert(0, new ListItem("", ""));
                }
            }
        }

        protected void gvHeader_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        #region EXPENSES
        protected void gvExpenses_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // `DataItem` is read before the row type is checked. It is null for header and footer
            // rows, which is why `drView` is tested again below.
            DataRowView drView = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Expects the first control in cells 0 and 1 to be the update and delete link
                // buttons.
                LinkButton lnkBtnUpdate = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lnkBtnDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // While a row is being edited, only that row shows its update and delete buttons.
                // The other rows show neither.
                if (gvExpenses.EditIndex > -1)
                {
                    lnkBtnDelete.Visible = (gvExpenses.EditIndex == e.Row.RowIndex);
                    lnkBtnUpdate.Visible = (gvExpenses.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    // The delete confirmation is attached only when no row is in edit mode.
                    lnkBtnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                // WORKAROUND because DataBinder.Eval not able to get the value through MasterPage
                if (drView != null)
                {
                    // The list can be null when no expense form row exists or the form has no
                    // codes. `OnItemBoundValue` then shows only the blank choice.
                    DataTable dtExpenses = ViewState[VsExpenses] != null ? (DataTable)ViewState[VsExpenses] : null;
                    DropDownList ddlExpenses = (DropDownList)e.Row.Cells[2].FindControl("ddlExpenses");
                    Label lblExpenses = (Label)e.Row.Cells[2].FindControl("lblExpenses");
                    Label lblPredefined = (Label)e.Row.Cells[3].FindControl("lblPredefined");
                    OnItemBoundValue(ddlExpenses, lblExpenses, lblPredefined, dtExpenses, drView);
                }
            }
        }

        protected void gvExpenses_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Setting the index to -1 leaves edit mode. The database is opened because `BindData`
            // queries both grids again.
            gvExpenses.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvExpenses_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvExpenses.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvExpenses_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            OpenDB();
            // Edited values are read from the grid's current rows, so this must run before
            // `BindData` rebuilds those rows.
            OnItemUpdating(gvExpenses, e, "EXP");
            BindData();
            CloseDB();
        }

        protected void gvExpenses_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The row's first data key is its setting ID, trimmed and converted with `ToInt`.
            string sId = gvExpenses.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            OpenDB();
            OnItemDeleting(sId.ToInt());
            BindData();
            CloseDB();
        }
        #endregion
        #region Request Item
        protected void gvRequestItem_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drView = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lnkBtnUpdate = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lnkBtnDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                if (gvRequestItem.EditIndex > -1)
                {
                    lnkBtnDelete.Visible = (gvRequestItem.EditIndex == e.Row.RowIndex);
                    lnkBtnUpdate.Visible = (gvRequestItem.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    lnkBtnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                // WORKAROUND because DataBinder.Eval not able to get the value through MasterPage
                if (drView != null)
                {
                    // The request item grid uses the same expense code list and the same cell
                    // layout as the expenses grid.
                    DataTable dtExpenses = ViewState[VsExpenses] != null ? (DataTable)ViewState[VsExpenses] : null;
                    DropDownList ddlExpenses = (DropDownList)e.Row.Cells[2].FindControl("ddlExpenses");
                    Label lblExpenses = (Label)e.Row.Cells[2].FindControl("lblExpenses");
                    Label lblPredefined = (Label)e.Row.Cells[3].FindControl("lblPredefined");
                    OnItemBoundValue(ddlExpenses, lblExpenses, lblPredefined, dtExpenses, drView);
                }
            }
        }

        protected void gvRequestItem_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvRequestItem.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvRequestItem_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvRequestItem.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvRequestItem_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            OpenDB();
            OnItemUpdating(gvRequestItem, e, "REQ");
            BindData();
            CloseDB();
        }

        protected void gvRequestItem_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string sId = gvRequestItem.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            OpenDB();
            OnItemDeleting(sId.ToInt());
            BindData();
            CloseDB();
        }
        #endregion
        protected void btnSaveTravelReq_Click(object sender, EventArgs e)
        {
            // "REQ" picks the request form controls in `SaveEvent`. Any other type, here
            // "TRV_EXP", uses the expense form controls.
            SaveEvent("REQ");
        }
        protected void btnSaveTravelExp_Click(object sender, EventArgs e)
        {
            SaveEvent("TRV_EXP");
        }

        protected void btnAddExp_Click(object sender, EventArgs e)
        {
            AddRecord("EXP");
        }

        protected void btnAddRequestItem_Click(object sender, EventArgs e)
        {
            AddRecord("REQ");
        }

        protected void btnAddCol_Click(object sender, EventArgs e)
        {
            // Adds a row with category "COL" using the same insert path as the two grids.
            AddRecord("COL");
        }

        protected void SaveEvent(string sType)
        {
            // Each value comes from the request or the expense controls depending on the type. For
            // example, "TRV_EXP" reads `txtExpCode`, `txtExpDesc`, `VsExpId` and
            // `ddlExpApprovalFlow`.
            string strCode = sType.Equals("REQ") ? txtCode.Text.Trim() : txtExpCode.Text.Trim();
            string strDesc = sType.Equals("REQ") ? txtDescription.Text.Trim() : txtExpDesc.Text.Trim();
            string id = sType.Equals("REQ") ? "VsId" : "VsExpId";
            string flow_group = sType.Equals("REQ") ? ddlApprovalFlow.SelectedValue.Trim() : ddlExpApprovalFlow.SelectedValue.Trim();

            if (string.IsNullOrEmpty(strCode))
            {
                ScriptMgrMsgPrompt("Please input code.", false, Request.RawUrl);
                return;
            }
            if (string.IsNullOrEmpty(strDesc))
            {
                ScriptMgrMsgPrompt("Please input description.", false, Request.RawUrl);
                return;
            }
            // An index below 1 means the blank entry at 0 is selected, or nothing is.
            if (!EClaimSession.IsLimitApprovalFlowApproach && (sType.Equals("REQ") ? ddlApprovalFlow.SelectedIndex : ddlExpApprovalFlow.SelectedIndex) < 1)
            {
                ScriptMgrMsgPrompt("Please select approval flow.", false, Request.RawUrl);
                return;
            }
            OpenDB();
            ClmTravelRequestAdapter adap = new ClmTravelRequestAdapter();

            // An empty ID means no settings row was loaded for this form, so the save inserts. The
            // duplicate-code check receives this ID along with the code.
            string sId = ViewState[id] != null ? ViewState[id].ToString() : "";
            if (adap.IsCodeExists(ref DbConn, sId, strCode))
            {
                ScriptMgrMsgPrompt("Duplicate code is found. Please try another one.", false, Request.RawUrl);
                CloseDB();
                return;
            }

            // Category is fixed to "MED". Exactly one form flag is set from the type. Claim method
            // is "F" when a financial year start month is set above 0, otherwise "C".
            ClmTravelSettingsItem item = new ClmTravelSettingsItem
            {
                Code = strCode.Trim(),
                Description = strDesc.Trim(),
                Category = "MED",
                Is_Request_Form = sType.Equals("REQ"),
                Is_Request_Exp_Form = sType.Equals("TRV_EXP"),
                Template_File = Path.GetFileNameWithoutExtension(sType.Equals("REQ") ? ddlTemplate.SelectedValue.Trim() : ddlExpTemplate.SelectedValue.Trim()),
                Flow_Group = EClaimSession.IsLimitApprovalFlowApproach ? "" : flow_group,
                Claim_Method = EClaimSession.FinancialYearStartMonth > 0 ? "F" : "C"
            };

            if (string.IsNullOrEmpty(sId))
            {
                if (!adap.InsertReqSettings(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Only a new row gets the email template and email mapping populated. Updates
                // leave them as they are.
                PopulateEmailTemplate(ref DbConn, this.Page, strCode.Trim(), strDesc.Trim());
                PopulateEmailMapping(ref DbConn, strCode);
            }
            else
            {
                // Carries the loaded ID so the adapter updates that existing row.
                item.Id = Extensionz.ToInt(sId);
                if (!adap.Update(ref DbConn, item))
                {
                    ScriptMgrMsgPrompt(DbConn.ErrMsg, false, Request.RawUrl);
                    CloseDB();
                    return;
                }
            }

            CloseDB();

            ScriptMgrMsgPrompt("Record saved Successfully.", false, Request.RawUrl);
        }

        protected void AddRecord(string sCategory)
        {
            OpenDB();

            ClmTravelExpSettingAdapter adap = new ClmTravelExpSettingAdapter();

            // Inserts a new row for the category, then `BindData` shows it in the matching grid.
            if (!adap.InsertNew(ref DbConn, false, sCategory))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            BindData();
            CloseDB();
            MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
        }

        public void OnItemBoundValue(DropDownList ddlExpenses, Label lblExpenses, Label lblPredefined, DataTable dtExpenses, DataRowView drv)
        {
            if (ddlExpenses != null)
            {
                // The list is cleared and refilled on every bind, so rows never collect duplicate
                // entries. The blank choice is then put at index 0.
                ddlExpenses.Items.Clear();

                if (dtExpenses != null && dtExpenses.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtExpenses.Rows)
                    {
                        ddlExpenses.Items.Add(new ListItem(dr["NAME"].ToString().Trim(), dr["ID"].ToString().Trim()));
                    }
                }
                ddlExpenses.Items.Insert(0, new ListItem("", ""));

                // A row with no expense code keeps the blank choice selected.
                if (!string.IsNullOrEmpty(drv["EXPENSES_CODE"].ToString().Trim()))
                {
                    ControlUtil.SelectByValue(ddlExpenses, drv["EXPENSES_CODE"].ToString().Trim());
                }
            }
            if (lblExpenses != null)
            {
                // Shows the description found for the row's code in the cached expense list.
                lblExpenses.Text = Helper.GetCodeDesc((DataTable)ViewState[VsExpenses], drv["EXPENSES_CODE"].ToString().Trim());
            }
            if (lblPredefined != null)
            {
                // An empty `PREDEFINED` value shows "No". Otherwise it is converted with
                // `ToDbBoolean` and shown as "Yes" or "No".
                if (!string.IsNullOrEmpty(drv["PREDEFINED"].ToString()))
                {
                    lblPredefined.Text = drv["PREDEFINED"].ToDbBoolean().Value ? "Yes" : "No";
                }
                else
                {
                    lblPredefined.Text = "No";
                }
                
            }

        }

        public void OnItemUpdating(GridView gv, GridViewUpdateEventArgs e, string sCategory)
        {
            // Expects the edit row's cells 2, 3 and 4 to hold the expense dropdown, the order
            // textbox and the predefined checkbox, each as `Controls[1]`. The order text is
            // converted with `ToInt`.
            GridViewRow gvRow = gv.Rows[e.RowIndex];
            ClmTravelExpSettingItem item = new ClmTravelExpSettingItem
            {
                Id = gv.DataKeys[e.RowIndex].Values[0].ToString().Trim().ToInt(),
                ExpensesCode = ((DropDownList)(gvRow.Cells[2].Controls[1])).SelectedValue.Trim(),
                Ordering = ((TextBox)(gvRow.Cells[3].Controls[1])).Text.Trim().ToInt(),
                Category = sCategory,
                PreDefined = ((CheckBox)(gvRow.Cells[4].Controls[1])).Checked
            };

            ClmTravelExpSettingAdapter adap = new ClmTravelExpSettingAdapter();

            // On failure the edit index is not reset, so the row stays in edit mode.
            if (!adap.Update(ref DbConn, false, item))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");

            // Leaves edit mode only after a successful update, before the caller rebinds.
            gv.EditIndex = -1;
        }

        public void OnItemDeleting(int id)
        {
            ClmTravelExpSettingAdapter adap = new ClmTravelExpSettingAdapter();

            ClmTravelExpSettingItem item = new ClmTravelExpSettingItem { Id = id };

            // The caller opens and closes the connection, so this method returns without closing
            // it.
            if (!adap.Delete(ref DbConn, item))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return;
            }

            MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
        }

    }
}
