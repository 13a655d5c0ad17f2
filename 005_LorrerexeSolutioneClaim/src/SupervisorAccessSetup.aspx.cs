/*
 * Lets a user choose how supervisor edit access is granted, and saves that choice to the database.
 * The EClaimSession.IsLimitApprovalFlowApproach flag picks the data. When it is off, DEFAULT_FLOW
 * rows keyed by AUTOID are shown in gvAccess. When it is on, CLM_APP_APPROVER rows keyed by ID are
 * shown in gvApprover. DataAdapter_Initialize fills the shared _dataAdapter and _dv fields that
 * the binding and save methods then use. OnPreRender reads the stored setup type on each request
 * and sets the radio list and filter state from it. Each save ends by prompting and redirecting to
 * the same URL, so the page reloads from the database.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class SupervisorAccessSetup : ApprovalFlowBasePage
    {

        private Lorrerex.DbUtil.IAdapter _dataAdapter;
        private DataView _dv;
        private AdapterHelper _adpHelper;
        /// <summary>
        /// ViewState key passed to GetApproverData on first load. gvApprover_RowDataBound reads the
        /// approver lookup table back under this key.
        /// </summary>
        private const string VsApproverList = "VsApproverList";

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected RadioButtonList rdbAccess;
        protected TextBox txtFilter;
        protected HtmlGenericControl divGrid;
        protected GridView gvAccess;
        protected Pager custPager;
        protected TSButton btnSave;
        protected GridView gvApprover;
        protected Pager custPager2;
        protected TSButton btnSaveApprover;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // The approver lookup is fetched only on the first load and only in limit mode.
                // Later postbacks reuse what ViewState holds.
                if (EClaimSession.IsLimitApprovalFlowApproach)
                {
                    OpenDB();
                    this.GetApproverData(VsApproverList, true);
                    CloseDB();
                }

                this.InitializeControl();
            }
        }

        /// <summary>
        /// Reloads the rows from the database and rebinds the grid for the current mode. The paging
        /// handler also calls it after changing the page index or size.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);

            OpenDB();
            this.DataAdapter_Initialize();

            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                custPager.PageSize = gvAccess.PageSize;
                custPager.SetPager(_dataAdapter.DS.Tables[0], null, gvAccess);
                gvAccess.DataSource = _dataAdapter.DS.Tables[0].DefaultView;
                gvAccess.DataBind();
            }
            else
            {
                custPager2.PageSize = gvApprover.PageSize;
                custPager2.SetPager(_dataAdapter.DS.Tables[0], null, gvApprover);
                gvApprover.DataSource = _dataAdapter.DS.Tables[0].DefaultView;
                gvApprover.DataBind();
                // Rows.Count only covers the rows bound on the current page, so an empty result
                // leaves the approver save button disabled.
                btnSaveApprover.Enabled = (gvApprover.Rows.Count > 0);
            }
            CloseDB();
        }

        #region On Pre-Render: Prerender

        /// <summary>
        /// Runs on every request, after any click handler. The radio selection therefore always
        /// shows the stored setup type, not what the user last clicked.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            SupervisorAccessAdapter adpSupAccess = new SupervisorAccessAdapter();
            SupervisorAccessAdapter.Parameter adpSupAccessPara = new SupervisorAccessAdapter.Parameter();
            adpSupAccessPara.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;

            OpenDB();
            int iValue = adpSupAccess.GetSupEditSetupType(ref DbConn, adpSupAccessPara);

            // Only 0, 1 and 2 are valid radio values. A larger stored type is reset through
            // UpdateSupEditType, and the page reloads. The return keeps the radio list from being
            // given an out-of-range value.
            if (iValue > 2)
            {
                adpSupAccess.UpdateSupEditType(ref DbConn);
                this.CloseDB();
                Response.Redirect(Request.RawUrl);
                return;
            }
            else
            {
                rdbAccess.SelectedValue = iValue.ToString();
            }

            // Only type 2, per-row access, lets the user filter and edit the grid. Any other type
            // marks the grid container as disabled.
            if (rdbAccess.SelectedValue.ToInt32() == 2)
            {
                txtFilter.Enabled = true;
            }
            else
            {
                divGrid.Attributes.Add("disabled", "disabled");
                txtFilter.Enabled = false;
            }

            CloseDB();
        }

        #endregion

        #region On Click: Save Button

        /// <summary>
        /// Reloads a fresh copy of the rows, so edits are applied to current database values rather
        /// than to stale data.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            this.DataAdapter_Initialize();
            _dv = _dataAdapter.DS.Tables[0].DefaultView;

            // "0" and "1" apply one EDITABLE value to every loaded row. Any other value, in
            // practice "2", takes each grid row's checkbox instead.
            if (rdbAccess.SelectedValue.Equals("0") || rdbAccess.SelectedValue.Equals("1"))
            {
                this.SaveRecord(_dv, rdbAccess.SelectedValue.Trim());
            }
            else
            {
                // gvAccess.Rows holds only the rows rendered on the current page. Rows on other
                // pages keep their loaded EDITABLE value.
                for (int i = 0; i < gvAccess.Rows.Count; i++)
                {
                    // The grid's data key is compared with the trimmed AUTOID text of each loaded
                    // row. For example, key "15" matches AUTOID "15 ".
                    string strDCode = gvAccess.DataKeys[i].Value.ToString();
                    bool blnAccess = false;

                    CheckBox chk = gvAccess.Rows[i].FindControl("chkEditable") as CheckBox;
                    if (chk != null)
                    {
                        blnAccess = chk.Checked;
                    }
                    else
                    {
                        blnAccess = false;
                    }

                    // Linear search through the view. The break stops at the first row with a
                    // matching AUTOID.
                    for (int j = 0; j < _dv.Count; j++)
                    {
                        if (_dv[j].Row["AUTOID"].ToString().Trim().Equals(strDCode))
                        {
                            _dv[j].Row["EDITABLE"] = blnAccess;
                            break;
                        }
                    }
                }

                // Update returns the number of affected rows. A result of zero is reported as an
                // error.
                if (_dataAdapter.Update(_dataAdapter.DS) > 0)
                {
                    MsgBox.PromptAndRedirect(this, "Record Updated Successfully.", Request.RawUrl);
                }
                else
                {
                    MsgBox.PromptAndRedirect(this, "Error Caught : Update Record.", Request.RawUrl);
                }
            }

            CloseDB();
        }

        /// <summary>
        /// Sets EDITABLE on every row of dvData to the same value, then saves through the shared
        /// adapter. "0" gives false and any other text gives true. For example, "1" marks all rows
        /// editable.
        /// </summary>
        private void SaveRecord(DataView dvData, string sValue)
        {
            bool blnValue = !sValue.Equals("0");

            for (int i = 0; i < dvData.Count; i++)
            {
                dvData[i].Row["EDITABLE"] = blnValue;
            }

            MsgBox.PromptAndRedirect(this, ((_dataAdapter.Update(_dataAdapter.DS) > 0) ? "Record Updated Successfully." : "Error Caught : Update Record."), Request.RawUrl);
        }

        /// <summary>
        /// Sends one update call per approver row on the current page. The first failure shows the
        /// connection's error message and stops. Rows before it have already been updated.
        /// </summary>
        protected void btnSaveApprover_Click(object sender, EventArgs e)
        {
            if (gvApprover.Rows.Count > 0)
            {
                OpenDB();
                for (int i = 0; i < gvApprover.Rows.Count; i++)
                {
                    string strID = gvApprover.DataKeys[i].Value.ToString();
                    bool blnValue = false;

                    CheckBox cbRow = gvApprover.Rows[i].FindControl("cbRow") as CheckBox;
                    if (cbRow != null)
                    {
                        blnValue = cbRow.Checked;
                    }

                    ClmAppApproverAdapter adpClmAppApprover = new ClmAppApproverAdapter();
                    // The row's data key is converted to the integer Id. The checkbox state
                    // becomes Editable, and a missing checkbox counts as false.
                    ClmAppApproverItem itmClmAppApprover = new ClmAppApproverItem() { Id = strID.ToInt32(), Editable = blnValue };
                    if (!adpClmAppApprover.UpdateEditable(ref DbConn, false, itmClmAppApprover))
                    {
                        MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                }

                MsgBox.PromptAndRedirect(Page, "Record Updated Successfully.", Request.RawUrl);
                this.CloseDB();
            }
        }

        #endregion

        /// <summary>
        /// Builds the adapter for the active mode. DEFAULT_FLOW is keyed by AUTOID and
        /// CLM_APP_APPROVER by ID. The query text comes from each data adapter. Requires an open
        /// DbConn, so callers run it between OpenDB and CloseDB.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            string sQuery;
            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                DefaultFlowItem itmItem = new DefaultFlowItem();
                DefaultFlowAdapter adpItem = new DefaultFlowAdapter();

                sQuery = adpItem.GetDefaultFlowQueryString();

                _adpHelper = new AdapterHelper();
                _adpHelper.InitializeDataAdapter(ref DbConn
                                                    , ref _dataAdapter
                                                    , ref _dv
                                                    , new string[] { "AUTOID" }
                                                    , "DEFAULT_FLOW"
                                                    , itmItem
                                                    , sQuery
                                                    , new string[] { "AUTOID" });
            }
            else
            {
                ClmAppApproverItem items = new ClmAppApproverItem();
                ClmAppApproverAdapter adapter = new ClmAppApproverAdapter();

                sQuery = adapter.GetApproverQueryString();

                _adpHelper = new AdapterHelper();
                _adpHelper.InitializeDataAdapter(ref DbConn
                                                 , ref _dataAdapter
                                                 , ref _dv
                                                 , new string[] { "ID" }
                                                 , "CLM_APP_APPROVER"
                                                 , items
                                                 , sQuery
                                                 , new string[] { "ID" });
            }
        }

        #region Grid View: RowDataBound

        protected void gvApprover_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            // Header and footer rows have no DataItem, so only data rows with a bound record are
            // processed.
            if (e.Row.RowType == DataControlRowType.DataRow && drv != null)
            {
                // Falls back to null when the lookup was never stored in ViewState, for example
                // when the page was first loaded outside limit mode.
                DataTable dt = (ViewState[VsApproverList] != null) ? (DataTable)ViewState[VsApproverList] : null;

                Label lblApprover = (Label)e.Row.Cells[0].FindControl("lblApprover");
                if (lblApprover != null) 
                {
                    // Looks up the row's trimmed APPROVER_CODE in the lookup table and shows its
                    // EMP_NO_NAME value.
                    lblApprover.Text = this.ReturnCodeDesc(dt
                                                           , drv["APPROVER_CODE"].ToString().Trim()
                                                           , "APPROVER_CODE"
                                                           , "EMP_NO_NAME");
                }
            }
        }

        #endregion

        #region Paging: Pager
        
        /// <summary>
        /// Handles page changes for whichever grid the current mode shows, then rebinds it through
        /// InitializeControl.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                gvAccess.PageSize = e.CurrentPageSize;
                // The pager's page number starts at 1 while PageIndex starts at 0. Page 3 becomes
                // index 2, and 0 or below becomes index 0.
                gvAccess.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
                custPager.PageSize = e.CurrentPageSize;
            }
            else
            {
                gvApprover.PageSize = e.CurrentPageSize;
                gvApprover.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
                custPager2.PageSize = e.CurrentPageSize;
            }

            this.InitializeControl();
        }

        #endregion

    }
}
