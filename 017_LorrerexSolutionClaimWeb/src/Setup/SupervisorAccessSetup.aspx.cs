/*
 * Lets hr and admin users control, per claim code, which approval levels supervisors may edit; the
 * settings are kept in CLM_SUP_ACCESS. BindData and btnSave_Click each open the database and
 * reload the table through DataAdapter_Initialize into the shared _dataAdapter and _dv.
 * OnPreRender reads the stored setup type from SupervisorAccessManager on every render and selects
 * it in rblAccess, and only type 2 enables the grid area and filter for per-row choices. Saving
 * with option 0 or 1 sets EDITABLE on all rows at once, while option 2 copies each row's checkbox
 * into its record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Claim.Business.Managers;

using Lorrerex.Web.Misc.MsgBoxs;



namespace Lorrerex.Solution.Claim.Web.Setup
{
    [Role("admin")]
    public partial class SupervisorAccessSetup : BasePage
    {
        /// <summary>
        /// The adapter and view hold the last loaded CLM_SUP_ACCESS data and are shared by
        /// BindData, btnSave_Click and SaveRecord. They are passed by ref so InitializeDataAdapter
        /// can assign them.
        /// </summary>
        private IAdapter _dataAdapter;
        private DataView _dv;

        private struct Column
        {
            /// <summary>
            /// Cell index of the delete button; gvAccess_RowDataBound expects the first control in
            /// that cell to be an ImageButton.
            /// </summary>
            public const Int32 Delete = 0;
        }

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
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

        /// <summary>
        /// This runs after the postback event handlers, so on each render the stored setup type,
        /// not the option just clicked, decides the radio selection and the enabled state. A type
        /// above 2 is passed to UpdateSupervisorEditType and leaves rblAccess unselected here; the
        /// area then stays disabled, because only type 2 enables it.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);


            SupervisorAccessManager supervisorAccessManager = new SupervisorAccessManager(Credential, ClaimToken);

            int setupType = supervisorAccessManager.GetSupervisorEditSetupType();
            if (setupType > 2) supervisorAccessManager.UpdateSupervisorEditType();
            else rblAccess.SelectedValue = setupType.ToString(CultureInfo.InvariantCulture);

            if (setupType == 2)
            {
                mainContent.Attributes.Remove("disabled");
                txtFilter.Enabled = true;
            }
            else
            {
                mainContent.Attributes.Add("disabled", "disabled");
                txtFilter.Enabled = false;
            }
        }
        #endregion


        #region Control Events

        #region gvAccess
        protected void gvAccess_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
        }

        protected void gvAccess_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // While any row is in edit mode the delete button is hidden on every row.
                // Otherwise the client confirm cancels the delete postback when it returns false.
                ImageButton imgBtn = (ImageButton)e.Row.Cells[Column.Delete].Controls[0];
                if (gvAccess.EditIndex > -1)
                {
                    imgBtn.Visible = false;
                }
                imgBtn.OnClientClick = "if(!confirm('Are you sure you want to delete?')) return false;";


                DataRowView drv = (DataRowView)e.Row.DataItem;

                Label lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null)
                {
                    // An empty claim code is the default entry and is shown as - Default -.
                    lblClaimCode.Text = !string.IsNullOrEmpty(drv["CLAIM_CODE"].ToTrim()) ? drv["CLAIM_CODE"].ToTrim() : "- Default -";
                }

                Label lblLevel = (Label)e.Row.FindControl("lblLevel");
                if (lblLevel != null && !string.IsNullOrEmpty(drv["LEVEL"].ToTrim()))
                {
                    lblLevel.Text = drv["LEVEL"].ToTrim();
                }
                
                CheckBox chkEditable = (CheckBox)e.Row.FindControl("chkEditable");
                if (chkEditable != null && !string.IsNullOrEmpty(drv["EDITABLE"].ToTrim()))
                {
                    chkEditable.Checked = drv["EDITABLE"].ToBoolean();
                }

            }

        }

        protected void gvAccess_RowEditing(object sender, GridViewEditEventArgs e)
        {
            

        }

        protected void gvAccess_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }

        protected void gvAccess_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            
        }

      
        protected void gvAccess_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            
            // The first data key is the row Id. A row without keys gives 0, and an Id of 0 deletes
            // nothing and shows no message.
            int rowId = gvAccess.DataKeys[e.RowIndex].Values.Count > 0 ? gvAccess.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            var supAccessEntity = new SupAccessEntity { Id = rowId };

            var id = supAccessEntity.Id;
            if (id > 0)
            {
                Handler.Delete(supAccessEntity, null, true);
               
                gvAccess.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        #endregion

        #region Button
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // An empty grid skips saving and only rebinds.
            if (gvAccess.Rows.Count > 0)
            {

                // The table is reloaded from the database rather than taken from the bound view,
                // so the edits are applied to freshly loaded rows.
                OpenDb();
                DataAdapter_Initialize();


                _dv = _dataAdapter.DS.Tables[0].DefaultView;
                // Options 0 and 1 apply one EDITABLE value to every row through SaveRecord; any
                // other selection takes the values from the grid checkboxes.
                if (rblAccess.SelectedValue.Equals("0") || rblAccess.SelectedValue.Equals("1"))
                {
                    SaveRecord(_dv, rblAccess.SelectedValue);
                }
                else
                {
                    for (int i = 0; i < gvAccess.Rows.Count; i++)
                    {
                        // The grid row's data key is matched against the ID column, so the match
                        // relies on the key holding the record Id. The inner loop stops at the
                        // first match, and rows with no match are left as they are.
                        String claimCode = gvAccess.DataKeys[i].Value.ToTrim();

                        Boolean editable = false;

                        CheckBox chkEditable = (CheckBox)gvAccess.Rows[i].FindControl("chkEditable");
                        if (chkEditable != null) editable = chkEditable.Checked;

                        for (int j = 0; j < _dv.Count; j++)
                        {
                            if (_dv[j].Row["ID"].ToTrim().Equals(claimCode))
                            {
                                _dv[j].Row["EDITABLE"] = editable;
                                break;
                            }
                        }
                    }

                    // A single Update writes all changed rows back, and a result of 0 rows is
                    // reported as a failure.
                    MsgBox.Prompt(Page, _dataAdapter.Update(_dataAdapter.DS) > 0 ? "Record has been saved." : "Fail to save data.");

                    CloseDb();
                }

            }

            BindData();
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
           
                SupervisorAccessManager supervisorAccessManager = new SupervisorAccessManager(Credential, ClaimToken);

                // Every claim code gets one row per approval level, not editable at first. For
                // example, 2 claim codes and maxLevel 3 insert 6 rows, levels 1 to 3 for each
                // code. With no claim codes, or maxLevel 0, nothing is inserted and the no-record
                // message is shown.
                int maxLevel = new MailManager(Credential).GetMaxApprovalLevel();

                List<String> claimCodes = supervisorAccessManager.GetClaimCodes();
                Boolean newRecord = false;
                foreach (String claimCode in claimCodes)
                {
                    for (Int32 i = 0; i < maxLevel; i++)
                    {
                        SupAccessEntity supAccessEntity = new SupAccessEntity
                        {
                            Level = i + 1,
                            Editable = false,
                            ClaimCode = claimCode
                        };

                        newRecord = true;
                        Handler.Insert(supAccessEntity, null, true);
                    }
                }

                if (newRecord) MsgBox.Prompt(Page, "New record has been inserted.");
                else MsgBox.Prompt(Page, "No new record found.");

            


            BindData();
           

        }
        #endregion
        #endregion


        #region Methods
        /// <summary>
        /// Binds the whole table ordered by claim code and then level. The database connection is
        /// opened before the adapter is filled and closed once the grid is bound.
        /// </summary>
        private void BindData()
        {
            OpenDb();
            DataAdapter_Initialize();


            gvAccess.DataSource = _dataAdapter.DS.Tables[0].DefaultView;
            gvAccess.DataBind();
            // HeaderRow is null when the data source has no rows, so the header section is set
            // only when it exists.
            if (gvAccess.HeaderRow != null) gvAccess.HeaderRow.TableSection = TableRowSection.TableHeader;
          
            btnCreate.Visible = true;
            
            CloseDb();


            
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                
            }
            else
            {
                SignInToken.Location = "Supervisor Access Setup";
            }
        }
        
        private void DataAdapter_Initialize()
        {

            SupAccessEntity entity = new SupAccessEntity();

            // ID is the key column for CLM_SUP_ACCESS, and the brackets quote LEVEL as a column
            // name in the query.
            InitializeDataAdapter(ref DbConn, ref _dataAdapter, ref _dv, new String[] { "ID" }, "CLM_SUP_ACCESS", entity,
                "select ID,CLAIM_CODE,[LEVEL],EDITABLE from CLM_SUP_ACCESS order by CLAIM_CODE,[LEVEL]",
                "ID");
        }

        /// <summary>
        /// Sets EDITABLE on every row of the view: "0" gives false and any other value gives true,
        /// so "1" makes all levels editable.
        /// </summary>
        private void SaveRecord(DataView dv, String value)
        {
            Boolean editable = !value.Equals("0");


            for (int i = 0; i < dv.Count; i++) dv[i].Row["EDITABLE"] = editable;

            // Writes the rows back in one Update and reports saved or failed from the affected row
            // count.
            MsgBox.Prompt(Page, _dataAdapter.Update(_dataAdapter.DS) > 0 ? "Record has been saved." : "Fail to save data.");


        }

        #endregion

    }
}
