/*
 * An editable grid for the claim template codes of category "MED" that lists, inserts, edits and
 * deletes them. Page_Load binds the grid on the first request for the hr and admin roles and
 * snapshots the bound table in ViewState "VsTemplate". RowDataBound fills each row's labels and
 * inputs, taking template files and company codes from tables cached in ViewState. The row
 * editing, updating and deleting events check whether a code is still referenced before they
 * proceed, and a renamed code is passed on through CodeManager using the old code found in the
 * snapshot.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Resource = Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseDefineTemplate : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected CustomTextBox txtFilter;
        /// <summary>
        /// DataKeys are read with the record ID at index 0 and the code at index 1, as the update
        /// and delete handlers expect.
        /// </summary>
        protected GridView gvClaimTemplate;

        #region Property
        /// <summary>
        /// Loads the template file list once through DropDownListManager and keeps it under
        /// "VsFile", so every row's dropdown in a bind reuses one fetch and later postbacks need no
        /// fetch at all.
        /// </summary>
        private DataTable TemplateFileTable
        {
            get
            {
                if (ViewState["VsFile"] == null)
                {
                    DropDownListManager DDLManager = new DropDownListManager(Credential, ClaimToken);
                    DataTable dt = DDLManager.GetTemplate();
                    ViewState.Add("VsFile", dt);
                    return dt;
                }
                else
                    return (DataTable)ViewState["VsFile"];
            }
        }
        /// <summary>
        /// Company codes come from category "COM" and are cached under "VsCompany" in the same way
        /// as the template files.
        /// </summary>
        private DataTable CompanyCodeTable
        {
            get
            {
                if (ViewState["VsCompany"] == null)
                {
                    DropDownListManager DDLManager = new DropDownListManager(Credential, ClaimToken);
                    DataTable dt = DDLManager.GetCategory("COM", null, null, false);
                    ViewState.Add("VsCompany", dt);
                    return dt;
                }
                else
                    return (DataTable)ViewState["VsCompany"];
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// InitControls runs on every request because column visibility is not kept between
        /// postbacks. A role other than hr or admin hides the whole page, including a null or empty
        /// role, which also lands in the default case.
        /// </summary>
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

                        // The snapshot is taken only on the first load, so RowUpdating can later
                        // look up a record's code as it was before the edit.
                        if ((ViewState["VsTemplate"] == null) && gvClaimTemplate.DataSource != null)
                            ViewState.Add("VsTemplate", gvClaimTemplate.DataSource);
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

        protected void gvClaimTemplate_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// Each field is written to both a read-only label and an edit input. FindControl returns
        /// null for a control the current row's template lacks, so the null checks let the same
        /// code serve view rows and edit rows. An empty column value leaves the control as it is.
        /// </summary>
        protected void gvClaimTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rv = (DataRowView)e.Row.DataItem;

                Label lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(rv["CODE"].ToTrim()))
                {
                    lblCode.Text = rv["CODE"].ToTrim();
                }

                TextBox txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(rv["CODE"].ToTrim()))
                {
                    txtCode.Text = rv["CODE"].ToTrim();
                }

                Label lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !string.IsNullOrEmpty(rv["DESC"].ToTrim()))
                {
                    lblDesc.Text = rv["DESC"].ToTrim();
                }

                TextBox txtDesc = (TextBox)e.Row.FindControl("txtDesc");
                if (txtDesc != null && !string.IsNullOrEmpty(rv["DESC"].ToTrim()))
                {
                    txtDesc.Text = rv["DESC"].ToTrim();
                }

                Label lblTemplateFile = (Label)e.Row.FindControl("lblTemplateFile");
                if (lblTemplateFile != null && !string.IsNullOrEmpty(rv["TEMPLATE_FILE"].ToTrim()))
                {
                    lblTemplateFile.Text = rv["TEMPLATE_FILE"].ToTrim();
                }

                DropDownList ddlTemplateFile = (DropDownList)e.Row.FindControl("ddlTemplateFile");
                if (ddlTemplateFile != null)
                {
                    BindDdl(ddlTemplateFile, TemplateFileTable, false, "CODE", "DESC");
                    // The blank item goes in after binding so it sits at the top and gives rows
                    // without a template file an empty choice.
                    ddlTemplateFile.Items.Insert(0, new ListItem("", ""));
                    WebUtil.SelectByValue(ddlTemplateFile, rv["TEMPLATE_FILE"].ToTrim());
                }

                Label lblAllowanceCode = (Label)e.Row.FindControl("lblAllowanceCode");
                if (lblAllowanceCode != null && !string.IsNullOrEmpty(rv["MAPFIELD"].ToTrim()))
                {
                    lblAllowanceCode.Text = rv["MAPFIELD"].ToTrim();
                }

                DropDownList ddlAllowanceCode = (DropDownList)e.Row.FindControl("ddlAllowanceCode");
                if (ddlAllowanceCode != null)
                {
                    // Allowance codes for the credential's year are fetched again for each row
                    // that has this dropdown, unlike the template and company tables, which are
                    // cached.
                    var par = new AllownceParam { Field = AllownceParam.Fields.Gets, Query = { Year = Credential.Year.ToTrim() } };
                    DataTable i = new AllownceHandler(Credential).Get(par);
                    BindDdl(ddlAllowanceCode, i, false, "ALLOW_CODE", "DESC");
                    ddlAllowanceCode.Items.Insert(0, new ListItem("", ""));
                    WebUtil.SelectByValue(ddlAllowanceCode, rv["MAPFIELD"].ToTrim());
                }

                Label lblIsTransportClaim = (Label)e.Row.FindControl("lblIsTransportClaim");
                if (lblIsTransportClaim != null && !string.IsNullOrEmpty(rv["IS_TRANSPORT_CLAIM"].ToTrim()))
                {
                    lblIsTransportClaim.Text = AppUtil.ReturnYesNo(rv["IS_TRANSPORT_CLAIM"].ToTrim());
                }

                CheckBox chkIsTransportClaim = (CheckBox)e.Row.FindControl("chkIsTransportClaim");
                if (chkIsTransportClaim != null && !string.IsNullOrEmpty(rv["IS_TRANSPORT_CLAIM"].ToTrim()))
                {
                    chkIsTransportClaim.Checked = rv["IS_TRANSPORT_CLAIM"].ToBoolean();
                }

                Label lblIsIncludePending = (Label)e.Row.FindControl("lblIsIncludePending");
                if (lblIsIncludePending != null && !string.IsNullOrEmpty(rv["INCLUDE_PENDING"].ToTrim()))
                {
                    lblIsIncludePending.Text = AppUtil.ReturnYesNo(rv["INCLUDE_PENDING"].ToTrim());
                }

                CheckBox chkIsIncludePending = (CheckBox)e.Row.FindControl("chkIsIncludePending");
                if (chkIsIncludePending != null && !string.IsNullOrEmpty(rv["INCLUDE_PENDING"].ToTrim()))
                {
                    chkIsIncludePending.Checked = rv["INCLUDE_PENDING"].ToBoolean();
                }

                Label lblCappingException = (Label)e.Row.FindControl("lblCappingException");
                if (lblCappingException != null && !string.IsNullOrEmpty(rv["PROCEED_EXCEEDED"].ToTrim()))
                {
                    lblCappingException.Text = AppUtil.ReturnYesNo(rv["PROCEED_EXCEEDED"].ToTrim());
                }

                CheckBox chkCappingException = (CheckBox)e.Row.FindControl("chkCappingException");
                if (chkCappingException != null && !string.IsNullOrEmpty(rv["PROCEED_EXCEEDED"].ToTrim()))
                {
                    chkCappingException.Checked = rv["PROCEED_EXCEEDED"].ToBoolean();
                }

                Label lblDependant = (Label)e.Row.FindControl("lblDependant");
                if (lblDependant != null && !string.IsNullOrEmpty(rv["MAP_REF"].ToTrim()))
                {
                    // A MAP_REF value found in GetDependancy shows its mapped text. Any other
                    // value is shown as it is.
                    lblDependant.Text = Resource.GetDependancy.ContainsKey(rv["MAP_REF"].ToTrim()) ? Resource.GetDependancy[rv["MAP_REF"].ToTrim()] : rv["MAP_REF"].ToTrim();
                }

                DropDownList ddlDependant = (DropDownList)e.Row.FindControl("ddlDependant");
                if (ddlDependant != null)
                {
                    BindDdl(ddlDependant, Resource.GetDependancy, false);
                    ddlDependant.Items.Insert(0, new ListItem("", ""));
                    WebUtil.SelectByValue(ddlDependant, rv["MAP_REF"].ToTrim());
                }

                Label lblCompanyCode = (Label)e.Row.FindControl("lblCompanyCode");
                if (lblCompanyCode != null && !string.IsNullOrEmpty(rv["MCODE"].ToTrim()))
                {
                    lblCompanyCode.Text = rv["MCODE"].ToTrim();
                }

                UiMultiSelect ddlCompanyCode = (UiMultiSelect)e.Row.FindControl("ddlCompanyCode");
                if (ddlCompanyCode != null)
                {
                    BindDdl(ddlCompanyCode, CompanyCodeTable, false, "CODE", "DESC");
                    // MCODE can hold several company codes, so the multi-select takes them through
                    // SelectByValues rather than a single value.
                    WebUtil.SelectByValues(ddlCompanyCode, rv["MCODE"].ToTrim());
                }


                Label lblIsHiddenClaim = (Label)e.Row.FindControl("lblIsHiddenClaim");
                if (lblIsHiddenClaim != null && !string.IsNullOrEmpty(rv["ISENTITLED"].ToTrim()))
                {
                    lblIsHiddenClaim.Text = AppUtil.ReturnYesNo(rv["ISENTITLED"].ToTrim());
                }

                CheckBox chkIsHiddenClaim = (CheckBox)e.Row.FindControl("chkIsHiddenClaim");
                if (chkIsHiddenClaim != null && !string.IsNullOrEmpty(rv["ISENTITLED"].ToTrim()))
                {
                    // ISENTITLED is compared with "1" directly instead of through ToBoolean, which
                    // matches the "1"/"0" that RowUpdating writes back.
                    chkIsHiddenClaim.Checked = rv["ISENTITLED"].ToTrim() == "1";
                }

                Label lblIsNegativeClaim = (Label)e.Row.FindControl("lblIsNegativeClaim");
                if (lblIsNegativeClaim != null && !string.IsNullOrEmpty(rv["CALCMETH"].ToTrim()))
                {
                    lblIsNegativeClaim.Text = Resource.GetNegativeClaim[rv["CALCMETH"].ToTrim()];
                }

                DropDownList ddlIsNegativeClaim = (DropDownList)e.Row.FindControl("ddlIsNegativeClaim");
                if (ddlIsNegativeClaim != null)
                {
                    // Unlike the other dropdowns, this one gets no blank item inserted.
                    BindDdl(ddlIsNegativeClaim, Resource.GetNegativeClaim, false);
                    WebUtil.SelectByValue(ddlIsNegativeClaim, rv["CALCMETH"].ToTrim());
                }

                Label lblSupQuery = (Label)e.Row.FindControl("lblSupQuery");
                if (lblSupQuery != null && !string.IsNullOrEmpty(rv["QUERY"].ToTrim())) lblSupQuery.Text = rv["QUERY"].ToTrim();

                TextBox txtSupQuery = (TextBox)e.Row.FindControl("txtSupQuery");
                if (txtSupQuery != null && !string.IsNullOrEmpty(rv["QUERY"].ToTrim())) txtSupQuery.Text = rv["QUERY"].ToTrim();

                Label lblRangeAmount = (Label)e.Row.FindControl("lblRangeAmount");
                if (lblRangeAmount != null && !string.IsNullOrEmpty(rv["N1CLAIM"].ToTrim())) lblRangeAmount.Text = rv["N1CLAIM"].ToTrim();

                TextBox txtRangeAmount = (TextBox)e.Row.FindControl("txtRangeAmount");
                if (txtRangeAmount != null && !string.IsNullOrEmpty(rv["N1CLAIM"].ToTrim())) txtRangeAmount.Text = rv["N1CLAIM"].ToTrim();
            }
        }

        /// <summary>
        /// The ID comes from DataKeys and the code from the view-mode label. For a saved record (Id
        /// &gt; 0) whose code is still referenced, IsCodeInUsed shows its message and the edit is
        /// cancelled. The grid is not bound to a data source control, so EditIndex must be set and
        /// the data rebound by hand.
        /// </summary>
        protected void gvClaimTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            var id = gvClaimTemplate.DataKeys[e.NewEditIndex].Values[0].ToInt();

            GridViewRow r = gvClaimTemplate.Rows[e.NewEditIndex];
            var vo = new CodeEntity
            {
                Id = id,
                Code = ((Label)r.FindControl("lblCode")).Text.Trim()
            };
            if (vo.Id > 0)
                if (!string.IsNullOrEmpty(vo.Code)) if (IsCodeInUsed(QuoteCode(vo.Code))) { e.Cancel = true; return; }

            gvClaimTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// Setting EditIndex to -1 leaves edit mode. The rebind is needed because nothing rebinds
        /// the grid automatically.
        /// </summary>
        protected void gvClaimTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvClaimTemplate.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// The entity is built from the edit-mode inputs. The code is upper-cased, checkboxes
        /// become booleans, and the hidden flag becomes "1" or "0" to match the ISENTITLED column.
        /// A key that reads as 0 marks the blank row added by btnAddRow.
        /// </summary>
        protected void gvClaimTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var iid = gvClaimTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvClaimTemplate.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            GridViewRow r = gvClaimTemplate.Rows[e.RowIndex];
            var vo = new CodeEntity
            {
                Id = iid,
                Category = "MED",
                Code = ((TextBox)r.FindControl("txtCode")).Text.ToUpper(),
                Description = ((TextBox)r.FindControl("txtDesc")).Text,
                TemplateFile = ((DropDownList)r.FindControl("ddlTemplateFile")).SelectedValue,
                AllowanceCode = ((DropDownList)r.FindControl("ddlAllowanceCode")).SelectedValue,
                IsTransportClaim = ((CheckBox)r.FindControl("chkIsTransportClaim")).Checked,
                IsIncludePending = ((CheckBox)r.FindControl("chkIsIncludePending")).Checked,
                IsProceedExceeded = ((CheckBox)r.FindControl("chkCappingException")).Checked,
                IsHiddenClaim = ((CheckBox)r.FindControl("chkIsHiddenClaim")).Checked ? "1" : "0",
                IsNegativeClaim = ((DropDownList)r.FindControl("ddlIsNegativeClaim")).SelectedValue,
                MapSubClaim = ((DropDownList)r.FindControl("ddlDependant")).SelectedValue,
                MCode = ((UiMultiSelect)r.FindControl("ddlCompanyCode")).Values,
                Query = ((TextBox)r.FindControl("txtSupQuery")).Text,
                N1Claim = ((TextBox)r.FindControl("txtRangeAmount")).Text,

            };
            // Only new records get a process method and prorate method. The prorate method is "F"
            // when a financial year start month is set (> 0) and "C" otherwise.
            if (vo.Id == 0) { vo.ProcessMethod = "default"; vo.ProrateMethod = ClaimToken.FinancialYearStartMonth > 0 ? "F" : "C"; }

            var clsHandler = new CodeManager(Credential);
            // The duplicate check covers category "MED" and is passed the record's own Id. On a
            // duplicate, only a message is shown and the grid stays in edit mode, because neither
            // EditIndex nor the data is touched.
            if (clsHandler.IsCodeExist(vo.Code, (string)null, vo.Id, "MED"))
                MsgBox.Prompt(Page, string.Format("Same record exists."));
            else
            {
                if (vo.Id > 0) Handler.Update<CodeEntity>(vo);
                else Handler.Insert<CodeEntity>(vo);

                // For a renamed code, the old code is taken from the snapshot by ID and replaced
                // everywhere through GlobalUpdateCode. For example, ID 5 renamed from DEN to DENT
                // filters "ID='5'", finds CODE DEN and calls GlobalUpdateCode("DEN", "DENT", ...).
                if (clsHandler.IsCodeChanged(vo.Id, vo.Code, vo.Category))
                {
                    DataView dv = new DataView((DataTable)ViewState["VsTemplate"]);
                    dv.RowFilter = "ID='" + vo.Id + "'";
                    if (dv.Count > 0)
                    {
                        string oldCode = dv[0].Row["CODE"].ToTrim();
                        clsHandler.GlobalUpdateCode(oldCode, vo.Code, true, Location);
                    }
                }

                // The grid leaves edit mode and is rebound, then the snapshot is refreshed from
                // the new data source, so a second rename of the same record finds the current
                // code rather than the first one.
                gvClaimTemplate.EditIndex = -1;
                BindData();
                StoreDataToViewState();

                MsgBox.Prompt(Page, vo.Id > 0 ? "Record has been updated." : "Record has been inserted.");
            }
        }

        /// <summary>
        /// The ID and code come from DataKeys indexes 0 and 1. Only a saved record (Id &gt; 0) is
        /// acted on. A code still in use stops the delete, and the only feedback is IsCodeInUsed's
        /// message. Otherwise the record is deleted and GlobalDeleteCode removes the code
        /// elsewhere.
        /// </summary>
        protected void gvClaimTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var vo = new CodeEntity
            {
                Id = gvClaimTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvClaimTemplate.DataKeys[e.RowIndex].Values[0].ToInt() : 0,
                Code = gvClaimTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvClaimTemplate.DataKeys[e.RowIndex].Values[1].ToTrim() : "",
            };
            if (vo.Id > 0)
            {
                if (!string.IsNullOrEmpty(vo.Code)) if (IsCodeInUsed(QuoteCode(vo.Code))) return;

                Handler.Delete<CodeEntity>(vo);
                CodeManager clsHandler = new CodeManager(Credential);
                clsHandler.GlobalDeleteCode(vo.Code, true, Location);

                gvClaimTemplate.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        /// <summary>
        /// Searching simply rebinds the full "MED" list.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Rebinds with a blank row placed first and already in edit mode, ready for RowUpdating to
        /// insert.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }

        /// <summary>
        /// Changing the sort choice only rebinds, because BindData always orders by Id.
        /// </summary>
        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region Method
        /// <summary>
        /// Fetches every "MED" code ordered by Id. For an insert, a blank DataRow is placed at
        /// index 0 and EditIndex is set to 0 so that row shows its edit template. Its empty columns
        /// then leave every input blank in RowDataBound.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            DataTable dt;


            CodeParam param = new CodeParam { Field = CodeParam.Fields.Gets };
            param.Query.Category = "MED";

            param.OrderBy = CodeParam.OrderBys.Id;
            dt = Handler.Get<CodeEntity, CodeParam>(param);


            if (isInserting)
            {
                dt.Rows.InsertAt(dt.NewRow(), 0);
                gvClaimTemplate.EditIndex = 0;
            }

            gvClaimTemplate.DataSource = dt;
            gvClaimTemplate.DataBind();
            // Putting the header row in the table header section makes the grid render it inside a
            // thead element.
            gvClaimTemplate.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Turns off caching, hides the page when the role is empty, and sets the location name.
        /// Each optional column is then shown or hidden from its ClaimToken flag, using the indexes
        /// in Column.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Define Template";

            gvClaimTemplate.Columns[Column.Capping].Visible = ClaimToken.EnableExceedEntitlement;
            gvClaimTemplate.Columns[Column.SelfDependant].Visible = ClaimToken.EnableSelfDependant;
            gvClaimTemplate.Columns[Column.Company].Visible = ClaimToken.EnableClaimCodeByCompany;
            gvClaimTemplate.Columns[Column.IsHiddenClaim].Visible = ClaimToken.EnableHiddenClaim;
            gvClaimTemplate.Columns[Column.IsNegativeClaim].Visible = ClaimToken.EnableNegativeClaim;
            // The approver query column serves both self-selected approvers and range approval, so
            // either flag shows it. The range amount column depends on range approval alone.
            gvClaimTemplate.Columns[Column.SelfSelectSupQuery].Visible = ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval;
            gvClaimTemplate.Columns[Column.RangeAmount].Visible = ClaimToken.RangeApproval;

        }

        /// <summary>
        /// The snapshot is only overwritten and never created here. DataSource holds the table that
        /// BindData has just bound.
        /// </summary>
        private void StoreDataToViewState()
        {
            if ((ViewState["VsTemplate"] != null))
                ViewState["VsTemplate"] = gvClaimTemplate.DataSource;
        }
        private static string QuoteCode(string code)
        {
            return "'" + code.Replace("'", "''") + "'";
        }

        /// <summary>
        /// When EnableEditDeleteCode is set, this returns false without any lookup. Otherwise it
        /// checks the "MEDICAL" records, then, with travel requests enabled, "TRV_TRANS" and
        /// "TRV_TRANS_DTL". The first match shows which kind of record uses the code and returns
        /// true.
        /// </summary>
        private bool IsCodeInUsed(string code, string claimCode = null)
        {
            if (!ClaimToken.EnableEditDeleteCode && Handler.IsCodeExistIn("MEDICAL", code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "claim record")); return true;
            }
            else if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS", code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "travel request record")); return true;
            }
            else if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS_DTL", code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "travel request detail")); return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// These are the zero-based GridView column positions of the optional columns, 7 to 13.
        /// They must follow the column order in the markup, or InitControls will show or hide the
        /// wrong columns.
        /// </summary>
        private struct Column
        {
            public const int Capping = 7;
            public const int SelfDependant = 8;
            public const int Company = 9;
            public const int IsHiddenClaim = 10;
            public const int IsNegativeClaim = 11;
            public const int SelfSelectSupQuery = 12;
            public const int RangeAmount = 13;
        }
    }
}
