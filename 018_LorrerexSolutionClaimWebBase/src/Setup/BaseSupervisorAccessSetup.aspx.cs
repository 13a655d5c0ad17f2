/*
 * Runs an admin setup page for the supervisor edit-access rows in CLM_SUP_ACCESS, with one row per
 * claim code and approval level. Page_Load hides the page unless the role is "hr" or "admin" and
 * binds the grid on the first request only. OnPreRender reads the stored setup type, which sets
 * the radio choice and enables the grid area only for type 2. Saving writes EDITABLE either to the
 * same value on every row or from each row's checkbox. Create inserts a row for every claim code
 * and level. Each data access needs OpenDb, then DataAdapter_Initialize, then CloseDb.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseSupervisorAccessSetup : BasePage
    {
        #region listings range
        private struct Column
        {
            public const int Delete = 0;
        }
        #endregion

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected RadioButtonList rblAccess;
        protected Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainContent;
        protected GridView gvAccess;
        protected Button btnCreate;
        protected Button btnSave;

        /// <summary>
        /// Per-request adapter and view, rebuilt by DataAdapter_Initialize on every bind or save.
        /// </summary>
        private IAdapter _dataAdapter;
        private DataView _dv;

        #region server side events
        /// <summary>
        /// InitControls runs before the role switch, so the no-cache header and the empty-role hide
        /// apply even when the switch returns early.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "hr": break;
                case "admin": break;
                default: Page.Visible = false; return;
            }
            // The grid is bound only on the first request, so posted checkbox states survive into
            // btnSave_Click on postback.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs after postback handlers, so the radio and the enabled state follow the stored type
        /// on every render. For example, type 2 selects "2" and enables both mainContent and
        /// txtFilter, while type 0 selects "0" and adds the disabled attribute. Types above 2 call
        /// UpdateSupervisorEditType and leave the radio unchanged.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var manager = new SupervisorAccessManager(Credential, ClaimToken);
            var type = manager.GetSupervisorEditSetupType();
            if (type > 2)
                manager.UpdateSupervisorEditType();
            else
                rblAccess.SelectedValue = type.ToString(CultureInfo.InvariantCulture);
            if (type == 2)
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

        #region gridview's events
        protected void gvAccess_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvAccess_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Expects the first cell of every data row to hold a control, and hides it while
                // any row is in edit mode.
                var collapsibleControl = e.Row.Cells[0].Controls[0];
                if (gvAccess.EditIndex > -1)
                {
                    collapsibleControl.Visible = false;
                }

                var dr = (DataRowView) e.Row.DataItem;
                var lblClaimCode = (Label) e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null)
                {
                    // A CLAIM_CODE that is empty after ToTrim is shown as "- Default -".
                    lblClaimCode.Text = !string.IsNullOrEmpty(dr["CLAIM_CODE"].ToTrim()) ? dr["CLAIM_CODE"].ToTrim() : "- Default -";
                }
                var lblLevel = (Label)e.Row.FindControl("lblLevel");
                // LEVEL and EDITABLE are applied only when non-empty, so blank database values
                // leave the template's defaults.
                if (lblLevel != null && !string.IsNullOrEmpty(dr["LEVEL"].ToTrim()))
                {
                    lblLevel.Text = dr["LEVEL"].ToTrim();
                }
                var chkEditable = (CheckBox) e.Row.FindControl("chkEditable");
                if (chkEditable != null && !string.IsNullOrEmpty(dr["EDITABLE"].ToTrim()))
                {
                    chkEditable.Checked = dr["EDITABLE"].ToBoolean();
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
            // The id comes from the row's first data key value, or 0 when there are no key values.
            // Only a positive id is deleted and rebound; otherwise nothing happens and no message
            // is shown.
            int id = (gvAccess.DataKeys[e.RowIndex].Values.Count > 0)
                ? Lorrerex.Misc.Extensions.ToInt(gvAccess.DataKeys[e.RowIndex].Values[0])
                : 0;
            var obj = new SupAccessEntity
            {
               Id = id
            };
            if (obj.Id > 0)
            {
                Handler.Delete<SupAccessEntity>(obj);
                gvAccess.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        #endregion

        #region button's events
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // With no grid rows the handler only rebinds.
            if (gvAccess.Rows.Count > 0)
            {
                OpenDb();
                DataAdapter_Initialize();
                _dv = _dataAdapter.DS.Tables[0].DefaultView;
                // Choices "0" and "1" set one value on every table row. Any other choice copies
                // each grid row's checkbox to the table row with the same ID.
                if (rblAccess.SelectedValue.Equals("0") || rblAccess.SelectedValue.Equals("1"))
                {
                    SaveRecord(_dv, rblAccess.SelectedValue);
                }
                else
                {
                    for (int i = 0; i < gvAccess.Rows.Count; i++)
                    {
                        // DataKeys[i] pairs with Rows[i]. The inner loop compares trimmed ID
                        // strings and stops at the first match, and grid rows without a matching
                        // table row are skipped.
                        var id = gvAccess.DataKeys[i].Value.ToTrim();
                        var editable = false;
                        var chkEditable = (CheckBox) gvAccess.Rows[i].FindControl("chkEditable");
                        if (chkEditable != null) editable = chkEditable.Checked;
                        for (int j = 0; j < _dv.Count; j++)
                        {
                            if (_dv[j].Row["ID"].ToTrim().Equals(id))
                            {
                                _dv[j].Row["EDITABLE"] = editable;
                                break;
                            }
                        }
                    }
                    // The message depends on whether Update returns a count above zero.
                    MsgBox.Prompt(Page, _dataAdapter.Update(_dataAdapter.DS) > 0 ? "Record has been saved." : "Fail to save data.");
                    CloseDb();
                }
            }
            BindData();
        }
        #endregion

        /// <summary>
        /// Inserts maxLevel rows for every claim code, with levels starting at 1, all not editable.
        /// For example, 2 codes and a maximum level of 3 give 6 inserts. With a maximum level of 0,
        /// nothing is inserted but the message still shows.
        /// </summary>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            var manager = new SupervisorAccessManager(Credential, ClaimToken);
            var mailManager = new MailManager(Credential);
            var maxLevel = mailManager.GetMaxApprovalLevel();
            var codes = manager.GetClaimCodes();
            foreach (string code in codes)
            {
                for (int i = 0; i < maxLevel; i++)
                {
                    var obj = new SupAccessEntity
                                  {
                                      Level = i + 1,
                                      Editable = false,
                                      ClaimCode = code
                                  };
                    Handler.Insert<SupAccessEntity>(obj);
                }
            }
            
            MsgBox.Prompt(Page, "Record has been inserted.");
            BindData();
        }

        #region functions
        private void BindData()
        {
            OpenDb();
            DataAdapter_Initialize();
            // Binds the freshly loaded table in the query's order, so grid row i matches
            // DataKeys[i].
            gvAccess.DataSource =  _dataAdapter.DS.Tables[0].DefaultView;
            gvAccess.DataBind();
            // HeaderRow is null when the grid renders no header, such as with no data. Otherwise
            // the header is moved into the table's header section.
            if (gvAccess.HeaderRow != null)
                gvAccess.HeaderRow.TableSection = TableRowSection.TableHeader;
            btnCreate.Visible = true;

            CloseDb();
        }

        /// <summary>
        /// Disables caching for the page. An empty role hides the page; otherwise the sign-in
        /// token's location is set.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
                SignInToken.Location = "Supervisor Access Setup";
        }

        /// <summary>
        /// Needs DbConn opened by OpenDb first. It loads every CLM_SUP_ACCESS row keyed on ID,
        /// ordered by CLAIM_CODE and then LEVEL.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            var obj = new SupAccessEntity();
            InitializeDataAdapter(ref DbConn, ref _dataAdapter, ref _dv,
                new[] {"ID"},
                "CLM_SUP_ACCESS",
                obj,
                "select ID,CLAIM_CODE,[LEVEL],EDITABLE from CLM_SUP_ACCESS order by CLAIM_CODE,[LEVEL]",
                new object[] {"ID"});
        }

        /// <summary>
        /// "0" makes every row not editable and any other value makes every row editable. For
        /// example, "1" sets EDITABLE true on all rows in dv before a single Update.
        /// </summary>
        private void SaveRecord(DataView dv,string value)
        {
            var editable = !value.Equals("0");
            for (int i = 0; i < dv.Count; i++)
            {
                dv[i].Row["EDITABLE"] = editable;
            }
            MsgBox.Prompt(Page, _dataAdapter.Update(_dataAdapter.DS) > 0 ? "Record has been saved." : "Fail to save data.");

        }
        #endregion

    }
}
