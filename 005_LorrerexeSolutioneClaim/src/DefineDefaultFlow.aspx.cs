/*
 * An ASP.NET WebForms page for maintaining approval flow groups and queries. It edits each query's
 * filter criteria in dgQueryGrid and the default approval levels for the selected flow group and
 * query in dgFlowGrid, then applies that default flow to every employee the query matches.
 * Page_Load fills the two dropdowns on the first request only, but rebuilds both grids' template
 * columns and rebinds them from the database on every request. Lookup tables for the query grid
 * are kept in ViewState. Handlers that touch the database wrap their work in OpenDB/CloseDB on the
 * shared DbConn and reload dtQuery or dtDefaultFlow from the current dropdown values before
 * rebinding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class DefineDefaultFlow : FrontEndBasePage
    {
        /// <summary>
        /// ViewState keys for the operator, relation and field lookup tables; dgQueryGrid_Load
        /// reads each from the database only while its key is still null, and restores it from
        /// ViewState on later postbacks.
        /// </summary>
        private const string VsOperatorTable = "VsOperatorTable";
        private const string VsRelCodeTable = "VsRelCodeTable";
        private const string VsRTable = "VsRTable";
        /// <summary>
        /// Field list that feeds the query grid's Field dropdown; btnConfirm_Click and
        /// btnClearExistingFlow_Click also pass it, together with dtQuery, to the adapters.
        /// </summary>
        private DataTable dtRtable;
        /// <summary>
        /// Operator codes (category "OP") used as the OP column's edit dropdown source.
        /// </summary>
        private DataTable dtOpCode;
        /// <summary>
        /// Relation codes (category "RL") used as the Rel column's edit dropdown source.
        /// </summary>
        private DataTable dtRelCode;
        /// <summary>
        /// Setup rows from GetSetupTable. They are the Supervisor and Stand in dropdown source, and
        /// dgFlowGrid_ItemDataBound uses them to turn employee codes into names.
        /// </summary>
        private DataTable dtSetup;
        /// <summary>
        /// Criteria rows of the selected query, reloaded by GetDtQuery; null when the adapter
        /// returns null.
        /// </summary>
        private DataTable dtQuery;
        /// <summary>
        /// Level rows for the selected flow group and query, loaded by BindData or GetDtDefault;
        /// btnConfirm_Click iterates this table when it writes employee flows.
        /// </summary>
        private DataTable dtDefaultFlow;

        protected HtmlForm Form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected TSButton btnProcessApproval;
        protected TSButton btnClearExistingFlow;
        protected DropDownList ddlFlowGroup;
        protected Button btnNewFlowGroup;
        protected Button btnEditNewFlowGroup;
        protected Button btnDeleteFlow;
        protected DropDownList ddlQuery;
        protected Button btnNewQuery;
        protected Button btnEditNewQuery;
        protected Button btnDeleteQuery;
        protected DataGrid dgFlowGrid;
        protected Button btnFlowAddRow;
        protected DataGrid dgQueryGrid;
        protected Button btnQueryAddRow;
        protected HtmlGenericControl divBottom;
        protected Literal litText;
        protected TextBox txtCode;
        protected TextBox txtDesc;
        protected Button btnSaveCode;
        protected Button btnCancel;
        protected CheckBox cbProcessExisting;
        protected Label lbl;
        protected Button btnConfirm;

        /// <summary>
        /// The dropdowns are filled only on the first request, so a postback keeps the user's
        /// selection. The grid columns are created in code, so InitializeControl and BindData run
        /// on every request to add them again before any grid event handler reads cells by index.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack) { FillDdl(); }

            InitializeControl();
            BindData();
        }


        /// <summary>
        /// Attaches client-side script. btnProcessApproval returns false, so it never posts back
        /// itself and only calls showConfirmPrompt. The server work runs through btnConfirm, whose
        /// click first calls disableButton. The clear and delete buttons post back only if the user
        /// confirms.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            btnProcessApproval.Attributes.Add("OnClick", "javascript:showConfirmPrompt(); return false;");
            btnConfirm.Attributes.Add("OnClick", "javascript:disableButton();");
            btnClearExistingFlow.Attributes.Add("OnClick", "javascript:return confirm('Press OK to clear existing flow.');");
            btnDeleteFlow.OnClientClick = "return confirm('Are you sure you want to delete?');";
            btnDeleteQuery.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        
        }

        #region BindData 

        /// <summary>
        /// The connection stays open across both grid loads, because dgQueryGrid_Load may read
        /// lookup tables and dgFlowGrid_Load reads the setup table. The query rows must be loaded
        /// first, because dgQueryGrid_Load binds to dtQuery.
        /// </summary>
        private void BindData()
        {
            OpenDB();
            GetDtQuery();
            dgQueryGrid_Load();
            
            var objDfa = new DefaultFlowAdapter();
            // On the first request these are the blank items that FillDdl inserts at index 0, so
            // nothing is selected yet.
            IEnumerable<DefaultFlowItem> objDefaultFlow = objDfa.Open(ref DbConn, ddlFlowGroup.SelectedValue.Trim(), ddlQuery.SelectedValue.Trim());
            // When Open returns null, dtDefaultFlow stays null and dgFlowGrid_Load binds the grid
            // to no data.
            if (objDefaultFlow != null) { dtDefaultFlow = objDefaultFlow.IEnumToDt(); }
            
            dgFlowGrid_Load();
            CloseDB();
        }

        /// <summary>
        /// Resolves the three lookup tables, from ViewState or from the database, and then appends
        /// seven template columns. Other methods read the edit controls by position: bracket 1 at
        /// cell 2, Field 3, OP 4, Value 5, bracket 2 at 6, Rel 7 and the hidden ID at 8. Cells 0
        /// and 1 hold the update and delete links, so inserting or reordering a column shifts every
        /// index used in UpdatedgQueryGrid and dgQueryGrid_Delete.
        /// </summary>
        private void dgQueryGrid_Load()
        {
            // common
            var ddListDataManager = new DropDownListDataManager();
            var objDfa = new DefaultFlowAdapter();

            // Operator Data
            if (ViewState[VsOperatorTable] == null)
            {
                // If the "OP" category has no rows, the operators from eClaimResources.GetOperator
                // are inserted and the category is read again, so the dropdown is seeded on first
                // use. If the table itself is null, nothing is seeded.
                dtOpCode = ddListDataManager.GetDropDownListCat(ref DbConn, "OP", String.Empty).ToTable();
                if (dtOpCode != null) { if (dtOpCode.Rows.Count < 1) { objDfa.InsertOperator(ref DbConn, eClaimResources.GetOperator, "OP");
                    dtOpCode = ddListDataManager.GetDropDownListCat(ref DbConn, "OP", String.Empty).ToTable(); } 
                   
                }
                // The DataTable is serialized into view state, so later postbacks skip this query.
                ViewState[VsOperatorTable] = dtOpCode;
            }
            else
            {   //after postback
                dtOpCode = (DataTable)ViewState[VsOperatorTable];
            }

            // Relation Code Data
            if (ViewState[VsRelCodeTable] == null)
            {
                // Same seeding as for operators, using the "RL" category and
                // eClaimResources.GetRelation.
                dtRelCode = ddListDataManager.GetDropDownListCat(ref DbConn, "RL", String.Empty).ToTable();
                if (dtRelCode != null) { if (dtRelCode.Rows.Count < 1) { objDfa.InsertOperator(ref DbConn, eClaimResources.GetRelation, "RL");
                    dtRelCode = ddListDataManager.GetDropDownListCat(ref DbConn, "RL", String.Empty).ToTable(); } }
                ViewState[VsRelCodeTable] = dtRelCode;
            }
            else
            {   //after postback
                dtRelCode = (DataTable)ViewState[VsRelCodeTable];
            }
            
            // dtRTable Data
            if (ViewState[VsRTable] == null)
            {
                // GetDtRTable leaves dtRtable unchanged when the adapter returns null, so null can
                // be stored here.
                GetDtRTable();
                ViewState[VsRTable] = dtRtable;
            }
            else
            {   //after postback
                dtRtable = (DataTable)ViewState[VsRTable];
            }
        
            // Bracket choices shared by both bracket columns: a blank row first, so that no
            // bracket can be chosen, then "(" and ")".
            var dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("NAME");
            dt.Rows.Add(dt.NewRow());

            DataRow drTemp = dt.NewRow();
            drTemp["ID"] = "(";
            drTemp["NAME"] = "(";
            dt.Rows.Add(drTemp);

            drTemp = dt.NewRow();
            drTemp["ID"] = ")";
            drTemp["NAME"] = ")";
            dt.Rows.Add(drTemp);

            var td = new TemplateColumn();
            td.ItemTemplate = new ClmItemTemplate("sBracket1", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sBracket1", new DataView(dt), false, false, string.Empty) as ITemplate;
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.ItemStyle.Width = Unit.Percentage(3);
            dgQueryGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "Field";
            td.ItemTemplate = new ClmItemTemplate("sField", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sField", new DataView(dtRtable), false, false, string.Empty) as ITemplate;
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.ItemStyle.Width = Unit.Percentage(15);
            dgQueryGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "OP";
            td.ItemTemplate = new ClmItemTemplate("sOP", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sOP", new DataView(dtOpCode), false, false, string.Empty) as ITemplate;
            td.ItemStyle.Width = Unit.Percentage(3);
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            dgQueryGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "Value";
            td.ItemTemplate = new ClmItemTemplate("sValue", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditTemplate("sValue", 400, 0, false, "", false) as ITemplate;
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.ItemStyle.Width = Unit.Percentage(38);
            dgQueryGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.ItemTemplate = new ClmItemTemplate("sBracket2", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sBracket2", new DataView(dt), false, false, string.Empty) as ITemplate;
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.ItemStyle.Width = Unit.Percentage(3);
            dgQueryGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "Rel";
            td.ItemTemplate = new ClmItemTemplate("sRelation", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sRelation", new DataView(dtRelCode), false, false, string.Empty) as ITemplate;
            td.ItemStyle.Width = Unit.Percentage(3);
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            dgQueryGrid.Columns.Add(td);

            // Hidden column carrying the record key. Update and delete read it back as the Label
            // at cell 8.
            td = new TemplateColumn();
            td.HeaderText = "ID";
            td.ItemTemplate = new ClmItemTemplate("ID", "Text", "Left") as ITemplate;
            td.Visible = false;
            dgQueryGrid.Columns.Add(td);

            dgQueryGrid.DataSource = dtQuery;
            dgQueryGrid.DataBind();
            btnQueryAddRow.Visible = true;
        }
        #endregion

        /// <summary>
        /// If another row is already in edit mode, it is saved first. Only when that save succeeds
        /// does the clicked row enter edit mode; otherwise the earlier row stays open. A successful
        /// save already rebinds with EditItemIndex -1, and the grid is rebound again here with the
        /// new index.
        /// </summary>
        protected void dgQueryGrid_Edit(object sender, DataGridCommandEventArgs e)
        {
            var blnUpdated = true;

            if (dgQueryGrid.EditItemIndex >= 0)
            {   // another item is being edited, update it first, if success then edit this item
                DataGridItem dgItem = dgQueryGrid.Items[dgQueryGrid.EditItemIndex];
                blnUpdated = UpdatedgQueryGrid(dgItem);
            }

            if (blnUpdated)
            {
                dgQueryGrid.EditItemIndex = e.Item.DataSetIndex;
                BindDataQuery();
            }
        }

        protected void dgQueryGrid_Delete(object sender, DataGridCommandEventArgs e)
        {
            // remove data from DB
            string sId = ((Label)e.Item.Cells[8].Controls[0]).Text.Trim();

            // The ID comes from the hidden label at cell 8. An empty ID does nothing. When Delete
            // returns false, the grid is left as it is and no message is shown.
            if (!String.IsNullOrEmpty(sId))
            {
                var objClm = new ClmQueryAdapter();
                OpenDB();
                if (objClm.Delete(ref DbConn, sId))
                {
                    dgQueryGrid.EditItemIndex = -1;
                    BindDataQuery();
                }
                CloseDB();
            }
        }

        /// <summary>
        /// No database write; reloading the rows discards the values typed into the edit controls.
        /// </summary>
        protected void dgQueryGrid_Cancel(object sender, DataGridCommandEventArgs e)
        {
            dgQueryGrid.EditItemIndex = -1;
            BindDataQuery();
        }

        /// <summary>
        /// The boolean result is not used here. When the update fails, EditItemIndex is unchanged
        /// and the row stays in edit mode.
        /// </summary>
        protected void dgQueryGrid_Update(object sender, DataGridCommandEventArgs e)
        {
            UpdatedgQueryGrid(e.Item);
        }

        /// <summary>
        /// Only Item and AlternatingItem rows reach the inner code; the row being edited has
        /// ItemType EditItem. While an edit is open, a row shows its update and delete links only
        /// if its DataSetIndex equals the edit index. With no edit open, the delete link gets a
        /// client confirm.
        /// </summary>
        protected void dgQueryGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var ltUpdate = (LinkButton)e.Item.Cells[0].Controls[0];
                var ltDelete = (LinkButton)e.Item.Cells[1].Controls[0];

                if (dgQueryGrid.EditItemIndex > -1)
                {
                    ltDelete.Visible = (dgQueryGrid.EditItemIndex == e.Item.DataSetIndex);
                    ltUpdate.Visible = (dgQueryGrid.EditItemIndex == e.Item.DataSetIndex);
                }
                else   // when there is no edid item
                {
                    ltDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
            }
        }

        /// <summary>
        /// Reads the edit controls by cell position, builds a QueryTableItem keyed by the hidden ID
        /// and updates it. On success it leaves edit mode and rebinds through BindDataQuery; the
        /// caller uses the returned flag to decide whether to continue.
        /// </summary>
        private bool UpdatedgQueryGrid(DataGridItem dgItem)
        {
            // retrieving data from datagrid
            var objClm = new ClmQueryAdapter();
            OpenDB();
            GetDtQuery();

            var sBracket1 = ((DropDownList)dgItem.Cells[2].Controls[0]).SelectedValue.Trim();
            // The Field dropdown at cell 3 supplies two values: its visible text is saved as sDesc
            // and its value as sField.
            var sDesc = ((DropDownList)dgItem.Cells[3].Controls[0]).SelectedItem.Text.Trim();
            var sField = ((DropDownList)dgItem.Cells[3].Controls[0]).SelectedValue.Trim();
            var sOP = ((DropDownList)dgItem.Cells[4].Controls[0]).SelectedValue.Trim();
            var sValue = ((TextBox)dgItem.Cells[5].Controls[0]).Text.Trim();
            var sBracket2 = ((DropDownList)dgItem.Cells[6].Controls[0]).SelectedValue.Trim();
            var sRelation = ((DropDownList)dgItem.Cells[7].Controls[0]).SelectedValue.Trim();
            // The ID is the text of the hidden Label at cell 8, converted with the ToInt32
            // extension.
            var iID = ((Label)dgItem.Cells[8].Controls[0]).Text.ToInt32();

            var objQuery = new QueryTableItem { sDesc = sDesc, sField = sField, sOP = sOP, sValue = sValue, sRelation = sRelation, sBracket1 = sBracket1, sBracket2 = sBracket2, Id = iID };
            
            bool blnOk = objClm.Update(ref DbConn, objQuery);
            if (blnOk)
            {
                dgQueryGrid.EditItemIndex = -1;
                BindDataQuery();
            }
            
            CloseDB();
            
            return blnOk;
        }

        /// <summary>
        /// Rebinds the query grid from fresh database rows with the current EditItemIndex. It does
        /// not add columns, so dgQueryGrid_Load must already have run in this request.
        /// </summary>
        public void BindDataQuery()
        {
            OpenDB();
            GetDtQuery();
            dgQueryGrid.DataSource = this.dtQuery;
            dgQueryGrid.DataBind();
            CloseDB();
        }

        /// <summary>
        /// Loads the setup table, filtered by the login date, the leave-approval flag, the company
        /// and the show-terminated flag from session. It then appends six columns: Flow and Query
        /// hidden at cells 2 and 3, Level at 4, Supervisor at 5, Stand in at 6 and the hidden ID at
        /// 7, after the link cells 0 and 1.
        /// </summary>
        private void dgFlowGrid_Load()
        {
            var objSetup = new SetupTableAdapter();
            var objParam = new SetupTableAdapter.Parameter { Query = { dtLogin = LoginSession.LoginDate.ToDateTime(), IsEnabledLvAppr = EClaimSession.EnableLvAppr, Company = LoginSession.Company, ShowTerminated = EClaimSession.ShowTerminatedSup } };
            IEnumerable<SetupTableItem> objStp = objSetup.GetSetupTable(ref DbConn, objParam);
            if (objStp != null) { dtSetup = objStp.IEnumToDt(); }

            var td = new TemplateColumn();
            td.HeaderText = "Flow";
            td.ItemTemplate = new ClmItemTemplate("sFlowGroup", "Text", "Left") as ITemplate;
            td.ItemStyle.Width = Unit.Percentage(20);
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.Visible = false;
            dgFlowGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "Query";
            td.ItemTemplate = new ClmItemTemplate("sQuery", "Text", "Left") as ITemplate;
            td.ItemStyle.Width = Unit.Percentage(20);
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.Visible = false;
            dgFlowGrid.Columns.Add(td);

            // UpdateDgFlowGrid casts this column's edit control to WebNumericEdit, so cell 4 has
            // to stay the Level column.
            td = new TemplateColumn();
            td.HeaderText = "Level";
            td.ItemTemplate = new ClmItemTemplate("dLevel", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditTemplate("dLevel", 80, 50, false, "", false, true) as ITemplate;
            td.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            td.ItemStyle.Width = Unit.Percentage(10);
            dgFlowGrid.Columns.Add(td);

            // Supervisor and Stand in share dtSetup as their option list; the saved value is the
            // selected item's value.
            td = new TemplateColumn();
            td.HeaderText = "Supervisor";
            td.ItemTemplate = new ClmItemTemplate("sSupervisor", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sSupervisor", new DataView(dtSetup), false, false, string.Empty) as ITemplate;
            td.ItemStyle.Width = Unit.Percentage(20);
            dgFlowGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "Stand in";
            td.ItemTemplate = new ClmItemTemplate("sStandIn", "Text", "Left") as ITemplate;
            td.EditItemTemplate = new ClmEditDropDownTemplate("sStandIn", new DataView(dtSetup), false, false, string.Empty) as ITemplate;
            td.ItemStyle.Width = Unit.Percentage(20);
            dgFlowGrid.Columns.Add(td);

            td = new TemplateColumn();
            td.HeaderText = "ID";
            td.ItemTemplate = new ClmItemTemplate("ID", "Text", "Left") as ITemplate;
            td.Visible = false;
            dgFlowGrid.Columns.Add(td);

            // dtDefaultFlow may be null when no flow group or query is selected.
            dgFlowGrid.DataSource = dtDefaultFlow;
            dgFlowGrid.DataBind();
            btnFlowAddRow.Visible = true;
        }

        /// <summary>
        /// Same save-first rule as dgQueryGrid_Edit. The default flow is then reloaded and rebound
        /// with the clicked row as the edit row, inside its own open/close.
        /// </summary>
        protected void dgFlowGrid_Edit(object sender, DataGridCommandEventArgs e)
        {
            var blnUpdated = true;

            if (dgFlowGrid.EditItemIndex >= 0)
            {   // another item is being edited, update it first, if success then edit this item
                DataGridItem dgItem = dgFlowGrid.Items[dgFlowGrid.EditItemIndex];
                blnUpdated = UpdateDgFlowGrid(dgItem);
            }

            if (blnUpdated)
            {
                OpenDB();
                GetDtDefault();
                dgFlowGrid.EditItemIndex = e.Item.DataSetIndex;
                dgFlowGrid.DataSource = dtDefaultFlow;
                dgFlowGrid.DataBind();
                CloseDB();
            }
        }

        protected void dgFlowGrid_Delete(object sender, DataGridCommandEventArgs e)
        {
            // The record key comes from the hidden label at cell 7. An empty key does nothing, and
            // a failed Delete leaves the grid unchanged.
            string sId = ((Label)e.Item.Cells[7].Controls[0]).Text.Trim();
            if (!String.IsNullOrEmpty(sId))
            {
                var objDfa = new DefaultFlowAdapter();
                OpenDB();
                if (objDfa.Delete(ref DbConn, sId))
                {
                    GetDtDefault();
                    dgFlowGrid.EditItemIndex = -1;
                    dgFlowGrid.DataSource = dtDefaultFlow;
                    dgFlowGrid.DataBind();
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Reloads the rows and leaves edit mode, discarding unsaved values.
        /// </summary>
        protected void dgFlowGrid_Cancel(object sender, DataGridCommandEventArgs e)
        {
            OpenDB();
            GetDtDefault();
            dgFlowGrid.EditItemIndex = -1;
            dgFlowGrid.DataSource = dtDefaultFlow;
            dgFlowGrid.DataBind();
            CloseDB();
        }

        /// <summary>
        /// The message comes from eClaimContext.Current["ErrorMsg"], which UpdateDgFlowGrid sets
        /// when the level is below 1.
        /// </summary>
        protected void dgFlowGrid_Update(object sender, DataGridCommandEventArgs e)
        {
            if (!UpdateDgFlowGrid(e.Item))
            {
                MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
            }
        }

        private bool UpdateDgFlowGrid(DataGridItem dgItem)
        {
            double dLevel = ((WebNumericEdit)dgItem.Cells[4].Controls[0]).Text.ToDouble();
            var sSupervisor = ((DropDownList)dgItem.Cells[5].Controls[0]).SelectedValue.Trim();
            var sStandIn = ((DropDownList)dgItem.Cells[6].Controls[0]).SelectedValue.Trim();
            int iId = ((Label)dgItem.Cells[7].Controls[0]).Text.ToInt32();

            // The check runs on the double before it is converted to int, so 0 and 0.5 are
            // rejected, while 1 and anything higher pass.
            if (dLevel < 1)
            {
                eClaimContext.Current["ErrorMsg"] = "Level MUST be greater than Zero.";
                return false;
            }

            var objFlow = new DefaultFlowItem
                              {
                                  dLevel = dLevel.ToInt32(),
                                  sSupervisor = sSupervisor,
                                  sStandIn = sStandIn,
                                  sFlowGroup = ddlFlowGroup.SelectedValue.Trim(),
                                  sQuery = ddlQuery.SelectedValue.Trim(),
                                  Id = iId
                              };

            var objFlowData = new DefaultFlowAdapter();
            OpenDB();
            // The connection is opened only after validation, so a rejected level returns without
            // touching the database.
            bool blnOk = objFlowData.Update(ref DbConn, objFlow);
            if (blnOk)
            {
                GetDtDefault();
                dgFlowGrid.EditItemIndex = -1;
                dgFlowGrid.DataSource = dtDefaultFlow;
                dgFlowGrid.DataBind();
            }
            CloseDB();

            return blnOk;
        }

        protected void dgFlowGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataTable dtEmpSetup = null;
                var ltUpdate = (LinkButton)e.Item.Cells[0].Controls[0];
                var ltDelete = (LinkButton)e.Item.Cells[1].Controls[0];

                if (dgFlowGrid.EditItemIndex > -1)
                {
                    ltDelete.Visible = (dgFlowGrid.EditItemIndex == e.Item.DataSetIndex);
                    ltUpdate.Visible = (dgFlowGrid.EditItemIndex == e.Item.DataSetIndex);
                }
                else   // when there is no edid item
                {
                    ltDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                // dtSetup is filled by dgFlowGrid_Load earlier in the same request, so rebinds
                // from handlers reuse it. Only when it is null is the setup table fetched and
                // trimmed here, which needs the open connection.
                OpenDB();
               
                if (dtSetup != null)
                {
                    dtEmpSetup = dtSetup;
                }
                else
                {
                    var objSetup = new SetupTableAdapter();
                    var objParam = new SetupTableAdapter.Parameter { Query = { dtLogin = LoginSession.LoginDate.ToDateTime(), IsEnabledLvAppr = EClaimSession.EnableLvAppr, Company = LoginSession.Company, ShowTerminated = EClaimSession.ShowTerminatedSup } };
                    IEnumerable<SetupTableItem> objStp = objSetup.GetSetupTable(ref DbConn, objParam);
                    if (objStp != null) { dtEmpSetup = objStp.IEnumToDt(); }
                    Helper.TrimDt(dtEmpSetup);
                }

                var drv = e.Item.DataItem as DataRowView;
                if (drv != null && dtEmpSetup != null)
                {
                    int dLevel = drv["dLevel"].ToInt32();
                    string sSupervisor = drv["sSupervisor"].ToString().Trim();
                    string sStandIn = drv["sStandIn"].ToString().Trim();

                    // A level of 0 or below leaves the cell's template-rendered text as it is.
                    if (dLevel > 0)
                    {
                        e.Item.Cells[4].Text = dLevel.ToString();
                    }

                    if (!String.IsNullOrEmpty(sSupervisor))
                    {
                        // Single quotes are doubled so that a code containing an apostrophe stays
                        // a valid RowFilter literal: A'B becomes 'A''B'.
                        var dv = new DataView(dtEmpSetup) { RowFilter = "sEmpID = '" + sSupervisor.Replace("'", "''") + "'" };
                        if (dv.Count > 0)
                        {
                            e.Item.Cells[5].Text = dv[0].Row["sEmpName"].ToString().Trim();
                        }
                    }

                    if (!String.IsNullOrEmpty(sStandIn))
                    {
                        var dv = new DataView(dtEmpSetup) { RowFilter = "sEmpID = '" + sStandIn.Replace("'", "''") + "'" };
                        if (dv.Count > 0)
                        {
                            e.Item.Cells[6].Text = dv[0].Row["sEmpName"].ToString().Trim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds both dropdowns from their adapters and inserts a blank item at index 0. Every
        /// handler treats SelectedIndex 0 as "nothing selected".
        /// </summary>
        private void FillDdl()
        {
            var objAppFlowGrp = new ApprovalFlowGroupAdapter();
            var objQuery = new FlowQueryAdapter();

            OpenDB();
            ddlFlowGroup.DataSource = objAppFlowGrp.Open(ref DbConn, String.Empty);
            ddlFlowGroup.DataBind();
            ddlFlowGroup.Items.Insert(0, new ListItem("", ""));

            ddlQuery.DataSource = objQuery.Open(ref DbConn, String.Empty);
            ddlQuery.DataBind();
            ddlQuery.Items.Insert(0, new ListItem("", ""));
            CloseDB();
        }

        /// <summary>
        /// Needs both a flow group and a query. If a criteria row is being edited, the click only
        /// saves that row and returns, so adding takes a second click. Otherwise it inserts a row
        /// for the selected query and rebinds both grids.
        /// </summary>
        protected void btnQueryAddRow_Click(object sender, EventArgs e)
        {
            if (ddlFlowGroup.SelectedIndex == 0)
            {
                MsgBox.MsgPrompt(Page, "Please select a Flow Group");
                return;
            }

            if (ddlQuery.SelectedIndex == 0)
            {
                MsgBox.MsgPrompt(Page, "Please select a Query");
                return;
            }

            if (dgQueryGrid.EditItemIndex >= 0) // remember to update the field that been edited
            {
                DataGridItem dgItem = dgQueryGrid.Items[dgQueryGrid.EditItemIndex];
                UpdatedgQueryGrid(dgItem);
                return;
            }

            var objClm = new ClmQueryAdapter();
            OpenDB();

            if (objClm.Insert(ref DbConn, ddlQuery.SelectedValue.Trim()))
            {
                GetDtQuery();
                dgQueryGrid.DataSource = this.dtQuery;
                dgQueryGrid.DataBind();

                GetDtDefault();
                dgFlowGrid.DataSource = this.dtDefaultFlow;
                dgFlowGrid.DataBind();
            }
            CloseDB();
        }

        /// <summary>
        /// Same checks as btnQueryAddRow_Click. The insert is keyed by both the flow group and the
        /// query, and both grids are rebound afterwards.
        /// </summary>
        protected void btnFlowAddRow_Click(object sender, EventArgs e)
        {
            if (ddlFlowGroup.SelectedIndex == 0)
            {
                MsgBox.MsgPrompt(Page, "Please select a Flow Group");
                return;
            }

            if (ddlQuery.SelectedIndex == 0)
            {
                MsgBox.MsgPrompt(Page, "Please select a Query");
                return;
            }

            if (dgFlowGrid.EditItemIndex >= 0) // remember to update the field that been edited
            {
                DataGridItem dgItem = dgFlowGrid.Items[dgFlowGrid.EditItemIndex];
                UpdateDgFlowGrid(dgItem);
                return;
            }
            
            var objDfa = new DefaultFlowAdapter();
            OpenDB();
            if (objDfa.Insert(ref DbConn, ddlFlowGroup.SelectedValue.Trim(), ddlQuery.SelectedValue.Trim()))
            {
                GetDtQuery();
                dgQueryGrid.DataSource = this.dtQuery;
                dgQueryGrid.DataBind();

                GetDtDefault();
                dgFlowGrid.DataSource = this.dtDefaultFlow;
                dgFlowGrid.DataBind();
            }
            CloseDB();
        }
   
        /// <summary>
        /// Switches from the top panel to the code/description editor. The pressed button's
        /// CommandName is copied to btnSaveCode, and btnSaveCode_Click dispatches on it.
        /// </summary>
        protected void btnNewFlowGroup_Click(object sender, EventArgs e)
        {
            txtCode.Text = string.Empty;
            txtDesc.Text = string.Empty;
            divTop.Visible = false;
            divBottom.Visible = true;
            btnSaveCode.CommandName = btnNewFlowGroup.CommandName;
            litText.Text = "Flow Group";
        }

        /// <summary>
        /// Same as btnNewFlowGroup_Click, but for a query code.
        /// </summary>
        protected void btnNewQuery_Click(object sender, EventArgs e)
        {
            txtCode.Text = string.Empty;
            txtDesc.Text = string.Empty;
            divTop.Visible = false;
            divBottom.Visible = true;
            btnSaveCode.CommandName = btnNewQuery.CommandName;
            litText.Text = "Query";

        }

        /// <summary>
        /// Validates the input, then inserts or updates a flow group or query depending on
        /// btnSaveCode.CommandName. On success it refills the dropdowns and returns to the top
        /// panel. The length check runs on the untrimmed text, so "ABCDEFG" followed by two spaces
        /// (9 characters) is rejected, while the empty checks trim first.
        /// </summary>
        protected void btnSaveCode_Click(object sender, EventArgs e)
        {
            if (txtCode.Text.Length > 8) 
            {
                MsgBox.MsgPrompt(Page, "Length of code cannot be more than 8 characters."); 
                return;
            }

            if (string.IsNullOrEmpty(txtCode.Text.Trim())) 
            {
                MsgBox.MsgPrompt(Page, "Code cannot be empty"); 
                return; 
            }

            if (string.IsNullOrEmpty(txtDesc.Text.Trim())) 
            {
                MsgBox.MsgPrompt(Page, "Description cannot be empty"); 
                return; 
            }

            var objDefaultFlow = new DefaultFlowAdapter();
            var objFlowQuery = new FlowQueryAdapter();
            var objFlowGrp = new ApprovalFlowGroupAdapter();
            OpenDB();

            string sCmdName = btnSaveCode.CommandName;
            switch (sCmdName)
            {
                case "FLOWGROUP":
                    // IsCodeExist gets the untrimmed code, while Insert gets the trimmed one. A
                    // duplicate closes the connection and keeps the editor open.
                    if (!objDefaultFlow.IsCodeExist(ref DbConn, "FLOW", txtCode.Text))
                    {
                        objFlowGrp.Insert(ref DbConn, txtCode.Text.Trim(), txtDesc.Text.Trim());
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "Duplicate code found.");
                        CloseDB();
                        return;
                    }
                    break;
                 case "QUERY":
                    if (!objDefaultFlow.IsCodeExist(ref DbConn, "QUERY", txtCode.Text))
                    {
                        objFlowQuery.Insert(ref DbConn, txtCode.Text.Trim(), txtDesc.Text.Trim());
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "Duplicate code found.");
                        CloseDB();
                        return;
                    }
                    break;
                // Edit mode is set by btnEditNewQuery_Click, which disables txtCode, so the code
                // here is the key of the existing record and only the description changes.
                case "UPDATEQUERY":
                    var objFlowQueryItem = new FlowQueryItem { sQueryCode = txtCode.Text, sQueryDesc = txtDesc.Text};
                    if (!objFlowQuery.Update(ref DbConn, objFlowQueryItem))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                        CloseDB();
                        return;
                    }
                    break;
                case "UPDATEFLOW":
                    var objFlowGrpItem = new ApprovalFlowGroupItem { sFlowGroup = txtCode.Text, sFlowGroupDesc = txtDesc.Text};
                    if (!objFlowGrp.Update(ref DbConn, objFlowGrpItem))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                        CloseDB();
                        return;
                    }
                    break;
            }

            // A command name that matches no case reaches this point as well and simply refreshes
            // the dropdowns. FillDdl opens its own connection after this close.
            CloseDB();
            FillDdl();
            divBottom.Visible = false;
            divTop.Visible = true;
            // Re-enabled because the edit handlers disable txtCode.
            txtCode.Enabled = true;
        }

        /// <summary>
        /// Returns to the top panel without saving; txtCode is re-enabled for the next "new"
        /// action.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            divBottom.Visible = false;
            divTop.Visible = true;
            txtCode.Enabled = true;
        }

        /// <summary>
        /// Nothing happens when the blank item is selected. A flow group still referenced by
        /// employee approval flows is not deleted; the user is told to clear the existing flow
        /// first.
        /// </summary>
        protected void btnDeleteFlow_Click(object sender, EventArgs e)
        {
            if (ddlFlowGroup.SelectedIndex > 0)
            {
                var objAppFlowGrp = new ApprovalFlowGroupAdapter();
                var objEmpFlow = new EmpApprovalFlowAdapter();
                OpenDB();
                if (objEmpFlow.IsApprovalFlowUsing(ref DbConn, "FLOW", ddlFlowGroup.SelectedValue.Trim()))
                {
                    MsgBox.MsgPrompt(Page, "This Flow Group cannot be deleted because it is using by Current Approval Flow.\\r\\nHints: Please Clear Existing Flow in order to delete.");
                }
                else
                {
                    objAppFlowGrp.Delete(ref DbConn, ddlFlowGroup.SelectedValue.Trim());
                    FillDdl();
                }
                CloseDB();
            }
        }

        protected void btnDeleteQuery_Click(object sender, EventArgs e)
        {
            if (ddlQuery.SelectedIndex > 0)
            {
                var objFlowQuery = new FlowQueryAdapter();
                var objEmpFlow = new EmpApprovalFlowAdapter();
                OpenDB();

                // Same reference check as btnDeleteFlow_Click, using the "QUERY" type and the
                // selected query code.
                if (objEmpFlow.IsApprovalFlowUsing(ref DbConn, "QUERY", ddlQuery.SelectedValue.Trim()))
                {
                    MsgBox.MsgPrompt(Page, "This Query cannot be deleted because it is using by Current Approval Flow.\\r\\nHints: Please Clear Existing Flow in order to delete.");
                }
                else
                {
                    objFlowQuery.Delete(ref DbConn, ddlQuery.SelectedValue.Trim());
                    FillDdl();
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Applies the default flow. It finds the employees the selected query matches, deletes
        /// their existing approval flow rows for this flow group and query, then inserts one row
        /// per employee per default-flow level. For example, 3 employees and 2 levels give 6
        /// inserts.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            if ((ddlQuery.SelectedIndex > 0) && (ddlFlowGroup.SelectedIndex > 0))
            {
                // The button stays disabled on the error paths that return after the inserts
                // start; it is only re-enabled on the empty-query, empty-flow, failed-delete and
                // success paths.
                btnConfirm.Enabled = false;

                var objDefaultFlow = new DefaultFlowAdapter();
                var objEmpFlow = new EmpApprovalFlowAdapter();
                OpenDB();
                GetDtQuery();
                GetDtRTable();

                // The employee list is built from the query's criteria rows and the field table;
                // each returned row must have an EMP_NO column.
                DataTable dtEmpNo = objDefaultFlow.OpenDefaultApprovalFlowData(ref DbConn, dtQuery, dtRtable);
                if (dtEmpNo == null || dtEmpNo.Rows.Count < 1)
                {
                    btnConfirm.Enabled = true;
                    MsgBox.MsgPrompt(Page, "Query doesn't contains any employee.");
                    CloseDB();
                    return;
                }

                string sFlowGroup = ddlFlowGroup.SelectedValue.Trim();
                string sQuery = ddlQuery.SelectedValue.Trim();

                var objApf = new EmpApprovalFlowItem { sFlowGroup = sFlowGroup, sQuery = sQuery };

                // This result only decides whether to continue. The loop below reads
                // dtDefaultFlow, which BindData loaded from the same dropdown values during
                // Page_Load.
                IEnumerable<DefaultFlowItem> objDefaultFlowData = objDefaultFlow.Open(ref DbConn, sFlowGroup, sQuery);
                if (objDefaultFlowData == null)
                {
                    btnConfirm.Enabled = true;
                    MsgBox.MsgPrompt(Page, "Default Flow is empty.");
                    CloseDB();
                    return;
                }

                // Existing rows for this flow group and query are removed before any insert.
                if (!objEmpFlow.Delete(ref DbConn, objApf))
                {
                    btnConfirm.Enabled = true;
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }

                if (objDefaultFlowData.IEnumToDt() != null) 
                {
                    for (int i = 0; i < dtEmpNo.Rows.Count; i++) 
                    {
                        for (int j = 0; j < dtDefaultFlow.Rows.Count; j++) 
                        {
                            var objDefaultFlowItem = new EmpApprovalFlowItem
                            {
                                sFlowGroup = sFlowGroup,
                                sQuery = sQuery,
                                sEmpNo = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim(),
                                dLevel = dtDefaultFlow.Rows[j]["dLevel"].ToInt32(),
                                sSupervisorCode = dtDefaultFlow.Rows[j]["sSupervisor"].ToString().Trim(),
                                sStandIn = dtDefaultFlow.Rows[j]["sStandIn"].ToString().Trim()
                            };
                            
                            if (!objEmpFlow.Insert(ref DbConn, objDefaultFlowItem))
                            {
                                MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                                CloseDB();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Default Flow is empty.");
                    CloseDB();
                    return;
                }
                btnConfirm.Enabled = true;

                MsgBox.MsgPrompt(Page, "Update approval flow has been completed successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please Select Flow Group or Query.");
            }
            
            CloseDB();
        }

        protected void btnClearExistingFlow_Click(object sender, EventArgs e)
        {
            if (ddlFlowGroup.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select a Flow Group");
                return;
            }

            if (ddlQuery.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select a Query");
                return;
            }

            var objEmpFlow = new EmpApprovalFlowAdapter();
            OpenDB();
            GetDtQuery();
            GetDtRTable();

            // Only the flow group code is passed, together with the query's criteria rows and the
            // field table, not the query code itself.
            if (objEmpFlow.ClearEmpApprovalFlow(ref DbConn, ddlFlowGroup.SelectedValue.Trim(), dtQuery, dtRtable))
            {
                MsgBox.MsgPrompt(Page, "Existing approval flow cleared");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Clear Record. ");
            }
            CloseDB();
         }

        /// <summary>
        /// Loads the selected query's code and description into the editor and sets btnSaveCode to
        /// this button's CommandName. txtCode is disabled because the update uses the code as its
        /// key.
        /// </summary>
        protected void btnEditNewQuery_Click(object sender, EventArgs e)
        {
            if (ddlQuery.SelectedIndex > 0)
            {
                var objFlowQuery = new FlowQueryAdapter();
                OpenDB();
                var query = objFlowQuery.Open(ref DbConn, ddlQuery.SelectedValue.Trim()).ToArray();
                if (query.Any())
                {
                    txtCode.Text = query[0].sQueryCode;
                    txtDesc.Text = query[0].sQueryDesc;
                    btnSaveCode.CommandName = btnEditNewQuery.CommandName;
                    txtCode.Enabled = false;
                    litText.Text = "Query";
                    divTop.Visible = false;
                    divBottom.Visible = true;
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Code not found."); 
                    CloseDB(); 
                    return;
                }
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select query."); 
                CloseDB(); 
                return;
            }
            CloseDB();
        }

        /// <summary>
        /// Same as btnEditNewQuery_Click, but for the selected flow group.
        /// </summary>
        protected void btnEditNewFlowGroup_Click(object sender, EventArgs e)
        {
            if (ddlFlowGroup.SelectedIndex > 0)
            {
                var objAppFlowGrp = new ApprovalFlowGroupAdapter();
                OpenDB();
                var appFlowGrp = objAppFlowGrp.Open(ref DbConn, ddlFlowGroup.SelectedValue.Trim()).ToArray();
                if (appFlowGrp.Any())
                {
                    txtCode.Text = appFlowGrp[0].sFlowGroup;
                    txtDesc.Text = appFlowGrp[0].sFlowGroupDesc;
                    btnSaveCode.CommandName = btnEditNewFlowGroup.CommandName;
                    litText.Text = "Flow Group";
                    txtCode.Enabled = false;
                    divTop.Visible = false;
                    divBottom.Visible = true;
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Code not found."); 
                    CloseDB(); 
                    return;
                }
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select flow group."); 
                CloseDB(); 
                return;
            }
            CloseDB();
        }

        /// <summary>
        /// Loads the criteria rows of the selected query into dtQuery. The caller must have opened
        /// DbConn. The field becomes null when the adapter returns null.
        /// </summary>
        public void GetDtQuery()
        {
            var objQuery = new ClmQueryAdapter();
            var query = objQuery.Open(ref DbConn, ddlQuery.SelectedValue.Trim());
            dtQuery = query != null ? query.IEnumToDt() : null;
        }

        /// <summary>
        /// Loads the default flow for the selected flow group and query into dtDefaultFlow, or
        /// null. The caller must have opened DbConn.
        /// </summary>
        public void GetDtDefault()
        {
            var objDefaultFlow = new DefaultFlowAdapter();
            var defaultFlow = objDefaultFlow.Open(ref DbConn, ddlFlowGroup.SelectedValue.Trim(), ddlQuery.SelectedValue.Trim());
            dtDefaultFlow = (defaultFlow != null) ? defaultFlow.IEnumToDt() : null;
        }

        /// <summary>
        /// Loads the field table into dtRtable. Unlike the two loaders above, it keeps the previous
        /// value when the adapter returns null.
        /// </summary>
        public void GetDtRTable()
        {
            var objRTable = new RTableAdapter();
            IEnumerable<RTableItem> objRevTable = objRTable.Open(ref DbConn);
            if (objRevTable != null) { dtRtable = objRevTable.IEnumToDt(); }
        }
    }
}
